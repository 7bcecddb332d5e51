-- The competencies of a project member, labelled in @Lng where they have a translation (DalCompetencies.GetCompetenciesByPMember).
CREATE PROCEDURE dbo.PMCompetenciesGetByPMmId
	@PMemberId int,
	@Lng varchar(10) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT c.Competencies_id, ISNULL(dbo.CompetenciesGetTranslation(c.Competencies_id, @Lng), c.label) AS label, c.descr, c.cdate,
		c.project_id, c.ext_id, c.type AS Type, c.disabled AS Disabled, pmc.level, pmc.comment
	FROM dbo.PMCompetencies pmc
	INNER JOIN dbo.Competencies c ON c.Competencies_id = pmc.Competencies_id
	WHERE pmc.pm_id = @PMemberId
	ORDER BY c.label
END
