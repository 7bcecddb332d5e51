-- The events (sessions) linked to an idea, upcoming ones only for @UpcomingOnly, by start date (DalIdea.GetEvents:
-- EntityIdea.Sessions).
CREATE PROCEDURE dbo.ideaGetLinkedEvent
	@IdeaId int,
	@UpcomingOnly bit = 0
AS
BEGIN
	SET NOCOUNT ON
	SELECT m.message_id, m.project_id, m.author_id, m.title, m.content, m.cdate, m.mdate, m.illustration, m.isArticle, m.isEvent,
		m.startdate, m.enddate, m.location, m.event_type, m.event_capacity, m.highlighted, m.ParentId, m.SpocSessionSectionId, m.ext_id
	FROM dbo.IdeaEvent ie
	INNER JOIN dbo.Message m ON m.message_id = ie.message_id
	WHERE ie.idea_id = @IdeaId AND m.isEvent = 1 AND (@UpcomingOnly = 0 OR m.startdate >= GETDATE())
	ORDER BY m.startdate, m.message_id
END
