-- Takes a list from the destinations of a message (DalMessage.RemoveDestination: api/message/RemoveDestination).
CREATE PROCEDURE dbo.messageRemoveDestination
	@MessageId int,
	@ListId int
AS
BEGIN
	DELETE FROM dbo.MessageDestination WHERE message_id = @MessageId AND list_id = @ListId
END
