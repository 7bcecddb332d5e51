-- The vote of a project member on an idea; Idea.vote and Idea.votecount sum them up (the legacy DalIdea votes).
CREATE TABLE dbo.IdeaVote (
	vote_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	idea_id int NOT NULL,
	pm_id int NOT NULL,
	vote smallint NOT NULL,
	cdate datetime NOT NULL DEFAULT GETDATE(),
	UNIQUE (idea_id, pm_id)
)
