-- The highlighted ideas a project member may see (dbo.GetIdeaForPMember), within their highlight dates, of the category
-- @CategoryId (any for 0), in @Lng (their 'lng' extended property) or, for @NullLng, with none; the latest first, the
-- first @RowCount, all for 0 (DalPMember.GetHighlighedIdeas: api/pmember/GetHighlightedIdeas).
CREATE PROCEDURE dbo.pmemberGetHighlightedIdeas
	@PMId int,
	@CategoryId int = 0,
	@Lng varchar(10) = NULL,
	@NullLng bit = 1,
	@RowCount int = 0
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP (CASE WHEN @RowCount > 0 THEN @RowCount ELSE 2147483647 END) i.*
	FROM dbo.GetIdeaForPMember(@PMId) v
	INNER JOIN dbo.IdeaInfo i ON i.idea_id = v.idea_id
	LEFT JOIN dbo.IdeaExtProp eplng ON eplng.idea_id = i.idea_id AND eplng.ep_key = 'lng'
	WHERE i.highlighted = 1
		AND (i.highlighted_from IS NULL OR i.highlighted_from <= GETDATE())
		AND (i.highlighted_to IS NULL OR i.highlighted_to >= GETDATE())
		AND (@CategoryId = 0 OR EXISTS (SELECT 1 FROM dbo.IdeaTag it WHERE it.idea_id = i.idea_id AND it.tag_id = @CategoryId))
		AND (@Lng IS NULL OR eplng.ep_value = @Lng OR (@NullLng = 1 AND eplng.ep_value IS NULL))
	ORDER BY i.cdate DESC, i.idea_id DESC
END
