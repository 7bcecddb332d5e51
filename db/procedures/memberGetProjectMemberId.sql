-- The project member id of a member in a project in @ProjectMemberId, -1 where the member is not in it or is disabled
-- there (unless @IncludeDisabled) (DalMember.GetProjectMemberId: Common.CurrentPMember for a signed-in member).
CREATE PROCEDURE dbo.memberGetProjectMemberId
	@MemberId int,
	@ProjectId int,
	@IncludeDisabled bit = 0,
	@ProjectMemberId int OUTPUT
AS
BEGIN
	SET NOCOUNT ON
	SET @ProjectMemberId = -1
	SELECT TOP 1 @ProjectMemberId = pm.pm_id FROM dbo.ProjectMember pm
	WHERE pm.member_id = @MemberId AND pm.project_id = @ProjectId AND (@IncludeDisabled = 1 OR ISNULL(pm.disabled, 0) = 0)
	ORDER BY pm.pm_id
END
