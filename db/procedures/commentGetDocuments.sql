-- The documents attached to an idea comment (object type 'comment'); the first @RowCount, all for 0
-- (DalComment.GetDocuments: api/comment/GetDocuments, api/idea/GetComments, EntityComment.Documents).
CREATE PROCEDURE dbo.commentGetDocuments
	@CommentId int,
	@RowCount int = 0
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP (CASE WHEN @RowCount > 0 THEN @RowCount ELSE 2147483647 END) *
	FROM dbo.GetLinkedDocuments('comment', @CommentId)
	ORDER BY cdate DESC, document_id DESC
END
