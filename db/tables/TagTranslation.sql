-- A tag's label and description in one language.
CREATE TABLE dbo.TagTranslation (
	translation_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	tag_id int NOT NULL,
	lng varchar(10) NOT NULL,
	label nvarchar(255) NULL,
	descr nvarchar(max) NULL,
	UNIQUE (tag_id, lng)
)
