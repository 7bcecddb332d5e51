-- The studio's media templates (modalities) that an idea's studio content is made from (the legacy EntityModality,
-- DalModality; the Dal's SQL text names it).
CREATE TABLE dbo.Modality (
	Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	Name nvarchar(255) NULL,
	Kind int NOT NULL DEFAULT 0,
	[View] nvarchar(max) NULL,
	Url nvarchar(2083) NULL,
	Position int NOT NULL DEFAULT 0,
	Enabled bit NOT NULL DEFAULT 1,
	DisplayAsMedia bit NOT NULL DEFAULT 0,
	Thumbnail nvarchar(255) NULL,
	ext_id varchar(50) NULL
)
