-- A document of a project sent by a project member, stored in @StorageLocation (the project's folder); the file's name
-- there is written next by DalDocument.Update; its id in @DocumentId (DalDocument.Create: ServicesDocument.Create, a
-- file sent with api/pmember/AddComment). No caller there passes @ObjectId; the document is linked by documentLinkTo.
CREATE PROCEDURE dbo.projectCreateDocument
	@ProjectId int,
	@SenderId int,
	@OriginalFileName nvarchar(255),
	@FileSize int,
	@StorageLocation nvarchar(1000),
	@IsPrivate bit = 0,
	@ObjectId int = 0,
	@Kind int = NULL,
	@DocumentId int OUTPUT
AS
BEGIN
	SET NOCOUNT ON
	INSERT INTO dbo.Document (project_id, sender_id, originalfilename, filesize, storagelocation, isprivate, kind)
	VALUES (@ProjectId, @SenderId, @OriginalFileName, @FileSize, @StorageLocation, ISNULL(@IsPrivate, 0), @Kind)
	SET @DocumentId = SCOPE_IDENTITY()
END
