-- Registers the project member to an event of its project ('ACCEPTED', again after a cancellation) and gives the same
-- status to the member's assignment of the idea the event is linked to, for that event (made where there is none, the
-- member as its assigner), as PMember.UpdateEventRegistration does; returns 1, or 0 when @EventId is no event of the
-- member's project (DalPMember.RequestEventRegistration: api/pmember/RegisterEvent).
CREATE PROCEDURE dbo.pmemberRequestEventReg
	@PMId int,
	@EventId int
AS
BEGIN
	SET NOCOUNT ON
	IF NOT EXISTS (SELECT 1 FROM dbo.Message msg INNER JOIN dbo.ProjectMember pm ON pm.project_id = msg.project_id
		WHERE msg.message_id = @EventId AND msg.isEvent = 1 AND pm.pm_id = @PMId)
		RETURN 0
	IF EXISTS (SELECT 1 FROM dbo.EventRegistration WHERE message_id = @EventId AND pm_id = @PMId)
		UPDATE dbo.EventRegistration SET status = 'ACCEPTED', status_date = GETDATE()
		WHERE message_id = @EventId AND pm_id = @PMId AND ISNULL(status, '') <> 'ACCEPTED'
	ELSE
		INSERT INTO dbo.EventRegistration (message_id, pm_id, status_date, status) VALUES (@EventId, @PMId, GETDATE(), 'ACCEPTED')
	DECLARE @IdeaId int
	SELECT TOP 1 @IdeaId = idea_id FROM dbo.IdeaEvent WHERE message_id = @EventId ORDER BY ie_id
	IF @IdeaId IS NOT NULL
	BEGIN
		IF EXISTS (SELECT 1 FROM dbo.IdeaAsgn WHERE pm_id = @PMId AND idea_id = @IdeaId AND event_id = @EventId)
			UPDATE dbo.IdeaAsgn SET status = 'ACCEPTED', status_date = GETDATE()
			WHERE pm_id = @PMId AND idea_id = @IdeaId AND event_id = @EventId
		ELSE
			INSERT INTO dbo.IdeaAsgn (idea_id, pm_id, assigner_id, status, status_date, event_id)
			VALUES (@IdeaId, @PMId, @PMId, 'ACCEPTED', GETDATE(), @EventId)
	END
	RETURN 1
END
