-- The documents linked to an object (DocumentLink: 'idea', 'comment', 'message', 'mcomment'), with the columns that
-- EntityDocument reads (ideaGetDocuments, commentGetDocuments, messageGetDocuments, mcommentGetDocuments).
CREATE FUNCTION dbo.GetLinkedDocuments (@ObjectType varchar(20), @ObjectId int)
RETURNS TABLE
AS
RETURN
(
	SELECT d.document_id, d.project_id, d.sender_id, d.filesize, d.originalfilename, d.storagelocation, d.storagefilename, d.cdate,
		DATEDIFF(day, d.cdate, GETDATE()) AS creationage, d.isprivate, d.isvideo, d.videoservice, d.video_id, d.code, d.kind,
		dl.object_id AS objectId
	FROM dbo.DocumentLink dl
	INNER JOIN dbo.Document d ON d.document_id = dl.document_id
	WHERE dl.object_type = @ObjectType AND dl.object_id = @ObjectId
)
