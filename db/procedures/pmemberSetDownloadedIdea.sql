-- Adds the idea to those the project member has downloaded, once (DalPMember.SetDownloadedIdea:
-- api/pmember/SetDownloadedIdea).
CREATE PROCEDURE dbo.pmemberSetDownloadedIdea
	@pmId int,
	@ideaId int
AS
BEGIN
	IF NOT EXISTS (SELECT 1 FROM dbo.IdeaDownload WHERE idea_id = @ideaId AND pm_id = @pmId)
		INSERT INTO dbo.IdeaDownload (idea_id, pm_id) VALUES (@ideaId, @pmId)
END
