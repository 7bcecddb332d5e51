-- The steps (beans) of a SPOC, of one section (@SectionId) or one step (@BeanId) where given (-1: all), each with the
-- project member's status and time spent there, in the session @SessionId where given (0: any) (DalSpoc.GetPMStats:
-- ServicesSpoc.GetPercentProgression, EntityIdea.Progression of a SPOC).
CREATE PROCEDURE dbo.spocGetPMStats
	@PMId int,
	@SpocId int,
	@SessionId int = 0,
	@SectionId int = -1,
	@BeanId int = -1
AS
BEGIN
	SET NOCOUNT ON
	SELECT b.bean_id, b.section_id,
		(SELECT TOP 1 st.status FROM dbo.SPOC_Stats st WHERE st.bean_id = b.bean_id AND st.pm_id = @PMId
			AND (@SessionId <= 0 OR st.session_id = @SessionId) ORDER BY st.stat_id DESC) AS status,
		(SELECT SUM(st.elapsedTime) FROM dbo.SPOC_Stats st WHERE st.bean_id = b.bean_id AND st.pm_id = @PMId
			AND (@SessionId <= 0 OR st.session_id = @SessionId)) AS elapsedTime
	FROM dbo.SPOC_Section s
	INNER JOIN dbo.SPOC_Bean b ON b.section_id = s.section_id
	WHERE s.spoc_id = @SpocId AND (@SectionId <= 0 OR s.section_id = @SectionId) AND (@BeanId <= 0 OR b.bean_id = @BeanId)
	ORDER BY s.position, b.position, b.bean_id
END
