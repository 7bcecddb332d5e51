-- Sends a message to a list of its project (DalMessage.AddDestination: api/message/AddDestination); nothing when it is
-- sent to it already.
CREATE PROCEDURE dbo.messageAddDestination
	@MessageId int,
	@ListId int
AS
BEGIN
	INSERT INTO dbo.MessageDestination (message_id, list_id)
	SELECT msg.message_id, l.list_id
	FROM dbo.Message msg
	INNER JOIN dbo.List l ON l.project_id = msg.project_id
	WHERE msg.message_id = @MessageId AND l.list_id = @ListId
		AND NOT EXISTS (SELECT 1 FROM dbo.MessageDestination md WHERE md.message_id = @MessageId AND md.list_id = @ListId)
END
