-- The comments of a message with their authors, oldest first or, for @SortOrder 'DESC', newest first; @RowCount 0 for
-- all; for @ParentOnly, those that answer no other comment (DalMessage.GetComments: api/message/GetComments,
-- EntityMessage.Comments; messageGetParentComments).
CREATE PROCEDURE dbo.messageGetComments
	@MessageId int,
	@SortOrder nvarchar(4) = 'ASC',
	@RowCount int = 0,
	@ParentOnly bit = 0
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP (CASE WHEN @RowCount > 0 THEN @RowCount ELSE 2147483647 END)
		c.comment_id, c.message_id, c.author_id, c.parentcom_id, c.descr, c.cdate, c.pinned,
		DATEDIFF(day, c.cdate, GETDATE()) AS creationage, m.fname, m.lname, m.email, m.avatarfilename
	FROM dbo.MessageComment c
	LEFT JOIN dbo.ProjectMember pm ON pm.pm_id = c.author_id
	LEFT JOIN dbo.Member m ON m.member_id = pm.member_id
	WHERE c.message_id = @MessageId AND (@ParentOnly = 0 OR ISNULL(c.parentcom_id, 0) = 0)
	ORDER BY CASE WHEN @SortOrder = 'DESC' THEN c.cdate END DESC, CASE WHEN @SortOrder = 'DESC' THEN c.comment_id END DESC,
		c.cdate, c.comment_id
END
