-- A message (article or event), with its author's names and e-mail (DalMessage.Load: api/article/Get, api/message/Get).
CREATE PROCEDURE dbo.messageGetInfo
	@MessageId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT msg.message_id, msg.project_id, msg.author_id, msg.title, msg.content, msg.cdate, msg.mdate, msg.destination_type,
		msg.destination_id, msg.illustration, msg.ext_id, msg.allowcomments, msg.is_mission, msg.type, msg.ParentId,
		msg.isArticle, msg.isEvent, msg.startdate, msg.enddate, msg.event_type, msg.event_capacity, msg.location,
		msg.reminder, msg.reminder_unit, msg.reminder_value, msg.highlighted, msg.highlighted_from, msg.highlighted_to,
		msg.SpocSessionSectionId, DATEDIFF(day, msg.cdate, GETDATE()) AS creationage, m.fname, m.lname, m.email
	FROM dbo.Message msg
	LEFT JOIN dbo.ProjectMember pm ON pm.pm_id = msg.author_id
	LEFT JOIN dbo.Member m ON m.member_id = pm.member_id
	WHERE msg.message_id = @MessageId
END
