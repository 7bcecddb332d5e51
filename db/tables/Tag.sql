-- Tags of a project: keywords, categories (is_category, under parent_category) and system tags (is_system, of a Type)
-- (EF's KeywordTag, CtgTag and SysTag; the legacy EntityTag and EntitySysTag).
CREATE TABLE dbo.Tag (
	tag_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	project_id int NOT NULL,
	weight int NULL DEFAULT 0,
	label nvarchar(120) NOT NULL,
	descr nvarchar(max) NULL,
	cdate datetime NOT NULL DEFAULT GETDATE(),
	sortcat int NULL,
	ext_id varchar(50) NULL,
	illustration nvarchar(255) NULL,
	is_category bit NOT NULL DEFAULT 0,
	is_system bit NOT NULL DEFAULT 0,
	parent_category int NULL,
	Type int NULL,
	Color varchar(20) NULL,
	Undeletable bit NOT NULL DEFAULT 0
)
