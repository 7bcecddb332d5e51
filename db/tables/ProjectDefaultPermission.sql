-- What the members of a project may do to an object (obj, action) where nothing is set for the member: the project's
-- defaults (DalProject.GetDefaultPermission, SetDefaultPermission), which pmemberGetPermission falls back on.
CREATE TABLE dbo.ProjectDefaultPermission (
	project_id int NOT NULL,
	obj char(3) NOT NULL,
	action char(3) NOT NULL,
	permission bit NOT NULL,
	PRIMARY KEY (project_id, obj, action)
)
