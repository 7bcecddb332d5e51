-- A badge's label and description in one language (badgeAddTranslation, badgeAddDescrTranslation).
CREATE TABLE dbo.BadgeTranslation (
	translation_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	badge_id int NOT NULL,
	lng varchar(10) NOT NULL,
	label nvarchar(255) NULL,
	descr nvarchar(max) NULL,
	UNIQUE (badge_id, lng)
)
