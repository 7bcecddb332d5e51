-- A project member, with the member's columns (DalPMember.Load(pmId)).
CREATE PROCEDURE dbo.pmemberGetInfo
	@PMemberId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT pm.pm_id, pm.project_id, pm.member_id, pm.disabled, pm.cdate, pm.ddate, pm.notification, pm.isHidden,
		CASE WHEN p.owner_id = pm.member_id THEN 1 ELSE 0 END AS isOwner,
		m.lname, m.fname, m.email, m.avatarfilename, m.bio, m.culture, m.lastconn, m.twitter, m.website, m.country, m.usecustomavatar
	FROM dbo.ProjectMember pm
	INNER JOIN dbo.Member m ON m.member_id = pm.member_id
	INNER JOIN dbo.Project p ON p.project_id = pm.project_id
	WHERE pm.pm_id = @PMemberId
END
