-- An idea comment with its author's names and avatar (DalComment.Load: ServicesComment.Get, the comments of
-- EntityIdea.Comments).
CREATE PROCEDURE dbo.commentGetInfo
	@CommentId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT c.comment_id, c.idea_id, c.author_id, m.fname, m.lname, m.email, m.avatarfilename, c.descr, c.cdate,
		DATEDIFF(day, c.cdate, GETDATE()) AS creationage, c.pinned, c.parentcom_id
	FROM dbo.IdeaComment c
	LEFT JOIN dbo.ProjectMember pm ON pm.pm_id = c.author_id
	LEFT JOIN dbo.Member m ON m.member_id = pm.member_id
	WHERE c.comment_id = @CommentId
END
