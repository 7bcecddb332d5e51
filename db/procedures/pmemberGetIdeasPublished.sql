-- The published ideas of a project that a project member wrote, the latest first, with the member's names
-- (DalPMember.GetIdeasByAuthor: api/pmember/GetIdeasByAuthor).
CREATE PROCEDURE dbo.pmemberGetIdeasPublished
	@pmId int,
	@projectId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT i.*
	FROM dbo.IdeaInfo i
	WHERE i.author_id = @pmId AND i.project_id = @projectId AND i.Published = 1
	ORDER BY i.cdate DESC, i.idea_id DESC
END
