-- An event (session) with the idea it is linked to and the project member's registration; the idea's columns are NULL
-- for an event linked to none (DalPMember.GetIdeaEvent: api/pmember/GetIdeaEvent).
CREATE PROCEDURE dbo.eventIdeaGetInfo
	@MessageId int,
	@PMemberId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP 1 i.idea_id, i.title, i.illustration, i.descr, r.status AS regStatus, r.registration_id, r.status_date AS regStatusDate,
		m.message_id, m.title AS messageTitle, m.startdate, m.enddate, m.location, m.event_type, m.event_capacity, m.ParentId,
		CASE WHEN m.startdate >= GETDATE() THEN 1 ELSE 0 END AS isUpcoming,
		ISNULL(m.event_capacity, 0) - (SELECT COUNT(*) FROM dbo.EventRegistration a WHERE a.message_id = m.message_id AND a.status = 'ACCEPTED') AS remaining_places
	FROM dbo.Message m
	LEFT JOIN dbo.IdeaEvent ie ON ie.message_id = m.message_id
	LEFT JOIN dbo.Idea i ON i.idea_id = ie.idea_id
	LEFT JOIN dbo.EventRegistration r ON r.message_id = m.message_id AND r.pm_id = @PMemberId
	WHERE m.message_id = @MessageId AND m.isEvent = 1
	ORDER BY ie.ie_id
END
