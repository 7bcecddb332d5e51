-- The ideas a project member may see (dbo.GetIdeaForPMember), the latest first, with their authors' names; those in
-- @Lng (their 'lng' extended property) and, for @NullLng, those with none; all for no @Lng (DalPMember.
-- GetAllIdeasForWS: api/idea/GetAll).
CREATE PROCEDURE dbo.pmemberGetAllIdeasForWS
	@PMId int,
	@Lng varchar(10) = NULL,
	@NullLng bit = 1
AS
BEGIN
	SET NOCOUNT ON
	SELECT i.idea_id, i.project_id, i.author_id, m.fname, m.lname, m.email, i.title, i.descr, i.illustration, i.ext_id, i.ext_link,
		i.Published AS published, i.Parent_ProjectId, i.Parent_IdeaId, i.MediaId AS mediaId, i.cdate, DATEDIFF(day, i.cdate, GETDATE()) AS creationage,
		i.mdate, i.highlighted_from, i.highlighted_to, i.status, i.highlighted, i.viewcount, i.favcount, i.vote, i.votecount, i.IsSessionLibre,
		i.code AS Code
	FROM dbo.GetIdeaForPMember(@PMId) v
	INNER JOIN dbo.Idea i ON i.idea_id = v.idea_id
	LEFT JOIN dbo.IdeaExtProp eplng ON eplng.idea_id = i.idea_id AND eplng.ep_key = 'lng'
	LEFT JOIN dbo.ProjectMember pm ON pm.pm_id = i.author_id
	LEFT JOIN dbo.Member m ON m.member_id = pm.member_id
	WHERE @Lng IS NULL OR eplng.ep_value = @Lng OR (@NullLng = 1 AND eplng.ep_value IS NULL)
	ORDER BY i.cdate DESC, i.idea_id DESC
END
