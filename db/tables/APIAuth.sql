-- Session keys handed to API consumers by APICreateAuthKey (the token of api/authenticate/GetToken).
CREATE TABLE dbo.APIAuth (
	authkey uniqueidentifier NOT NULL PRIMARY KEY,
	consumer_id int NOT NULL REFERENCES dbo.APIConsumer (consumer_id),
	cdate datetime NOT NULL DEFAULT GETDATE()
)
