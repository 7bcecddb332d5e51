-- Sets a message's extended property: a value of up to 255 characters in ep_value, a longer one in ep_longvalue
-- (DalMessage.SetExtProp: api/message/SetExtProp).
CREATE PROCEDURE dbo.messageSetExtProp
	@MessageId int,
	@EPKey varchar(50),
	@EPValue nvarchar(255) = NULL,
	@EP_LongValue nvarchar(max) = NULL
AS
BEGIN
	IF EXISTS (SELECT 1 FROM dbo.MessageExtProp WHERE message_id = @MessageId AND ep_key = @EPKey)
		UPDATE dbo.MessageExtProp SET ep_value = @EPValue, ep_longvalue = @EP_LongValue
		WHERE message_id = @MessageId AND ep_key = @EPKey
	ELSE
		INSERT INTO dbo.MessageExtProp (message_id, ep_key, ep_value, ep_longvalue) VALUES (@MessageId, @EPKey, @EPValue, @EP_LongValue)
END
