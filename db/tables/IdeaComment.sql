-- Comments on an idea, answers under parentcom_id (0 for a first-level comment); author_id is a project member
-- (the legacy EntityComment, DalComment).
CREATE TABLE dbo.IdeaComment (
	comment_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	idea_id int NOT NULL,
	author_id int NOT NULL,
	parentcom_id int NOT NULL DEFAULT 0,
	descr nvarchar(max) NULL,
	cdate datetime NOT NULL DEFAULT GETDATE(),
	pinned bit NOT NULL DEFAULT 0
)
