-- Queues a tweet of an event on an object of a project, for the bot to send (DalProject.TwitterNotification, when the
-- project has its Twitter OAuth token and verifier; ProjectRepository.TwitterNotification for ArticleService.Notify).
CREATE PROCEDURE dbo.projectTwitterNotification
	@ProjectId int,
	@Event char(4),
	@ObjectId int
AS
BEGIN
	INSERT INTO dbo.TwitterNotification (project_id, event, object_id) VALUES (@ProjectId, @Event, @ObjectId)
END
