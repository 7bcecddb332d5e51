-- The idea an event (a message) is linked to, with the session and bean; no row when it has none (DalEvent.GetLinkedIdeaId:
-- EntityMessage.Resource through ServicesEvent.GetLinkedResource).
CREATE PROCEDURE dbo.eventGetLinkedIdea
	@EventId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT ie_id AS Id, idea_id AS IdeaId, message_id AS MessageId, session_id AS SessionId, bean_id AS BeanId
	FROM dbo.IdeaEvent
	WHERE message_id = @EventId
	ORDER BY ie_id
END
