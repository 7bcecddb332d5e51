-- The documents attached to an idea comment (object type 'comment'); the first @RowCount, all for 0
-- (DalComment.GetDocuments: api/comment/GetDocuments, api/idea/GetComments, EntityComment.Documents).
CREATE PROCEDURE dbo.commentGetDocuments
	@CommentId int,
	@RowCount int = 0
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP (CASE WHEN @RowCount > 0 THEN @RowCount ELSE 2147483647 END)
		d.document_id, d.project_id, d.sender_id, d.filesize, d.originalfilename, d.storagelocation, d.storagefilename, d.cdate,
		DATEDIFF(day, d.cdate, GETDATE()) AS creationage, d.isprivate, d.isvideo, d.videoservice, d.video_id, d.code, d.kind,
		dl.object_id AS objectId
	FROM dbo.DocumentLink dl
	INNER JOIN dbo.Document d ON d.document_id = dl.document_id
	WHERE dl.object_type = 'comment' AND dl.object_id = @CommentId
	ORDER BY d.cdate DESC, d.document_id DESC
END
