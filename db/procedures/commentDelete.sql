-- Deletes a comment on an idea (DalComment.DeleteComment: api/pmember/DeleteComment).
CREATE PROCEDURE dbo.commentDelete
	@CommentId int
AS
BEGIN
	DELETE FROM dbo.IdeaComment WHERE comment_id = @CommentId
END
