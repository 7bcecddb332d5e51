-- The lists of project members an idea is sent to (the legacy DalIdea destinations; the Dal's SQL text names it).
CREATE TABLE dbo.IdeaDestination (
	id_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	idea_id int NOT NULL,
	list_id int NOT NULL
)
