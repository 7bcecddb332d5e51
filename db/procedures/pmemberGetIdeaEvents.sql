-- The events (sessions) linked to an idea, or to any idea for @IdeaId -1, with the project member's registration; only
-- those of registration status @RegStatus where given, upcoming ones for @UpcomingOnly, highlighted ones for
-- @HighlightedOnly (DalPMember.GetIdeaEvents: ServicesPMember.GetIdeaEvents, EntityIdea.Events; DalIdea.GetLinkedEvents:
-- api/idea/GetEvents, whose EntityMessage takes the event's title from EventTitle).
CREATE PROCEDURE dbo.pmemberGetIdeaEvents
	@PMId int,
	@IdeaId int = -1,
	@RegStatus varchar(10) = NULL,
	@UpcomingOnly bit = 1,
	@HighlightedOnly bit = 0
AS
BEGIN
	SET NOCOUNT ON
	SELECT i.idea_id, i.title, i.illustration, i.descr, r.status AS regStatus, r.registration_id, r.status_date AS regStatusDate,
		m.message_id, m.title AS messageTitle, m.title AS EventTitle, m.startdate, m.enddate, m.location, m.event_type,
		m.event_capacity, m.ParentId,
		CASE WHEN m.startdate >= GETDATE() THEN 1 ELSE 0 END AS isUpcoming,
		ISNULL(m.event_capacity, 0) - (SELECT COUNT(*) FROM dbo.EventRegistration a WHERE a.message_id = m.message_id AND a.status = 'ACCEPTED') AS remaining_places
	FROM dbo.IdeaEvent ie
	INNER JOIN dbo.Idea i ON i.idea_id = ie.idea_id
	INNER JOIN dbo.Message m ON m.message_id = ie.message_id
	LEFT JOIN dbo.EventRegistration r ON r.message_id = m.message_id AND r.pm_id = @PMId
	WHERE (@IdeaId = -1 OR ie.idea_id = @IdeaId) AND m.isEvent = 1
		AND (@RegStatus IS NULL OR r.status = @RegStatus)
		AND (@UpcomingOnly = 0 OR m.startdate >= GETDATE())
		AND (@HighlightedOnly = 0 OR m.highlighted = 1)
	ORDER BY m.startdate, m.message_id
END
