-- The project member's vote on the idea (smallint), no row where there is none (DalPMember.GetVote:
-- api/pmember/GetIdeaVote).
CREATE PROCEDURE dbo.pmemberGetVote
	@ideaId int,
	@pmemberId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT v.vote FROM dbo.IdeaVote v WHERE v.idea_id = @ideaId AND v.pm_id = @pmemberId
END
