-- The registration of a project member to an event (a message), with its status ('ACCEPTED' ...) (EF's EventRegistration).
CREATE TABLE dbo.EventRegistration (
	registration_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	message_id int NOT NULL,
	pm_id int NOT NULL,
	cdate datetime NOT NULL DEFAULT GETDATE(),
	status_date datetime NULL,
	status nvarchar(10) NULL,
	Attendance int NULL
)
