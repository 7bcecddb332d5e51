-- A project's competencies (EF's Competency; the legacy EntityCompetency).
CREATE TABLE dbo.Competencies (
	Competencies_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	project_id int NULL,
	label nvarchar(max) NULL,
	descr nvarchar(max) NULL,
	cdate datetime NULL DEFAULT GETDATE(),
	ext_id varchar(50) NULL,
	type int NULL,
	disabled bit NULL DEFAULT 0
)
