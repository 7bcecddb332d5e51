-- Organisations of a project, a tree (parent_org, root_org) (EF's Organisation; the legacy EntityOrganization).
CREATE TABLE dbo.Organisation (
	org_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	project_id int NOT NULL,
	label nvarchar(200) NOT NULL,
	cdate datetime NOT NULL DEFAULT GETDATE(),
	parent_org int NULL,
	sortorg int NULL,
	root_org int NULL,
	ext_id nvarchar(200) NULL,
	illustration nvarchar(255) NULL,
	descr nvarchar(max) NULL,
	disabled bit NULL DEFAULT 0,
	ddate datetime NULL,
	Address nvarchar(max) NULL,
	ListId int NULL
)
