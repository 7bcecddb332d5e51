-- The categories (themes) of an idea, labelled in @Lng where they have a translation (DalIdea.GetCategories:
-- EntityIdea.Themes).
CREATE PROCEDURE dbo.ideaGetCategories
	@IdeaId int,
	@Lng varchar(10) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT t.tag_id, t.project_id, t.weight, t.label, t.descr, t.cdate, t.is_category, t.is_system, t.parent_category, t.sortcat, t.ext_id,
		t.illustration, ISNULL(dbo.TagGetTranslation(t.tag_id, @Lng), t.label) AS translatedlabel,
		ISNULL(dbo.TagGetDescrTranslation(t.tag_id, @Lng), t.descr) AS translatedDescr, @Lng AS lng, t.Undeletable, t.Type, t.Color
	FROM dbo.IdeaTag it
	INNER JOIN dbo.Tag t ON t.tag_id = it.tag_id
	WHERE it.idea_id = @IdeaId AND t.is_category = 1
	ORDER BY t.sortcat, t.label
END
