-- The assignment of an idea to a project member, for the event @EventId where one is given (else the latest one); no row
-- where there is none (DalIdeaAsgn.Load: IdeaAsgn.Get and GetMine, EntityIdea.ResourceTraining, Progression, LaunchText).
CREATE PROCEDURE dbo.ideaAsgnGetInfo2
	@PMId int,
	@IdeaId int,
	@EventId int = 0
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP 1 a.ideaAsgn_id, a.idea_id, a.pm_id, a.assigner_id, a.score, a.elapsedtime, a.status, a.cdate, a.status_date, a.score_date,
		a.target_date, a.event_id, a.ExternalId AS externalId, a.mandatory AS Mandatory, a.AssignerKind, i.title
	FROM dbo.IdeaAsgn a
	INNER JOIN dbo.Idea i ON i.idea_id = a.idea_id
	WHERE a.pm_id = @PMId AND a.idea_id = @IdeaId AND (@EventId = 0 OR a.event_id = @EventId)
	ORDER BY a.ideaAsgn_id DESC
END
