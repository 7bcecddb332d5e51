-- An idea with its author's names, a project member (DalIdea.Load: ServicesIdea.Get outside the project-wide set).
CREATE PROCEDURE dbo.ideaGetInfo
	@IdeaId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT i.*
	FROM dbo.IdeaInfo i
	WHERE i.idea_id = @IdeaId
END
