-- A session of a SPOC (linked to it by IdeaEvent.session_id), with its lists of instructors and members (the legacy
-- EntitySpocSession, DalSpocSession).
CREATE TABLE dbo.SPOC_Session (
	session_id int NOT NULL PRIMARY KEY,
	instructorList_id int NULL,
	memberList_id int NULL,
	community_id int NULL,
	streamtheme_id int NULL
)
