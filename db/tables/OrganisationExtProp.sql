-- Extended properties of an organisation (organisationGetAllExtProp).
CREATE TABLE dbo.OrganisationExtProp (
	ep_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	org_id int NOT NULL,
	ep_key varchar(50) NOT NULL,
	ep_value nvarchar(255) NULL,
	ep_longvalue nvarchar(max) NULL
)
