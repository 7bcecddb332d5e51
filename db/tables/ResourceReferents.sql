-- The project members who are referents of an idea (resource) (the legacy EntityResourceReferents, DalResourceReferents).
CREATE TABLE dbo.ResourceReferents (
	ResourceReferents_Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	Resource_Id int NOT NULL,
	ProjectMember_Id int NOT NULL
)
