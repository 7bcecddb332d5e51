-- Counts a view of the idea by the project member; returns the idea's view count (DalIdea.IncrementViewCount:
-- api/idea/IncrementViewCount).
CREATE PROCEDURE dbo.ideaIncrementViewCount
	@IdeaId int,
	@PmId int
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @ViewCount int
	UPDATE dbo.Idea SET viewcount = viewcount + 1 WHERE idea_id = @IdeaId
	SELECT @ViewCount = viewcount FROM dbo.Idea WHERE idea_id = @IdeaId
	RETURN ISNULL(@ViewCount, 0)
END
