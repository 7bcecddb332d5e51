-- The organisations an idea (resource) is opened to, with its dates there (EF's OrganisationResource, key OrganisationId
-- and IdeaId).
CREATE TABLE dbo.OrganisationIdea (
	OrganisationId int NOT NULL,
	IdeaId int NOT NULL,
	CreationDate datetime NOT NULL DEFAULT GETDATE(),
	ClosingDate datetime NULL,
	OpeningDate datetime NULL,
	DesiredEndDate datetime NOT NULL,
	Sort int NULL,
	AssignerId int NULL,
	PRIMARY KEY (OrganisationId, IdeaId)
)
