-- The ids of the messages of a type in a SPOC session section of a project (DalEvent.GetMessagesBySpocSessionSectionId:
-- api/message/GetMessagesBySpocSessionSectionId).
CREATE PROCEDURE dbo.GetMessageBySpocSessionSectionId
	@ProjectId int,
	@SpocSessionSectionId int,
	@Type int
AS
BEGIN
	SET NOCOUNT ON
	SELECT message_id
	FROM dbo.Message
	WHERE project_id = @ProjectId AND SpocSessionSectionId = @SpocSessionSectionId AND type = @Type
	ORDER BY message_id
END
