-- The number of sessions of a SPOC whose instructor list holds the project member, 0 when none (DalSpoc.IsInstructor:
-- the progression of a SPOC, EntityIdea.Progression).
CREATE PROCEDURE dbo.SpocIsInstructor
	@SpocId int,
	@ProjectMemberId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT COUNT(*) AS isInstructor
	FROM dbo.IdeaEvent ie
	INNER JOIN dbo.SPOC_Session s ON s.session_id = ie.session_id
	INNER JOIN dbo.PMList pl ON pl.list_id = s.instructorList_id
	WHERE ie.idea_id = @SpocId AND pl.pm_id = @ProjectMemberId
END
