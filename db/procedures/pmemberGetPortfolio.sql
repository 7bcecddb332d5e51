-- The ideas a project member bookmarked (@Filter 'fav') or commented on ('commented'), or both ('all'), the latest first,
-- with their authors' names (DalPMember.GetPortfolio: api/pmember/GetFavorites, GetIdeasCommented).
CREATE PROCEDURE dbo.pmemberGetPortfolio
	@PMemberId int,
	@Filter varchar(20) = 'all'
AS
BEGIN
	SET NOCOUNT ON
	SELECT i.idea_id, i.project_id, i.author_id, m.fname, m.lname, m.email, i.title, i.descr, i.illustration, i.ext_id, i.ext_link,
		i.Published AS published, i.Parent_ProjectId, i.Parent_IdeaId, i.MediaId AS mediaId, i.cdate, DATEDIFF(day, i.cdate, GETDATE()) AS creationage,
		i.mdate, i.highlighted_from, i.highlighted_to, i.status, i.highlighted, i.viewcount, i.favcount, i.vote, i.votecount, i.IsSessionLibre,
		i.code AS Code
	FROM dbo.Idea i
	LEFT JOIN dbo.ProjectMember pm ON pm.pm_id = i.author_id
	LEFT JOIN dbo.Member m ON m.member_id = pm.member_id
	WHERE (@Filter IN ('fav', 'all') AND EXISTS (SELECT 1 FROM dbo.IdeaMark im WHERE im.idea_id = i.idea_id AND im.pm_id = @PMemberId))
		OR (@Filter IN ('commented', 'all') AND EXISTS (SELECT 1 FROM dbo.IdeaComment c WHERE c.idea_id = i.idea_id AND c.author_id = @PMemberId))
	ORDER BY i.cdate DESC, i.idea_id DESC
END
