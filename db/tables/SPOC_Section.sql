-- The sections of a SPOC, in position order (the legacy EntitySpocSection, DalSpocSection; the Dal's SQL text names it).
CREATE TABLE dbo.SPOC_Section (
	section_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	spoc_id int NOT NULL,
	title nvarchar(255) NULL,
	descr nvarchar(max) NULL,
	illustration nvarchar(255) NULL,
	cdate datetime NOT NULL DEFAULT GETDATE(),
	author_id int NULL,
	position int NOT NULL DEFAULT 0,
	Code varchar(50) NULL,
	Program nvarchar(max) NULL
)
