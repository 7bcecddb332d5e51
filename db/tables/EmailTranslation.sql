-- A mail template's subject and content in one language, the culture that EmailGetByExtId is asked for (e.g. en-US).
CREATE TABLE dbo.EmailTranslation (
	translation_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	email_id int NOT NULL,
	lng varchar(10) NOT NULL,
	subject nvarchar(255) NULL,
	content nvarchar(max) NULL,
	UNIQUE (email_id, lng)
)
