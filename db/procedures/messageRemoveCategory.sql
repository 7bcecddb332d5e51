-- Takes a category from a message (DalMessage.RemoveCategory: api/message/RemoveCategory).
CREATE PROCEDURE dbo.messageRemoveCategory
	@MessageId int,
	@CategoryId int
AS
BEGIN
	DELETE FROM dbo.MessageTag
	WHERE message_id = @MessageId AND tag_id = @CategoryId
		AND tag_id IN (SELECT tag_id FROM dbo.Tag WHERE is_category = 1)
END
