-- The resources linked into a main idea (a learning path), by section and position (the legacy EntityLinkedIdea,
-- DalILinkedIdea).
CREATE TABLE dbo.LinkedIdea (
	Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	MainIdeaId int NOT NULL,
	LinkedIdeaId int NOT NULL,
	Position int NOT NULL DEFAULT 0,
	ProjectId int NOT NULL,
	SectionIdeaId int NULL,
	SectionPosition int NULL
)
