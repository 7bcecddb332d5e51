-- Gives a message a tag of its project by id, a keyword or a system tag (DalMessage.AddTag by id: api/message/AddTag with
-- a numeric tag); nothing when the message has it already.
CREATE PROCEDURE dbo.messageAddTagById
	@MessageId int,
	@TagId int
AS
BEGIN
	INSERT INTO dbo.MessageTag (message_id, tag_id)
	SELECT msg.message_id, t.tag_id
	FROM dbo.Message msg
	INNER JOIN dbo.Tag t ON t.project_id = msg.project_id
	WHERE msg.message_id = @MessageId AND t.tag_id = @TagId
		AND NOT EXISTS (SELECT 1 FROM dbo.MessageTag mt WHERE mt.message_id = @MessageId AND mt.tag_id = @TagId)
END
