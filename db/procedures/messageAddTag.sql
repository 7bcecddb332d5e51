-- Gives a message a tag from the text of api/message/AddTag (DalMessage.AddTag by label): a numeric text is the id of a
-- tag of its project (messageAddTagById); any other is the label of a keyword of its project, made first if the
-- project has none. A tag the message has already is left as it is.
CREATE PROCEDURE dbo.messageAddTag
	@MessageId int,
	@Tag nvarchar(120)
AS
BEGIN
	DECLARE @ProjectId int, @TagId int
	SET @TagId = TRY_CONVERT(int, @Tag)
	IF @TagId IS NOT NULL
	BEGIN
		EXEC dbo.messageAddTagById @MessageId = @MessageId, @TagId = @TagId
		RETURN
	END
	SELECT @ProjectId = project_id FROM dbo.Message WHERE message_id = @MessageId
	IF @ProjectId IS NULL OR LEN(@Tag) = 0
		RETURN
	SELECT TOP 1 @TagId = tag_id FROM dbo.Tag
	WHERE project_id = @ProjectId AND label = @Tag AND is_category = 0 AND is_system = 0
	ORDER BY tag_id
	IF @TagId IS NULL
	BEGIN
		INSERT INTO dbo.Tag (project_id, label) VALUES (@ProjectId, @Tag)
		SET @TagId = SCOPE_IDENTITY()
	END
	IF NOT EXISTS (SELECT 1 FROM dbo.MessageTag WHERE message_id = @MessageId AND tag_id = @TagId)
		INSERT INTO dbo.MessageTag (message_id, tag_id) VALUES (@MessageId, @TagId)
END
