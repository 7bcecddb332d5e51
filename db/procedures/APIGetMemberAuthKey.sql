-- A new auth key for the member in the project, given to the consumer (api/authenticate/SSO); a project id of -1 takes
-- the member's first project. A member that is not in the project, or is disabled there, gets none: @AuthKey stays NULL.
CREATE PROCEDURE dbo.APIGetMemberAuthKey
	@MemberId int,
	@ProjectId int = -1,
	@ConsumerId int = 0,
	@AuthKey uniqueidentifier OUTPUT
AS
BEGIN
	DECLARE @PmId int
	SET @AuthKey = NULL
	SELECT TOP 1 @PmId = pm.pm_id FROM dbo.ProjectMember pm
	WHERE pm.member_id = @MemberId AND (pm.project_id = @ProjectId OR @ProjectId = -1) AND ISNULL(pm.disabled, 0) = 0
	ORDER BY pm.pm_id
	IF @PmId IS NOT NULL
	BEGIN
		SET @AuthKey = NEWID()
		INSERT INTO dbo.OAuth (authkey, pm_id, consumer_id) VALUES (@AuthKey, @PmId, @ConsumerId)
	END
END
