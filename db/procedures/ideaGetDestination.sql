-- The lists an idea is sent to (DalIdea.GetDestination: EntityIdea.Destinations).
CREATE PROCEDURE dbo.ideaGetDestination
	@IdeaId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT l.list_id, l.project_id, l.author_id, l.title, l.descr, l.ext_id, l.cdate, l.is_system
	FROM dbo.IdeaDestination d
	INNER JOIN dbo.List l ON l.list_id = d.list_id
	WHERE d.idea_id = @IdeaId
	ORDER BY l.title
END
