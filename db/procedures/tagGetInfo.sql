-- A tag, with its label and description in @Lng (DalTag.TagGetInfo: ServicesTag.Get, e.g. each of EntityMessage.Themes).
CREATE PROCEDURE dbo.tagGetInfo
	@TagId int,
	@Lng varchar(10) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT t.tag_id, t.project_id, t.weight, t.label, ISNULL(dbo.TagGetTranslation(t.tag_id, @Lng), t.label) AS translatedlabel,
		t.descr, ISNULL(dbo.TagGetDescrTranslation(t.tag_id, @Lng), t.descr) AS translatedDescr, t.cdate, t.sortcat, t.ext_id,
		t.illustration, t.is_category, t.is_system, t.parent_category, t.Type, t.Color, t.Undeletable, @Lng AS lng
	FROM dbo.Tag t
	WHERE t.tag_id = @TagId
END
