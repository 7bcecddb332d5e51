-- Links of resources into main ideas: one by @Id, those of a main idea (@MainIdeaId) or those of a linked resource
-- (@LinkedIdeaId), by section and position (DalILinkedIdea.GetById, GetByMainIdeaId, GetByLinedIdeaId:
-- ServicesIdea.IsResourceFromStudio, EntityIdea.IsFromStudio).
CREATE PROCEDURE dbo.LinkedIdeaGet
	@Id int = NULL,
	@MainIdeaId int = NULL,
	@LinkedIdeaId int = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT l.Id, l.MainIdeaId, l.LinkedIdeaId, l.Position, l.ProjectId, l.SectionIdeaId, l.SectionPosition
	FROM dbo.LinkedIdea l
	WHERE l.Id = @Id OR l.MainIdeaId = @MainIdeaId OR l.LinkedIdeaId = @LinkedIdeaId
	ORDER BY l.SectionPosition, l.Position, l.Id
END
