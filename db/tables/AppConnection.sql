-- Mobile application connections: an email and the identifier the application was given (appAddConnection, appCheckConnection).
CREATE TABLE dbo.AppConnection (
	connection_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	email varchar(120) NOT NULL,
	connection_guid uniqueidentifier NOT NULL,
	cdate datetime NOT NULL DEFAULT GETDATE()
)
