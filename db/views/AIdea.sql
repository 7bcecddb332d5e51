-- The ideas as the Dal's SQL text reads them (DalIdea.GetIdeaIdFromAIdea: ServicesLuceneIndexer.IndexProject, the
-- project's search index; DalIdea.LoadByExtId and LoadByExtProps); every idea: no code reading it tells of a filter, and
-- the ideas that ServicesIdea.UpdateLucene indexes one by one are not filtered either.
CREATE VIEW dbo.AIdea
AS
SELECT i.idea_id, i.project_id, i.author_id, i.cdate, i.mdate, i.title, i.descr, i.viewcount, i.favcount, i.vote, i.votecount,
	i.status, i.highlighted, i.highlighted_from, i.highlighted_to, i.Published, i.illustration, i.ext_id, i.ext_link, i.code,
	i.MediaId, i.Parent_IdeaId, i.Parent_ProjectId, i.IsSessionLibre
FROM dbo.Idea i
