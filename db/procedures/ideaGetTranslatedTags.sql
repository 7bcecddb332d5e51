-- The tags of an idea of one kind (@IsSystem, @IsCategory), labelled in @Lng where they have a translation; the first
-- @RowCount, all for 0 (DalIdea.GetTranslatedTags: EntityIdea.ResourceType, api/idea/GetTranslatedTags).
CREATE PROCEDURE dbo.ideaGetTranslatedTags
	@IdeaId int,
	@RowCount int = 0,
	@IsSystem bit = 0,
	@IsCategory bit = 0,
	@Lng varchar(10) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP (CASE WHEN @RowCount > 0 THEN @RowCount ELSE 2147483647 END)
		t.tag_id, t.project_id, t.weight, t.label, t.descr, t.cdate, t.is_category, t.is_system, t.parent_category, t.sortcat, t.ext_id,
		t.illustration, ISNULL(dbo.TagGetTranslation(t.tag_id, @Lng), t.label) AS translatedlabel,
		ISNULL(dbo.TagGetDescrTranslation(t.tag_id, @Lng), t.descr) AS translatedDescr, @Lng AS lng, t.Undeletable, t.Type, t.Color
	FROM dbo.IdeaTag it
	INNER JOIN dbo.Tag t ON t.tag_id = it.tag_id
	WHERE it.idea_id = @IdeaId AND t.is_system = @IsSystem AND t.is_category = @IsCategory
	ORDER BY t.label
END
