-- Queues an e-mail notification of an event on an object of a project, for the bot to send (DalProject.EmailNotification,
-- when the project notifies by e-mail; ProjectRepository.EmailNotification for ArticleService.Notify).
CREATE PROCEDURE dbo.projectEmailNotification
	@ProjectId int,
	@Event char(4),
	@ObjectId int
AS
BEGIN
	INSERT INTO dbo.EmailNotification (project_id, event, object_id) VALUES (@ProjectId, @Event, @ObjectId)
END
