-- An organisation's label and description in one language (OrgGetTranslation, OrgGetDescrTranslation).
CREATE TABLE dbo.OrganisationTranslation (
	translation_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	org_id int NOT NULL,
	lng varchar(10) NOT NULL,
	label nvarchar(200) NULL,
	descr nvarchar(max) NULL,
	UNIQUE (org_id, lng)
)
