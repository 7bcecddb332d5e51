-- An object (an idea: object type 'idea') that a project member recommends to another, with a message (the legacy
-- EntityRecommendation, DalRecommandation).
CREATE TABLE dbo.Recommendation (
	Recommendation_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	PMemberIdFrom int NOT NULL,
	PMemberIdTo int NOT NULL,
	object_type varchar(255) NOT NULL,
	object_id int NOT NULL,
	Message varchar(max) NULL,
	[Read] bit NOT NULL DEFAULT 0,
	Cdate datetime NOT NULL DEFAULT GETDATE()
)
