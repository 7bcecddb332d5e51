-- 1 where the project member may do the action to the object, else 0: the member's own permission, else the project's
-- default, else none (DalPMember.GetPermission: api/idea/Vote asks for 'IDE', 'VOT').
CREATE PROCEDURE dbo.pmemberGetPermission
	@ProjectId int,
	@PMemberId int,
	@Obj char(3),
	@Action char(3),
	@Permission int OUTPUT
AS
BEGIN
	SET NOCOUNT ON
	SET @Permission = NULL
	SELECT @Permission = CAST(p.permission AS int) FROM dbo.PMPermission p
	WHERE p.pm_id = @PMemberId AND p.obj = @Obj AND p.action = @Action
	IF @Permission IS NULL
		SELECT @Permission = CAST(d.permission AS int) FROM dbo.ProjectDefaultPermission d
		WHERE d.project_id = @ProjectId AND d.obj = @Obj AND d.action = @Action
	SET @Permission = ISNULL(@Permission, 0)
END
