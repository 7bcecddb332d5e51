-- The ideas related to an idea: those a project member may see (dbo.GetIdeaForPMember) that share keywords or
-- categories with it, the most shared first; with the system tag @SysTagId and without @ExcludeSysTagId where given,
-- in @Lng (their 'lng' extended property) or, for @NullLng, with none; the first @RowCount, all for 0 (DalIdea.
-- GetRelatedIdeas: api/idea/GetRelatedIdeas).
CREATE PROCEDURE dbo.ideaGetRelatedIdeas
	@IdeaId int,
	@PMId int,
	@Lng varchar(10) = NULL,
	@NullLng bit = 1,
	@SysTagId int = NULL,
	@ExcludeSysTagId int = NULL,
	@RowCount int = 0
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP (CASE WHEN @RowCount > 0 THEN @RowCount ELSE 2147483647 END) i.*
	FROM (SELECT other.idea_id, COUNT(*) AS shared
		FROM dbo.IdeaTag it
		INNER JOIN dbo.Tag t ON t.tag_id = it.tag_id AND t.is_system = 0
		INNER JOIN dbo.IdeaTag other ON other.tag_id = it.tag_id AND other.idea_id <> it.idea_id
		WHERE it.idea_id = @IdeaId
		GROUP BY other.idea_id) r
	INNER JOIN dbo.GetIdeaForPMember(@PMId) v ON v.idea_id = r.idea_id
	INNER JOIN dbo.IdeaInfo i ON i.idea_id = r.idea_id
	LEFT JOIN dbo.IdeaExtProp eplng ON eplng.idea_id = i.idea_id AND eplng.ep_key = 'lng'
	WHERE (@SysTagId IS NULL OR EXISTS (SELECT 1 FROM dbo.IdeaTag s WHERE s.idea_id = i.idea_id AND s.tag_id = @SysTagId))
		AND (@ExcludeSysTagId IS NULL OR NOT EXISTS (SELECT 1 FROM dbo.IdeaTag s WHERE s.idea_id = i.idea_id AND s.tag_id = @ExcludeSysTagId))
		AND (@Lng IS NULL OR eplng.ep_value = @Lng OR (@NullLng = 1 AND eplng.ep_value IS NULL))
	ORDER BY r.shared DESC, i.cdate DESC, i.idea_id DESC
END
