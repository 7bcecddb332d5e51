-- The enabled members of a project, with the member's columns, by name; the first @RowCount, all for 0
-- (DalProject.GetMembers: api/project/GetMembers).
CREATE PROCEDURE dbo.projectGetMembers
	@ProjectId int,
	@RowCount int = 0
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP (CASE WHEN @RowCount > 0 THEN @RowCount ELSE 2147483647 END)
		pm.pm_id, pm.project_id, pm.member_id, pm.disabled, pm.cdate, pm.ddate, pm.notification, pm.isHidden,
		CASE WHEN p.owner_id = pm.member_id THEN 1 ELSE 0 END AS isOwner,
		m.lname, m.fname, m.email, m.avatarfilename, m.bio, m.culture, m.lastconn, m.twitter, m.website, m.country, m.usecustomavatar
	FROM dbo.ProjectMember pm
	INNER JOIN dbo.Member m ON m.member_id = pm.member_id
	INNER JOIN dbo.Project p ON p.project_id = pm.project_id
	WHERE pm.project_id = @ProjectId AND ISNULL(pm.disabled, 0) = 0
	ORDER BY m.lname, m.fname, pm.pm_id
END
