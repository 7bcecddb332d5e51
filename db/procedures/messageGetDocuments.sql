-- The documents attached to a message (object type 'message'); @RowCount 0 for all (DalMessage.GetDocuments:
-- api/message/GetDocuments, EntityMessage.Documents).
CREATE PROCEDURE dbo.messageGetDocuments
	@MessageId int,
	@RowCount int = 0
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP (CASE WHEN @RowCount > 0 THEN @RowCount ELSE 2147483647 END)
		d.document_id, d.project_id, d.sender_id, d.originalfilename, d.filesize, d.storagelocation, d.storagefilename, d.cdate,
		DATEDIFF(day, d.cdate, GETDATE()) AS creationage, d.isprivate, d.isvideo, d.videoservice, d.video_id, d.code, d.kind,
		dl.object_id AS objectId
	FROM dbo.DocumentLink dl
	INNER JOIN dbo.Document d ON d.document_id = dl.document_id
	WHERE dl.object_type = 'message' AND dl.object_id = @MessageId
	ORDER BY d.cdate, d.document_id
END
