-- Returns the project member's vote on the idea, 0 where there is none (DalIdea.GetMemberVote: EntityIdea.MyRate).
CREATE PROCEDURE dbo.ideaGetVote
	@IdeaId int,
	@PmId int
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @Vote int
	SELECT @Vote = v.vote FROM dbo.IdeaVote v WHERE v.idea_id = @IdeaId AND v.pm_id = @PmId
	RETURN ISNULL(@Vote, 0)
END
