-- The extended properties of a message (DalMessage.GetExtProps: EntityMessage.MessageExpPropList, Url, ExternalLink).
CREATE PROCEDURE dbo.messageGetExtProps
	@MessageId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT ep_id, message_id, ep_key, ISNULL(ep_value, ep_longvalue) AS ep_value
	FROM dbo.MessageExtProp
	WHERE message_id = @MessageId
	ORDER BY ep_key
END
