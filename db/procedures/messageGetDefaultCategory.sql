-- The default category of a message: the first one it was given; NULL when it has none (DalMessage.GetDefaultCategory:
-- api/message/GetDefaultCategory).
CREATE PROCEDURE dbo.messageGetDefaultCategory
	@MessageId int,
	@Category int OUTPUT
AS
BEGIN
	SET NOCOUNT ON
	SET @Category = (SELECT TOP 1 t.tag_id FROM dbo.MessageTag mt INNER JOIN dbo.Tag t ON t.tag_id = mt.tag_id
		WHERE mt.message_id = @MessageId AND t.is_category = 1 ORDER BY mt.mt_id)
END
