-- The categories of a message (DalMessage.GetCategories: EntityMessage.Themes, which reads each through tagGetInfo).
CREATE PROCEDURE dbo.messageGetCategories
	@MessageId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT t.tag_id, t.project_id, t.weight, t.label, t.descr, t.cdate, t.sortcat, t.ext_id, t.illustration, t.is_category,
		t.is_system, t.parent_category, t.Type, t.Color, t.Undeletable
	FROM dbo.MessageTag mt
	INNER JOIN dbo.Tag t ON t.tag_id = mt.tag_id
	WHERE mt.message_id = @MessageId AND t.is_category = 1
	ORDER BY t.sortcat, t.label
END
