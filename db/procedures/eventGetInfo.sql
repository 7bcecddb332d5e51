-- An event (a message with isEvent), with its author's names and e-mail, the session of the idea it is linked to and the
-- project member's registration status (DalEvent.Load: api/event/Get, api/pmember/GetEvent).
CREATE PROCEDURE dbo.eventGetInfo
	@MessageId int,
	@PMemberId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT msg.message_id, msg.project_id, msg.author_id, msg.title, msg.content, msg.cdate, msg.mdate, msg.destination_type,
		msg.destination_id, msg.illustration, msg.ext_id, msg.allowcomments, msg.is_mission, msg.type, msg.ParentId,
		msg.isArticle, msg.isEvent, msg.startdate, msg.enddate, msg.event_type, msg.event_capacity, msg.location,
		msg.reminder, msg.reminder_unit, msg.reminder_value, msg.highlighted, msg.highlighted_from, msg.highlighted_to,
		msg.SpocSessionSectionId, DATEDIFF(day, msg.cdate, GETDATE()) AS creationage, m.fname, m.lname, m.email,
		(SELECT TOP 1 ie.session_id FROM dbo.IdeaEvent ie WHERE ie.message_id = msg.message_id ORDER BY ie.ie_id) AS session_id,
		r.status
	FROM dbo.Message msg
	LEFT JOIN dbo.ProjectMember pm ON pm.pm_id = msg.author_id
	LEFT JOIN dbo.Member m ON m.member_id = pm.member_id
	LEFT JOIN dbo.EventRegistration r ON r.message_id = msg.message_id AND r.pm_id = @PMemberId
	WHERE msg.message_id = @MessageId AND msg.isEvent = 1
END
