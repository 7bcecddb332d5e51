-- Ideas with their author's names (the author is a project member) and their number of comments, in the columns that
-- EntityIdea reads: the idea lists of the Web API (ideaGetInfo, ideaGetAllInfo, pmemberGetAllIdeasForWS,
-- pmemberGetHighlightedIdeas, ...).
CREATE VIEW dbo.IdeaInfo
AS
SELECT i.idea_id, i.project_id, i.author_id, m.fname, m.lname, m.email, i.title, i.descr, i.illustration, i.ext_id, i.ext_link,
	i.Published AS published, i.Parent_ProjectId, i.Parent_IdeaId, i.MediaId AS mediaId, i.cdate, DATEDIFF(day, i.cdate, GETDATE()) AS creationage,
	i.mdate, i.highlighted_from, i.highlighted_to, i.status, i.highlighted, i.viewcount, i.favcount, i.vote, i.votecount, i.IsSessionLibre,
	i.code AS Code, (SELECT COUNT(*) FROM dbo.IdeaComment c WHERE c.idea_id = i.idea_id) AS commentcount
FROM dbo.Idea i
LEFT JOIN dbo.ProjectMember pm ON pm.pm_id = i.author_id
LEFT JOIN dbo.Member m ON m.member_id = pm.member_id
