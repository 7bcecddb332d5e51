-- The ideas a project member may see: the ideas of the member's project that are the member's own, that are sent to no
-- list, or that are sent to a list the member is in (the SQL text of DalPMember.GetFilteredIdeasForWS: api/idea/Search;
-- the member's idea lists of pmemberGetAllIdeasForWS, pmemberGetHighlightedIdeas and ideaGetRelatedIdeas).
CREATE FUNCTION dbo.GetIdeaForPMember (@PMId int)
RETURNS TABLE
AS
RETURN
(
	SELECT i.idea_id
	FROM dbo.Idea i
	INNER JOIN dbo.ProjectMember pm ON pm.project_id = i.project_id
	WHERE pm.pm_id = @PMId
		AND (i.author_id = @PMId
			OR NOT EXISTS (SELECT 1 FROM dbo.IdeaDestination d WHERE d.idea_id = i.idea_id)
			OR EXISTS (SELECT 1 FROM dbo.IdeaDestination d INNER JOIN dbo.PMList pml ON pml.list_id = d.list_id
				WHERE d.idea_id = i.idea_id AND pml.pm_id = @PMId))
)
