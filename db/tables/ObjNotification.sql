-- The objects whose news a project member is notified of: an object type as the callers pass it ('i' for an idea) and
-- its id (objNotifyMe, when the member comments an idea).
CREATE TABLE dbo.ObjNotification (
	notification_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	pm_id int NOT NULL,
	obj_type varchar(10) NOT NULL,
	obj_id int NOT NULL,
	cdate datetime NOT NULL DEFAULT GETDATE(),
	UNIQUE (pm_id, obj_type, obj_id)
)
