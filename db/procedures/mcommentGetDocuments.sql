-- The documents attached to a message comment (object type 'mcomment'); @RowCount 0 for all
-- (DalMessageComment.GetDocuments: EntityMComment.Documents).
CREATE PROCEDURE dbo.mcommentGetDocuments
	@CommentId int,
	@RowCount int = 0
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP (CASE WHEN @RowCount > 0 THEN @RowCount ELSE 2147483647 END) *
	FROM dbo.GetLinkedDocuments('mcomment', @CommentId)
	ORDER BY cdate, document_id
END
