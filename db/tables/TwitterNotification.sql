-- Tweets waiting for the bot: an event (NMES, NIDE, NCOM, MCOM...) on an object of a project
-- (projectTwitterNotification; DalBot.DeleteTwitterNotification by tw_id once sent).
CREATE TABLE dbo.TwitterNotification (
	tw_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	project_id int NOT NULL,
	event char(4) NOT NULL,
	object_id int NOT NULL,
	cdate datetime NOT NULL DEFAULT GETDATE()
)
