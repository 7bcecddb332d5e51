-- What a project member may do to an object (obj, action: 'IDE', 'VOT' ...), where it is set for the member; else the
-- project's default holds (pmemberGetPermission, pmemberSetPermission).
CREATE TABLE dbo.PMPermission (
	pm_id int NOT NULL,
	obj char(3) NOT NULL,
	action char(3) NOT NULL,
	permission bit NOT NULL,
	PRIMARY KEY (pm_id, obj, action)
)
