-- The ideas a project member has downloaded (pmemberSetDownloadedIdea, pmemberGetDownloadedIdeas).
CREATE TABLE dbo.IdeaDownload (
	download_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	idea_id int NOT NULL,
	pm_id int NOT NULL,
	cdate datetime NOT NULL DEFAULT GETDATE(),
	UNIQUE (idea_id, pm_id)
)
