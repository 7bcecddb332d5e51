-- A comment of a project member on a message (an article), an answer to @ParentCom_Id (0 for none); its id in
-- @CommentId, 0 for a message that does not exist (DalMessageComment.Create: api/pmember/AddComment).
CREATE PROCEDURE dbo.messageAddComment
	@MessageId int,
	@AuthorId int,
	@ParentCom_Id int = 0,
	@Content nvarchar(max),
	@CommentId int OUTPUT
AS
BEGIN
	SET NOCOUNT ON
	SET @CommentId = 0
	IF EXISTS (SELECT 1 FROM dbo.Message WHERE message_id = @MessageId)
	BEGIN
		INSERT INTO dbo.MessageComment (message_id, author_id, parentcom_id, descr) VALUES (@MessageId, @AuthorId, ISNULL(@ParentCom_Id, 0), @Content)
		SET @CommentId = SCOPE_IDENTITY()
	END
END
