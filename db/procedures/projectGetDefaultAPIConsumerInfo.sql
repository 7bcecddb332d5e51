-- The API consumer of a project: the first that knows one of its members, else the installation's first (its domain
-- name goes in the links of notices) (DalProject.GetDefaultAPIConsumerInfo: ServicesMComment.Notify, a comment on an
-- article sent to a member or a list, api/pmember/AddComment).
CREATE PROCEDURE dbo.projectGetDefaultAPIConsumerInfo
	@ProjectId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP 1 c.consumer_id, c.consumerkey, c.consumersecret, c.appname, c.domainname, c.member_id, c.maxtipicount, c.cdate
	FROM dbo.APIConsumer c
	ORDER BY CASE WHEN EXISTS (SELECT 1 FROM dbo.APIConsumerMember cm INNER JOIN dbo.ProjectMember pm ON pm.member_id = cm.member_id
		WHERE cm.consumer_id = c.consumer_id AND pm.project_id = @ProjectId) THEN 0 ELSE 1 END, c.consumer_id
END
