-- The enabled members of a project, with the member's columns, by name (ProjectController.GetFilteredMembers:
-- api/project/GetFilteredMembers): those whose first name, last name or e-mail holds the text asked, whose extended
-- properties Reseau and Entreprise have the values asked (any for an empty text), only those who manage other members
-- (the leaders) when asked; the first rows asked, all for 0. The caller writes its values, as SQL text, in place of
-- the parameters' names, then runs the whole text.
SELECT TOP (CASE WHEN @RowCount > 0 THEN @RowCount ELSE 2147483647 END)
	pm.pm_id, pm.project_id, pm.member_id, pm.disabled, pm.cdate, pm.ddate, pm.notification, pm.isHidden,
	CASE WHEN p.owner_id = pm.member_id THEN 1 ELSE 0 END AS isOwner,
	m.lname, m.fname, m.email, m.avatarfilename, m.bio, m.culture, m.lastconn, m.twitter, m.website, m.country, m.usecustomavatar
FROM dbo.ProjectMember pm
INNER JOIN dbo.Member m ON m.member_id = pm.member_id
INNER JOIN dbo.Project p ON p.project_id = pm.project_id
WHERE pm.project_id = @ProjectId AND ISNULL(pm.disabled, 0) = 0
	AND (@input = '' OR m.fname LIKE '%' + @input + '%' OR m.lname LIKE '%' + @input + '%' OR m.email LIKE '%' + @input + '%')
	AND (@Reseau = '' OR EXISTS (SELECT 1 FROM dbo.PMExtProp ep WHERE ep.pm_id = pm.pm_id AND ep.ep_key = 'Reseau' AND ep.ep_value = @Reseau))
	AND (@Entreprise = '' OR EXISTS (SELECT 1 FROM dbo.PMExtProp ep WHERE ep.pm_id = pm.pm_id AND ep.ep_key = 'Entreprise' AND ep.ep_value = @Entreprise))
	AND (@LeadersOnly = 0 OR EXISTS (SELECT 1 FROM dbo.ProjectMemberManager mm WHERE mm.ManagerId = pm.pm_id))
ORDER BY m.lname, m.fname, pm.pm_id
