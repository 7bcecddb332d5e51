-- Every idea of a project, with its author's names, as ideaGetInfo gives one (DalIdea.GetAllResources: the project-wide
-- set that ServicesIdea.Get looks an idea up in).
CREATE PROCEDURE dbo.ideaGetAllInfo
	@ProjectId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT i.*
	FROM dbo.IdeaInfo i
	WHERE i.project_id = @ProjectId
	ORDER BY i.idea_id
END
