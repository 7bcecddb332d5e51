-- The versions of an idea's studio content, each made from a modality (TemplateId) (the legacy EntityIdeaModality,
-- DalModality).
CREATE TABLE dbo.IdeaModality (
	Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	IdeaId int NOT NULL,
	RawData nvarchar(max) NULL,
	GeneratedHtml nvarchar(max) NULL,
	TemplateId int NOT NULL,
	AuthorId int NOT NULL,
	CreationDate datetime NOT NULL DEFAULT GETDATE()
)
