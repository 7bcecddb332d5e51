-- The competencies an idea (resource) develops (the legacy DalIdeaCompetencies; the Dal's SQL text names it).
CREATE TABLE dbo.IdeaCompetencies (
	IdeaCompetencies_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	idea_id int NOT NULL,
	competencies_id int NOT NULL
)
