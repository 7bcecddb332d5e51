-- The comments of an idea with their authors' names and avatars, by date in @SortOrder ('ASC' or 'DESC'); the first
-- @RowCount, all for 0 (DalIdea.GetComments: api/idea/GetComments, EntityIdea.Comments).
CREATE PROCEDURE dbo.ideaGetComments
	@IdeaId int,
	@SortOrder varchar(4) = 'ASC',
	@RowCount int = 0
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP (CASE WHEN @RowCount > 0 THEN @RowCount ELSE 2147483647 END)
		c.comment_id, c.idea_id, c.author_id, m.fname, m.lname, m.email, m.avatarfilename, c.descr, c.cdate,
		DATEDIFF(day, c.cdate, GETDATE()) AS creationage, c.pinned, c.parentcom_id
	FROM dbo.IdeaComment c
	LEFT JOIN dbo.ProjectMember pm ON pm.pm_id = c.author_id
	LEFT JOIN dbo.Member m ON m.member_id = pm.member_id
	WHERE c.idea_id = @IdeaId
	ORDER BY CASE WHEN @SortOrder = 'DESC' THEN c.cdate END DESC, CASE WHEN @SortOrder = 'DESC' THEN c.comment_id END DESC,
		c.cdate, c.comment_id
END
