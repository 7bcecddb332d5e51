-- Grants or refuses the project member an action on an object, in place of the project's default
-- (DalPMember.SetPermission).
CREATE PROCEDURE dbo.pmemberSetPermission
	@ProjectId int,
	@PMemberId int,
	@Obj char(3),
	@Action char(3),
	@Permission bit
AS
BEGIN
	UPDATE dbo.PMPermission SET permission = @Permission WHERE pm_id = @PMemberId AND obj = @Obj AND action = @Action
	IF @@ROWCOUNT = 0
		INSERT INTO dbo.PMPermission (pm_id, obj, action, permission) VALUES (@PMemberId, @Obj, @Action, @Permission)
END
