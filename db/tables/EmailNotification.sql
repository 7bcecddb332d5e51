-- E-mail notifications waiting for the bot: an event (NMES, NIDE, NCOM, MCOM...) on an object of a project
-- (projectEmailNotification; DalBot.DeleteEmailNotification by en_id once sent).
CREATE TABLE dbo.EmailNotification (
	en_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	project_id int NOT NULL,
	event char(4) NOT NULL,
	object_id int NOT NULL,
	cdate datetime NOT NULL DEFAULT GETDATE()
)
