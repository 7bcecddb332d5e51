-- A message comment with its author's names and avatar (DalMessageComment.Load: ServicesMComment.Get, GetSimple;
-- api/pmember/DeleteComment reads its author).
CREATE PROCEDURE dbo.mcommentGetInfo
	@CommentId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT c.comment_id, c.message_id, c.author_id, m.fname, m.lname, m.email, m.avatarfilename, c.descr, c.cdate,
		DATEDIFF(day, c.cdate, GETDATE()) AS creationage, c.pinned, c.parentcom_id
	FROM dbo.MessageComment c
	LEFT JOIN dbo.ProjectMember pm ON pm.pm_id = c.author_id
	LEFT JOIN dbo.Member m ON m.member_id = pm.member_id
	WHERE c.comment_id = @CommentId
END
