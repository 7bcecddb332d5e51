-- The members who like an idea (the legacy DalIdea likes, which PMemberGetIdeaLike reads by member id).
CREATE TABLE dbo.IdeaLike (
	like_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	idea_id int NOT NULL,
	member_id int NOT NULL,
	cdate datetime NOT NULL DEFAULT GETDATE(),
	UNIQUE (idea_id, member_id)
)
