-- Member auth keys: the key a consumer got for a project member (APIGetMemberAuthKey), the authKey of the Web API.
CREATE TABLE dbo.OAuth (
	authkey uniqueidentifier NOT NULL PRIMARY KEY,
	pm_id int NOT NULL,
	consumer_id int NOT NULL,
	cdate datetime NOT NULL DEFAULT GETDATE()
)
