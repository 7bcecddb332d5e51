-- Deletes a comment on a message (an article) (DalMessageComment.DeleteComment: api/pmember/DeleteComment).
CREATE PROCEDURE dbo.mcommentDelete
	@CommentId int
AS
BEGIN
	DELETE FROM dbo.MessageComment WHERE comment_id = @CommentId
END
