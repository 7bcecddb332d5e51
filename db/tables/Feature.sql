-- The features a project has switched on or off (EF's Feature: Project.Features, FeatureRepository's raw SELECT).
CREATE TABLE dbo.Feature (
	Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	Code nvarchar(64) NOT NULL UNIQUE,
	Label nvarchar(128) NOT NULL,
	Description nvarchar(512) NULL,
	Enabled bit NOT NULL,
	ProjectId int NOT NULL
)
