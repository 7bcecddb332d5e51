-- The ideas of a project that the project member has downloaded, the latest first, as ideaGetInfo gives one
-- (DalPMember.GetDownloadedIdeas: api/pmember/GetDownloadedIdeas).
CREATE PROCEDURE dbo.pmemberGetDownloadedIdeas
	@pmId int,
	@projectId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT i.*
	FROM dbo.IdeaDownload d
	INNER JOIN dbo.IdeaInfo i ON i.idea_id = d.idea_id
	WHERE d.pm_id = @pmId AND i.project_id = @projectId
	ORDER BY d.cdate DESC, d.download_id DESC
END
