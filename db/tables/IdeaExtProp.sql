-- Extended properties of an idea (EF's ResourceExtProp).
CREATE TABLE dbo.IdeaExtProp (
	ep_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	idea_id int NULL,
	ep_key varchar(20) NOT NULL,
	ep_value nvarchar(255) NULL,
	ep_longvalue nvarchar(max) NULL
)
