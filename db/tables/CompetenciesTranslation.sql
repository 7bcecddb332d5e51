-- A competency's label and description in one language (EF's CompetencyTranslation; CompetenciesGetTranslation).
CREATE TABLE dbo.CompetenciesTranslation (
	translation_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	competencies_id int NOT NULL,
	lng varchar(10) NOT NULL,
	label nvarchar(max) NULL,
	descr nvarchar(max) NULL
)
