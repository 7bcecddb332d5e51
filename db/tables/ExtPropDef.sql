-- The extended properties a project defines for its ideas, articles, events and members (the legacy EntityExtPropDef,
-- DalProject.GetExtPropDef, DalExtPropDef).
CREATE TABLE dbo.ExtPropDef (
	epd_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	project_id int NOT NULL,
	epd_key varchar(50) NOT NULL,
	epd_type varchar(11) NULL,
	epd_label nvarchar(255) NULL,
	cdate datetime NOT NULL DEFAULT GETDATE(),
	isIdeaPublic bit NOT NULL DEFAULT 0,
	isArticlePublic bit NOT NULL DEFAULT 0,
	isEventPublic bit NOT NULL DEFAULT 0,
	isPMPublic bit NOT NULL DEFAULT 0,
	Mandatory bit NOT NULL DEFAULT 0,
	ForcedInLearn bit NOT NULL DEFAULT 0,
	IsSearchFilter bit NOT NULL DEFAULT 0,
	IsSearchFilterGuest bit NOT NULL DEFAULT 0,
	Editable bit NOT NULL DEFAULT 1,
	DisplayInReport bit NOT NULL DEFAULT 0,
	Kind int NOT NULL DEFAULT 0,
	SortOrder int NULL,
	ext_id varchar(50) NULL,
	family_id int NULL
)
