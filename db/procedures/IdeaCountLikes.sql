-- The number of likes of an idea, each of its votes counting for @Coefficient likes (the NB_COEFF_MULTIPLICATOR_RATING
-- setting, 0 where unset) (DalIdea.GetCountLikes: EntityIdea.LikeCount).
CREATE PROCEDURE dbo.IdeaCountLikes
	@IdeaId int,
	@Coefficient float = 0
AS
BEGIN
	SET NOCOUNT ON
	SELECT (SELECT COUNT(*) FROM dbo.IdeaLike l WHERE l.idea_id = @IdeaId)
		+ CAST((SELECT COUNT(*) FROM dbo.IdeaVote v WHERE v.idea_id = @IdeaId) * @Coefficient AS int) AS likecount
END
