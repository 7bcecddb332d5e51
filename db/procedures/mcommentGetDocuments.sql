-- The documents attached to a message comment (object type 'mcomment'); @RowCount 0 for all
-- (DalMessageComment.GetDocuments: EntityMComment.Documents).
CREATE PROCEDURE dbo.mcommentGetDocuments
	@CommentId int,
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
	WHERE dl.object_type = 'mcomment' AND dl.object_id = @CommentId
	ORDER BY d.cdate, d.document_id
END
