-- Attaches a document to an object: 'idea', 'message', 'comment' (of an idea), 'mcomment' (of a message); a link that
-- is there already is kept (DalDocument.LinkTo: ServicesDocument.LinkTo, a file sent with api/pmember/AddComment).
CREATE PROCEDURE dbo.documentLinkTo
	@DocumentId int,
	@ObjectType varchar(20),
	@ObjectId int
AS
BEGIN
	IF NOT EXISTS (SELECT 1 FROM dbo.DocumentLink WHERE document_id = @DocumentId AND object_type = @ObjectType AND object_id = @ObjectId)
		INSERT INTO dbo.DocumentLink (document_id, object_type, object_id) VALUES (@DocumentId, @ObjectType, @ObjectId)
END
