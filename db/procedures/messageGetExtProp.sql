-- The value of a message's extended property; NULL when it has none (DalMessage.GetExtProp: api/message/GetExtProp,
-- EntityMessage.Address).
CREATE PROCEDURE dbo.messageGetExtProp
	@MessageId int,
	@EPKey varchar(50),
	@EPValue nvarchar(max) OUTPUT
AS
BEGIN
	SET NOCOUNT ON
	SET @EPValue = (SELECT TOP 1 ISNULL(ep_value, ep_longvalue) FROM dbo.MessageExtProp
		WHERE message_id = @MessageId AND ep_key = @EPKey ORDER BY ep_id)
END
