-- The course columns of an idea that is a SPOC (learning path); spoc_id is the idea's id (the legacy EntitySpoc, DalSpoc).
CREATE TABLE dbo.SPOC (
	spoc_id int NOT NULL PRIMARY KEY,
	infoGoal nvarchar(max) NULL,
	infoStudent nvarchar(max) NULL,
	streamtheme_id int NULL,
	designerList_id int NULL
)
