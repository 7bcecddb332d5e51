-- The steps (beans) of a SPOC section, each an idea, a quiz or a text (the legacy EntitySpocBean, DalSpocBean; the Dal's
-- SQL text names it SPOC_bean).
CREATE TABLE dbo.SPOC_Bean (
	bean_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	section_id int NOT NULL,
	title nvarchar(255) NULL,
	illustration nvarchar(255) NULL,
	cdate datetime NOT NULL DEFAULT GETDATE(),
	author_id int NULL,
	position int NOT NULL DEFAULT 0,
	idea_id int NULL,
	duration int NULL,
	quiz_id int NULL,
	custom_parameter bit NOT NULL DEFAULT 0,
	created_from_idea bit NOT NULL DEFAULT 0,
	is_synchronous bit NOT NULL DEFAULT 0,
	is_mission bit NOT NULL DEFAULT 0,
	display_community_link bit NOT NULL DEFAULT 0
)
