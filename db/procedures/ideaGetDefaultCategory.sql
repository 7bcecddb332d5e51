-- The first category of an idea in @Category, NULL where it has none (DalIdea.GetDefaultCategory: the illustration an
-- idea takes from its category).
CREATE PROCEDURE dbo.ideaGetDefaultCategory
	@IdeaId int,
	@Category int OUTPUT
AS
BEGIN
	SET NOCOUNT ON
	SET @Category = NULL
	SELECT TOP 1 @Category = t.tag_id FROM dbo.IdeaTag it
	INNER JOIN dbo.Tag t ON t.tag_id = it.tag_id
	WHERE it.idea_id = @IdeaId AND t.is_category = 1
	ORDER BY t.sortcat, t.label
END
