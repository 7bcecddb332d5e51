-- Bookmarks the idea for the project member, or takes the bookmark back where there is one: returns 1 when the idea is
-- now bookmarked, else 0, with the idea's bookmark count in @FavCount (DalIdea.Mark: api/idea/BookMark).
CREATE PROCEDURE dbo.ideaMarkMe
	@IdeaId int,
	@PmId int,
	@FavCount int OUTPUT
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @Marked int
	IF EXISTS (SELECT 1 FROM dbo.IdeaMark WHERE idea_id = @IdeaId AND pm_id = @PmId)
	BEGIN
		DELETE FROM dbo.IdeaMark WHERE idea_id = @IdeaId AND pm_id = @PmId
		SET @Marked = 0
	END
	ELSE
	BEGIN
		INSERT INTO dbo.IdeaMark (idea_id, pm_id) VALUES (@IdeaId, @PmId)
		SET @Marked = 1
	END
	SELECT @FavCount = COUNT(*) FROM dbo.IdeaMark WHERE idea_id = @IdeaId
	UPDATE dbo.Idea SET favcount = @FavCount WHERE idea_id = @IdeaId
	RETURN @Marked
END
