-- A document by id, with where it is stored (storagelocation + storagefilename) (DalDocument.Load: ServicesDocument.Get,
-- api/idea/DownloadDocument).
CREATE PROCEDURE dbo.documentGetInfo
	@DocumentId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT d.document_id, d.project_id, d.sender_id, d.filesize, d.originalfilename, d.storagelocation, d.storagefilename, d.cdate,
		DATEDIFF(day, d.cdate, GETDATE()) AS creationage, d.isprivate, d.isvideo, d.videoservice, d.video_id, d.code, d.kind
	FROM dbo.Document d
	WHERE d.document_id = @DocumentId
END
