-- The events (sessions) of a resource (idea) where the project member's registration has @Status, by start date
-- (DalEvent.GetProjectMemberEventsInResource: EntityIdea.AcceptedRegistrations, 'ACCEPTED').
CREATE PROCEDURE dbo.pmemberEventsInResource
	@ResourceId int,
	@ProjectMemberId int,
	@Status varchar(10)
AS
BEGIN
	SET NOCOUNT ON
	SELECT m.message_id, m.project_id, m.author_id, m.title, m.content, m.cdate, m.mdate, m.illustration, m.isArticle, m.isEvent,
		m.startdate, m.enddate, m.location, m.event_type, m.event_capacity, m.highlighted, m.ParentId, m.SpocSessionSectionId, m.ext_id,
		r.status, ie.session_id
	FROM dbo.IdeaEvent ie
	INNER JOIN dbo.Message m ON m.message_id = ie.message_id
	INNER JOIN dbo.EventRegistration r ON r.message_id = m.message_id
	WHERE ie.idea_id = @ResourceId AND r.pm_id = @ProjectMemberId AND r.status = @Status
	ORDER BY m.startdate, m.message_id
END
