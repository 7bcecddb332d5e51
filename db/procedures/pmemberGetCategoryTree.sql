-- The categories of a project member's project under the category @ParentCatId (the first level for 0), labelled in
-- @Lng where they have a translation, in their order (DalPMember.GetCategoryTree: api/pmember/GetCategoryTree, which
-- sends no @EpKey or @EpValue; they are taken and not read).
CREATE PROCEDURE dbo.pmemberGetCategoryTree
	@PMId int,
	@ParentCatId int = 0,
	@Lng varchar(10) = NULL,
	@EpKey varchar(20) = NULL,
	@EpValue nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT t.tag_id, t.project_id, t.weight, t.label, ISNULL(dbo.TagGetTranslation(t.tag_id, @Lng), t.label) AS translatedlabel,
		t.descr, ISNULL(dbo.TagGetDescrTranslation(t.tag_id, @Lng), t.descr) AS translatedDescr, t.cdate, t.sortcat, t.ext_id,
		t.illustration, t.is_category, t.is_system, t.parent_category, t.Type, t.Color, t.Undeletable, @Lng AS lng
	FROM dbo.ProjectMember pm
	INNER JOIN dbo.Tag t ON t.project_id = pm.project_id
	WHERE pm.pm_id = @PMId AND t.is_category = 1 AND ISNULL(t.parent_category, 0) = @ParentCatId
	ORDER BY t.sortcat, t.label
END
