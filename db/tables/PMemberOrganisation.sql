-- The organisations of a project member, with the member's role there (EF's OrganisationProjectMember).
CREATE TABLE dbo.PMemberOrganisation (
	pmorg_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	pm_id int NOT NULL,
	org_id int NOT NULL,
	Role int NULL,
	Cdate datetime NULL DEFAULT GETDATE(),
	UNIQUE (pm_id, org_id)
)
