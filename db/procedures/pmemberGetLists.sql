-- The lists a project member is in, system lists or the others (DalPMember.GetLists).
CREATE PROCEDURE dbo.pmemberGetLists
	@PmId int,
	@IsSytem bit = 0
AS
BEGIN
	SET NOCOUNT ON
	SELECT l.list_id, l.project_id, l.author_id, l.title, l.descr, l.ext_id, l.cdate, l.is_system
	FROM dbo.PMList pml
	INNER JOIN dbo.List l ON l.list_id = pml.list_id
	WHERE pml.pm_id = @PmId AND l.is_system = @IsSytem
	ORDER BY l.title
END
