-- A SPOC with its idea's columns; none when the idea is no SPOC (DalSpoc.Load: ServicesSpoc.Get, which an idea's
-- illustration and progression ask).
CREATE PROCEDURE dbo.spocGetInfo
	@SpocId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT s.spoc_id, i.project_id, i.author_id, i.title, i.descr, i.illustration, i.ext_id, i.ext_link, i.Published AS published,
		i.Parent_ProjectId, i.Parent_IdeaId, i.MediaId AS mediaId, i.cdate, i.mdate, i.status, i.highlighted, i.viewcount, i.favcount,
		i.vote, i.votecount, i.IsSessionLibre, i.code AS Code, s.infoGoal, s.infoStudent, s.streamtheme_id, s.designerList_id
	FROM dbo.SPOC s
	INNER JOIN dbo.Idea i ON i.idea_id = s.spoc_id
	WHERE s.spoc_id = @SpocId
END
