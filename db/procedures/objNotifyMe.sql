-- Has the project member notified of the news of an object from now on ('i' an idea); returns 1 (DalIdea.Notify: the
-- author of a comment on an idea, api/pmember/AddComment).
CREATE PROCEDURE dbo.objNotifyMe
	@ObjType varchar(10),
	@ObjId int,
	@PmId int
AS
BEGIN
	SET NOCOUNT ON
	IF NOT EXISTS (SELECT 1 FROM dbo.ObjNotification WHERE pm_id = @PmId AND obj_type = @ObjType AND obj_id = @ObjId)
		INSERT INTO dbo.ObjNotification (pm_id, obj_type, obj_id) VALUES (@PmId, @ObjType, @ObjId)
	RETURN 1
END
