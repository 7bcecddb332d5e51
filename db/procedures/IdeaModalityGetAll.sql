-- The versions of an idea's studio content, the latest first; only the latest for @HigherVersion (DalModality.
-- IdeaModalityGetAll: ServicesIdea.IsResourceFromStudio, EntityIdea.IsFromStudio).
CREATE PROCEDURE dbo.IdeaModalityGetAll
	@IdeaId int,
	@HigherVersion bit = 0
AS
BEGIN
	SET NOCOUNT ON
	SELECT im.Id, im.IdeaId, im.RawData, im.GeneratedHtml, im.TemplateId, im.AuthorId, im.CreationDate
	FROM dbo.IdeaModality im
	WHERE im.IdeaId = @IdeaId
		AND (@HigherVersion = 0 OR im.Id = (SELECT MAX(v.Id) FROM dbo.IdeaModality v WHERE v.IdeaId = @IdeaId))
	ORDER BY im.Id DESC
END
