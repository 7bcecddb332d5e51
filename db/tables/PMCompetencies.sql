-- The competencies of a project member, with the level reached (the legacy DalPMCompetencies).
CREATE TABLE dbo.PMCompetencies (
	PMCompetencies_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	pm_id int NOT NULL,
	Competencies_id int NOT NULL,
	assigner_id int NULL,
	level nvarchar(50) NULL,
	comment nvarchar(max) NULL,
	cdate datetime NOT NULL DEFAULT GETDATE(),
	mdate datetime NULL
)
