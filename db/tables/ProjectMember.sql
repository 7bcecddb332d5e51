-- A member in a project (EF's ProjectMember; the legacy EntityPMember, which adds the member's columns).
CREATE TABLE dbo.ProjectMember (
	pm_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	project_id int NULL,
	member_id int NOT NULL,
	cdate datetime NULL DEFAULT GETDATE(),
	ddate datetime NULL,
	disabled bit NULL DEFAULT 0,
	notification bit NULL,
	sorder int NULL,
	isHidden bit NULL DEFAULT 0
)
