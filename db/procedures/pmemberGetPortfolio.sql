-- The ideas a project member bookmarked (@Filter 'fav') or commented on ('commented'), or both ('all'), the latest first,
-- with their authors' names (DalPMember.GetPortfolio: api/pmember/GetFavorites, GetIdeasCommented).
CREATE PROCEDURE dbo.pmemberGetPortfolio
	@PMemberId int,
	@Filter varchar(20) = 'all'
AS
BEGIN
	SET NOCOUNT ON
	SELECT i.*
	FROM dbo.IdeaInfo i
	WHERE (@Filter IN ('fav', 'all') AND EXISTS (SELECT 1 FROM dbo.IdeaMark im WHERE im.idea_id = i.idea_id AND im.pm_id = @PMemberId))
		OR (@Filter IN ('commented', 'all') AND EXISTS (SELECT 1 FROM dbo.IdeaComment c WHERE c.idea_id = i.idea_id AND c.author_id = @PMemberId))
	ORDER BY i.cdate DESC, i.idea_id DESC
END
