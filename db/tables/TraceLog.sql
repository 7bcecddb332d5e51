-- What members did, as the Web API and the sites log it (APISendLog; the legacy EntityTraceLog).
CREATE TABLE dbo.TraceLog (
	log_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	consumer_id int NULL,
	member_id int NULL,
	project_id int NULL,
	verb varchar(120) NULL,
	object_type varchar(50) NULL,
	object_id int NULL,
	additionalinfo nvarchar(255) NULL,
	xapistatementguid varchar(255) NULL,
	cdate datetime NOT NULL DEFAULT GETDATE()
)
