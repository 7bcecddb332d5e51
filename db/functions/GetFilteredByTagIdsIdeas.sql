-- The ideas of a project that have every tag of @TagIds, a comma list of @TagCount tag ids; all the project's ideas for
-- an empty list (the SQL text of DalPMember.GetFilteredIdeasForWS: api/idea/Search, which reads fi.author_id).
CREATE FUNCTION dbo.GetFilteredByTagIdsIdeas (@ProjectId int, @TagIds varchar(max), @TagCount int)
RETURNS TABLE
AS
RETURN
(
	SELECT i.idea_id, i.author_id
	FROM dbo.Idea i
	WHERE i.project_id = @ProjectId
		AND (@TagIds = ''
			OR (SELECT COUNT(DISTINCT it.tag_id) FROM dbo.IdeaTag it
				WHERE it.idea_id = i.idea_id AND ',' + @TagIds + ',' LIKE '%,' + CAST(it.tag_id AS varchar(11)) + ',%') = @TagCount)
)
