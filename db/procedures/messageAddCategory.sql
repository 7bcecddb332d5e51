-- Gives a message a category of its project (DalMessage.AddCategory: api/message/AddCategory); nothing when the message
-- has it already.
CREATE PROCEDURE dbo.messageAddCategory
	@MessageId int,
	@CategoryId int
AS
BEGIN
	INSERT INTO dbo.MessageTag (message_id, tag_id)
	SELECT msg.message_id, t.tag_id
	FROM dbo.Message msg
	INNER JOIN dbo.Tag t ON t.project_id = msg.project_id
	WHERE msg.message_id = @MessageId AND t.tag_id = @CategoryId AND t.is_category = 1
		AND NOT EXISTS (SELECT 1 FROM dbo.MessageTag mt WHERE mt.message_id = @MessageId AND mt.tag_id = @CategoryId)
END
