-- The project member's vote on the idea, which replaces the one given before; the idea's score (the sum of its votes)
-- and vote count follow, the score in @VoteScore (DalIdea.AddVote: api/idea/Vote).
CREATE PROCEDURE dbo.ideaAddVote
	@IdeaId int,
	@PmId int,
	@Vote smallint,
	@VoteScore int OUTPUT
AS
BEGIN
	SET NOCOUNT ON
	UPDATE dbo.IdeaVote SET vote = @Vote, cdate = GETDATE() WHERE idea_id = @IdeaId AND pm_id = @PmId
	IF @@ROWCOUNT = 0
		INSERT INTO dbo.IdeaVote (idea_id, pm_id, vote) VALUES (@IdeaId, @PmId, @Vote)
	UPDATE dbo.Idea SET vote = (SELECT ISNULL(SUM(v.vote), 0) FROM dbo.IdeaVote v WHERE v.idea_id = @IdeaId),
		votecount = (SELECT COUNT(*) FROM dbo.IdeaVote v WHERE v.idea_id = @IdeaId)
	WHERE idea_id = @IdeaId
	SELECT @VoteScore = vote FROM dbo.Idea WHERE idea_id = @IdeaId
END
