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
	SELECT i.*
	FROM dbo.GetIdeaForPMember(@PMId) v
	INNER JOIN dbo.IdeaInfo i ON i.idea_id = v.idea_id
	LEFT JOIN dbo.IdeaExtProp eplng ON eplng.idea_id = i.idea_id AND eplng.ep_key = 'lng'
	WHERE @Lng IS NULL OR eplng.ep_value = @Lng OR (@NullLng = 1 AND eplng.ep_value IS NULL)
	ORDER BY i.cdate DESC, i.idea_id DESC
END
