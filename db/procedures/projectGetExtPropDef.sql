-- The extended property definitions of a project, in their order; a definition's label stands for its translation in
-- @lng, as no translation of it is kept (DalProject.GetExtPropDef: ServicesIdea.GetLuceneFlatValue, the text of an idea
-- in the search index).
CREATE PROCEDURE dbo.projectGetExtPropDef
	@ProjectId int,
	@lng varchar(10) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT d.epd_id, d.project_id, d.epd_key, d.epd_type, d.epd_label, d.epd_label AS translatedlabel, d.cdate, d.isIdeaPublic,
		d.isArticlePublic, d.isEventPublic, d.isPMPublic, d.Mandatory, d.ForcedInLearn, d.IsSearchFilter, d.IsSearchFilterGuest,
		d.Editable, d.DisplayInReport, d.Kind, d.SortOrder, d.ext_id, d.family_id
	FROM dbo.ExtPropDef d
	WHERE d.project_id = @ProjectId
	ORDER BY d.SortOrder, d.epd_key
END
