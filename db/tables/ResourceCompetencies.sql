-- The competencies a resource trains for (EF's ResourceCompetency, Resource.Competencies; ResourceService.AddCompetency).
CREATE TABLE dbo.ResourceCompetencies (
	Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	ResourceId int NULL,
	CompetencyId int NULL,
	CreationDate datetime NULL
)
