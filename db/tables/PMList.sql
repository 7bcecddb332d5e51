-- The project members of a list (EF's DestinationProjectMember).
CREATE TABLE dbo.PMList (
	pml_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	pm_id int NOT NULL,
	list_id int NOT NULL,
	cdate datetime NOT NULL DEFAULT GETDATE()
)
