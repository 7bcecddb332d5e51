-- The referents of an idea (resource), with their names (DalResourceReferents.GetAllByResourceId: EntityIdea.Referents).
CREATE PROCEDURE dbo.ResourceReferentsGetAllByResourceId
	@ResourceId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT r.ResourceReferents_Id, r.Resource_Id, r.ProjectMember_Id, m.fname, m.lname
	FROM dbo.ResourceReferents r
	INNER JOIN dbo.ProjectMember pm ON pm.pm_id = r.ProjectMember_Id
	INNER JOIN dbo.Member m ON m.member_id = pm.member_id
	WHERE r.Resource_Id = @ResourceId
	ORDER BY m.lname, m.fname
END
