-- The like of a member on an idea; no row where the member does not like it (DalIdea.IsLiked: EntityIdea.IsLiked).
CREATE PROCEDURE dbo.PMemberGetIdeaLike
	@IdeaId int,
	@MemberId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT l.like_id, l.idea_id, l.member_id, l.cdate
	FROM dbo.IdeaLike l
	WHERE l.idea_id = @IdeaId AND l.member_id = @MemberId
END
