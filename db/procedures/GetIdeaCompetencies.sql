-- The competencies of an idea, labelled in @Lng where they have a translation (DalCompetencies.GetCompetenciesByIdea:
-- EntityIdea.Competencies).
CREATE PROCEDURE dbo.GetIdeaCompetencies
	@IdeaId int,
	@Lng varchar(10) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT c.Competencies_id, ISNULL(dbo.CompetenciesGetTranslation(c.Competencies_id, @Lng), c.label) AS label, c.descr, c.cdate,
		c.project_id, c.ext_id, c.type AS Type, c.disabled AS Disabled
	FROM dbo.IdeaCompetencies ic
	INNER JOIN dbo.Competencies c ON c.Competencies_id = ic.competencies_id
	WHERE ic.idea_id = @IdeaId
	ORDER BY c.label
END
