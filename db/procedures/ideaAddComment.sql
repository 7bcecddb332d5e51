-- A comment of a project member on an idea, an answer to @ParentCom_Id (0 for none); its id in @CommentId, 0 for an
-- idea that does not exist (DalComment.Create: api/pmember/AddComment).
CREATE PROCEDURE dbo.ideaAddComment
	@IdeaId int,
	@AuthorId int,
	@ParentCom_Id int = 0,
	@Content nvarchar(max),
	@CommentId int OUTPUT
AS
BEGIN
	SET NOCOUNT ON
	SET @CommentId = 0
	IF EXISTS (SELECT 1 FROM dbo.Idea WHERE idea_id = @IdeaId)
	BEGIN
		INSERT INTO dbo.IdeaComment (idea_id, author_id, parentcom_id, descr) VALUES (@IdeaId, @AuthorId, ISNULL(@ParentCom_Id, 0), @Content)
		SET @CommentId = SCOPE_IDENTITY()
	END
END
