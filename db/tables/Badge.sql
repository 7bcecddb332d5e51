-- Badges (EntityBadge): an xAPI verb and object type that earn it, its label and description.
CREATE TABLE dbo.Badge (
	badge_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	label nvarchar(50) NULL,
	imagesrc nvarchar(255) NULL,
	verb nvarchar(50) NULL,
	object_type nvarchar(50) NULL,
	tag_id int NULL,
	consumer_id int NULL,
	descr nvarchar(max) NULL,
	is_external bit NOT NULL DEFAULT 0,
	ext_id varchar(50) NULL,
	cdate datetime NOT NULL DEFAULT GETDATE()
)
