-- A project's mail templates, each known by its ext_id (EmailGetByExtId: ServicesEmail.Get(projectId, extId, culture);
-- the columns of DalEmail.Update's text and of EntityEmail). The subject and content hold %1, %2... for the parameters
-- that the sender fills in (ServicesEmail.ReplaceParam).
CREATE TABLE dbo.Email (
	email_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	project_id int NOT NULL,
	title nvarchar(255) NULL,
	subject nvarchar(255) NULL,
	content nvarchar(max) NULL,
	ext_id varchar(50) NULL,
	informations nvarchar(max) NULL,
	context nvarchar(50) NULL,
	visible bit NOT NULL DEFAULT 1,
	cdate datetime NOT NULL DEFAULT GETDATE()
)
