-- The assignments of an idea to a project member, each with the title of its event (session), the latest first
-- (DalIdeaAsgn.LoadWithSessions: IdeaAsgn.GetActiveSessionMine, EntityIdea.ActiveSessionResourceTraining).
CREATE PROCEDURE dbo.ideaAsgnGetInfoWithSession
	@PMId int,
	@IdeaId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT a.ideaAsgn_id, a.idea_id, a.pm_id, a.assigner_id, a.score, a.elapsedtime, a.status, a.cdate, a.status_date, a.score_date,
		a.target_date, a.event_id, a.ExternalId AS externalId, a.mandatory AS Mandatory, a.AssignerKind, ISNULL(m.title, i.title) AS title
	FROM dbo.IdeaAsgn a
	INNER JOIN dbo.Idea i ON i.idea_id = a.idea_id
	LEFT JOIN dbo.Message m ON m.message_id = a.event_id
	WHERE a.pm_id = @PMId AND a.idea_id = @IdeaId
	ORDER BY a.ideaAsgn_id DESC
END
