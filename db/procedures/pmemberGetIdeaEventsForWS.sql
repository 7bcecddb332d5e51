-- The events (sessions) linked to an idea, or to any idea for @IdeaId -1, that the project member may see
-- (dbo.GetMessageForPMember), with the member's registration; only those of registration status @RegStatus where given,
-- upcoming ones for @UpcomingOnly, highlighted ones for @HighlightedOnly, of an idea with a tag of @TagsId (a comma list
-- of tag ids) where given (DalPMember.GetIdeaEventsForWS: api/pmember/GetIdeaEvents).
CREATE PROCEDURE dbo.pmemberGetIdeaEventsForWS
	@PMId int,
	@IdeaId int = -1,
	@RegStatus varchar(10) = NULL,
	@UpcomingOnly bit = 1,
	@HighlightedOnly bit = 0,
	@TagsId varchar(max) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT i.idea_id, i.title, i.illustration, i.descr, r.status AS regStatus, r.registration_id, r.status_date AS regStatusDate,
		m.message_id, m.title AS messageTitle, m.startdate, m.enddate, m.location, m.event_type, m.event_capacity, m.ParentId,
		CASE WHEN m.startdate >= GETDATE() THEN 1 ELSE 0 END AS isUpcoming,
		ISNULL(m.event_capacity, 0) - (SELECT COUNT(*) FROM dbo.EventRegistration a WHERE a.message_id = m.message_id AND a.status = 'ACCEPTED') AS remaining_places
	FROM dbo.GetMessageForPMember(@PMId) v
	INNER JOIN dbo.Message m ON m.message_id = v.message_id
	INNER JOIN dbo.IdeaEvent ie ON ie.message_id = m.message_id
	INNER JOIN dbo.Idea i ON i.idea_id = ie.idea_id
	LEFT JOIN dbo.EventRegistration r ON r.message_id = m.message_id AND r.pm_id = @PMId
	WHERE (@IdeaId = -1 OR ie.idea_id = @IdeaId) AND m.isEvent = 1
		AND (@RegStatus IS NULL OR r.status = @RegStatus)
		AND (@UpcomingOnly = 0 OR m.startdate >= GETDATE())
		AND (@HighlightedOnly = 0 OR m.highlighted = 1)
		AND (@TagsId IS NULL OR EXISTS (SELECT 1 FROM dbo.IdeaTag it
			WHERE it.idea_id = i.idea_id AND ',' + @TagsId + ',' LIKE '%,' + CAST(it.tag_id AS varchar(11)) + ',%'))
	ORDER BY m.startdate, m.message_id
END
