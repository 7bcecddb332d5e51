-- The lists a message is sent to (DalMessage.GetDestination: api/message/GetDestination, EntityMessage.Destinations).
CREATE PROCEDURE dbo.messageGetDestination
	@MessageId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT l.list_id, l.project_id, l.author_id, l.title, l.descr, l.ext_id, l.cdate, l.is_system
	FROM dbo.MessageDestination md
	INNER JOIN dbo.List l ON l.list_id = md.list_id
	WHERE md.message_id = @MessageId
	ORDER BY l.title
END
