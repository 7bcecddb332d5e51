-- The extended properties of an idea (DalIdea.GetExtProps: EntityIdea.IdeaExpPropList).
CREATE PROCEDURE dbo.ideaGetExtProps
	@IdeaId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT ep.ep_id, ep.idea_id, ep.ep_key, ISNULL(ep.ep_value, ep.ep_longvalue) AS ep_value
	FROM dbo.IdeaExtProp ep
	WHERE ep.idea_id = @IdeaId
	ORDER BY ep.ep_key
END
