-- The project member that an auth key was given for, with the member's columns (DalPMember.Load(authKey)).
CREATE PROCEDURE dbo.pmemberGetInfoFromAuthKey
	@AuthKey varchar(36)
AS
BEGIN
	SET NOCOUNT ON
	SELECT pm.pm_id, pm.project_id, pm.member_id, pm.disabled, pm.cdate, pm.ddate, pm.notification, pm.isHidden,
		CASE WHEN p.owner_id = pm.member_id THEN 1 ELSE 0 END AS isOwner,
		m.lname, m.fname, m.email, m.avatarfilename, m.bio, m.culture, m.lastconn, m.twitter, m.website, m.country, m.usecustomavatar
	FROM dbo.OAuth o
	INNER JOIN dbo.ProjectMember pm ON pm.pm_id = o.pm_id
	INNER JOIN dbo.Member m ON m.member_id = pm.member_id
	INNER JOIN dbo.Project p ON p.project_id = pm.project_id
	WHERE o.authkey = @AuthKey
END
