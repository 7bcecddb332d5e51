-- API consumers: the applications that call the Web API, each with its key and secret (kernel APIAuth, Services.ServicesAPIAuth).
CREATE TABLE dbo.APIConsumer (
	consumer_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	consumerkey varchar(50) NOT NULL UNIQUE,
	consumersecret varchar(50) NOT NULL,
	appname nvarchar(100) NOT NULL,
	domainname nvarchar(255) NULL,
	member_id int NULL,
	maxtipicount int NOT NULL DEFAULT 0,
	cdate datetime NOT NULL DEFAULT GETDATE()
)
