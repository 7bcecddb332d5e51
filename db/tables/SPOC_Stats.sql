-- A project member's progress on a SPOC step (bean) in a session: its status ('completed' ...) and time spent (the
-- legacy DalSpoc; the Dal's SQL text names it).
CREATE TABLE dbo.SPOC_Stats (
	stat_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	pm_id int NOT NULL,
	session_id int NULL,
	bean_id int NOT NULL,
	status varchar(20) NULL,
	elapsedTime int NULL
)
