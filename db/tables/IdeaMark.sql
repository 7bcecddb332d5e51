-- The ideas a project member has bookmarked (the legacy DalIdea marks; the Dal's SQL text names it).
CREATE TABLE dbo.IdeaMark (
	mark_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	idea_id int NOT NULL,
	pm_id int NOT NULL,
	cdate datetime NOT NULL DEFAULT GETDATE(),
	UNIQUE (idea_id, pm_id)
)
