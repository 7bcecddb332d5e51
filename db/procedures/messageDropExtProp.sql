-- Removes a message's extended property (DalMessage.DropExtProp: api/message/DropExtProp).
CREATE PROCEDURE dbo.messageDropExtProp
	@MessageId int,
	@EPKey varchar(50)
AS
BEGIN
	DELETE FROM dbo.MessageExtProp WHERE message_id = @MessageId AND ep_key = @EPKey
END
