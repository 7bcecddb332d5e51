-- Lists of project members: the destinations of messages and resources (is_system for the lists the platform keeps)
-- (EF's AudDestination and SysDestination; the legacy EntityList).
CREATE TABLE dbo.List (
	list_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	project_id int NOT NULL,
	author_id int NULL,
	title nvarchar(50) NOT NULL,
	descr nvarchar(255) NULL,
	ext_id varchar(50) NULL,
	cdate datetime NOT NULL DEFAULT GETDATE(),
	is_system bit NOT NULL DEFAULT 0
)
