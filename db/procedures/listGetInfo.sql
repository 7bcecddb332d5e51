-- A list of project members, with its author's names (DalList.Load: ServicesList.Get, the notice of a comment on an
-- article sent to a list, api/pmember/AddComment).
CREATE PROCEDURE dbo.listGetInfo
	@ListId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT l.list_id, l.project_id, l.author_id, m.fname, m.lname, l.title, l.descr, l.ext_id, l.cdate,
		DATEDIFF(day, l.cdate, GETDATE()) AS creationage, l.is_system
	FROM dbo.List l
	LEFT JOIN dbo.ProjectMember pm ON pm.pm_id = l.author_id
	LEFT JOIN dbo.Member m ON m.member_id = pm.member_id
	WHERE l.list_id = @ListId
END
