-- The events a project member may see (dbo.GetMessageForPMember) that have the tag @TagId, with the member's registration
-- status, by start date (DalPMember.GetEventsFromTag: api/pmember/GetEvents with a sysTagId).
CREATE PROCEDURE dbo.pmemberGetAllEventsFromTag
	@PMemberId int,
	@TagId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT msg.message_id, msg.project_id, msg.author_id, m.fname, m.lname, m.email, msg.title, msg.content, msg.cdate, msg.mdate,
		msg.destination_type, msg.destination_id, msg.illustration, msg.ext_id, msg.allowcomments, msg.type, msg.ParentId,
		msg.isArticle, msg.isEvent, msg.startdate, msg.enddate, msg.event_type, msg.event_capacity, msg.location, msg.highlighted,
		msg.SpocSessionSectionId, DATEDIFF(day, msg.cdate, GETDATE()) AS creationage, r.status
	FROM dbo.GetMessageForPMember(@PMemberId) v
	INNER JOIN dbo.Message msg ON msg.message_id = v.message_id
	INNER JOIN dbo.MessageTag mt ON mt.message_id = msg.message_id AND mt.tag_id = @TagId
	LEFT JOIN dbo.ProjectMember pm ON pm.pm_id = msg.author_id
	LEFT JOIN dbo.Member m ON m.member_id = pm.member_id
	LEFT JOIN dbo.EventRegistration r ON r.message_id = msg.message_id AND r.pm_id = @PMemberId
	WHERE msg.isEvent = 1
	ORDER BY msg.startdate, msg.message_id
END
