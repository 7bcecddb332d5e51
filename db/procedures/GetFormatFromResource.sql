-- The formats of an idea: the names of the modalities its studio content is made from (DalIdea.GetFormatFromResource:
-- EntityIdea.Format).
CREATE PROCEDURE dbo.GetFormatFromResource
	@IdeaId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT DISTINCT m.Name AS format
	FROM dbo.IdeaModality im
	INNER JOIN dbo.Modality m ON m.Id = im.TemplateId
	WHERE im.IdeaId = @IdeaId
END
