-- Returns 1 when the project member has bookmarked the idea, else 0 (DalIdea.IsMarked: api/idea/IsBookMarked,
-- EntityIdea.IsBookmarked).
CREATE PROCEDURE dbo.ideaIsMarked
	@IdeaId int,
	@PmId int
AS
BEGIN
	SET NOCOUNT ON
	IF EXISTS (SELECT 1 FROM dbo.IdeaMark WHERE idea_id = @IdeaId AND pm_id = @PmId)
		RETURN 1
	RETURN 0
END
