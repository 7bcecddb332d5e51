-- The project members of a list, with the member's columns, those whose name or e-mail holds @Input when it is given
-- (DalList.GetMembers: ServicesList.GetMemberEmailList, the notice of a comment on an article sent to a list,
-- api/pmember/AddComment).
CREATE PROCEDURE dbo.listGetMembers
	@ListId int,
	@Input varchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT pm.pm_id, pm.project_id, pm.member_id, pm.disabled, pm.cdate, pm.ddate, pm.notification, pm.isHidden,
		CASE WHEN p.owner_id = pm.member_id THEN 1 ELSE 0 END AS isOwner,
		m.lname, m.fname, m.email, m.avatarfilename, m.bio, m.culture, m.lastconn, m.twitter, m.website, m.country, m.usecustomavatar
	FROM dbo.PMList pml
	INNER JOIN dbo.ProjectMember pm ON pm.pm_id = pml.pm_id
	INNER JOIN dbo.Member m ON m.member_id = pm.member_id
	INNER JOIN dbo.Project p ON p.project_id = pm.project_id
	WHERE pml.list_id = @ListId
		AND (@Input IS NULL OR m.fname LIKE '%' + @Input + '%' OR m.lname LIKE '%' + @Input + '%' OR m.email LIKE '%' + @Input + '%')
	ORDER BY m.lname, m.fname
END
