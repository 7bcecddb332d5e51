-- The messages (articles, events) a project member may see: those of the member's project that the member wrote, that
-- are sent to the member (destination_type 'M', destination_id a pm_id) or to a list the member is in (destination_type
-- 'L', destination_id a list_id, or any list of the message's MessageDestination), and those sent to everyone (any other
-- type: 'E', 'P') that have no MessageDestination list (pmemberHasMessageAccess: api/pmember/GetEvent, RegisterEvent...;
-- the member's event lists of pmemberGetAllEvents, pmemberGetAllEventsFromTag, pmemberGetIdeaEventsForWS).
CREATE FUNCTION dbo.GetMessageForPMember (@PMId int)
RETURNS TABLE
AS
RETURN
(
	SELECT msg.message_id
	FROM dbo.Message msg
	INNER JOIN dbo.ProjectMember pm ON pm.project_id = msg.project_id
	WHERE pm.pm_id = @PMId
		AND (msg.author_id = @PMId
			OR (msg.destination_type = 'M' AND msg.destination_id = @PMId)
			OR (msg.destination_type = 'L'
				AND EXISTS (SELECT 1 FROM dbo.PMList pml WHERE pml.list_id = msg.destination_id AND pml.pm_id = @PMId))
			OR EXISTS (SELECT 1 FROM dbo.MessageDestination d INNER JOIN dbo.PMList pml ON pml.list_id = d.list_id
				WHERE d.message_id = msg.message_id AND pml.pm_id = @PMId)
			OR (msg.destination_type NOT IN ('M', 'L')
				AND NOT EXISTS (SELECT 1 FROM dbo.MessageDestination d WHERE d.message_id = msg.message_id)))
)
