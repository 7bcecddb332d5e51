-- Adds the member to the project, its project member id in @PMid (the one it has there already, if any); the
-- installation's API consumers then know the member (APIConsumerMember, no external id yet), which api/Efficy links to
-- the CRM's key with ServicesConsumer.UpdateApiConsumerMemberExternalId's UPDATE (DalProject.ProjectAddMember:
-- Business.BusinessProjectMember.Save).
CREATE PROCEDURE dbo.projectAddMember
	@ProjectId int,
	@MemberId int,
	@PMid int OUTPUT
AS
BEGIN
	SET @PMid = (SELECT TOP 1 pm_id FROM dbo.ProjectMember WHERE project_id = @ProjectId AND member_id = @MemberId ORDER BY pm_id)
	IF @PMid IS NULL
	BEGIN
		INSERT INTO dbo.ProjectMember (project_id, member_id) VALUES (@ProjectId, @MemberId)
		SET @PMid = SCOPE_IDENTITY()
	END
	INSERT INTO dbo.APIConsumerMember (consumer_id, member_id)
	SELECT c.consumer_id, @MemberId FROM dbo.APIConsumer c
	WHERE NOT EXISTS (SELECT 1 FROM dbo.APIConsumerMember cm WHERE cm.consumer_id = c.consumer_id AND cm.member_id = @MemberId)
END
