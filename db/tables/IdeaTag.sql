-- The tags of an idea: keywords, categories and system tags (EF's ResourceTag).
CREATE TABLE dbo.IdeaTag (
	it_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	idea_id int NULL,
	tag_id int NOT NULL
)
