-- The system tags of a message, with their label in @Lng; @RowCount 0 for all (DalMessage.GetSystemTags:
-- api/message/GetSystemTags, EntityMessage.SystemTags).
CREATE PROCEDURE dbo.messageGetSystemTags
	@MessageId int,
	@RowCount int = 0,
	@Lng varchar(10) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP (CASE WHEN @RowCount > 0 THEN @RowCount ELSE 2147483647 END)
		t.tag_id, t.project_id, t.weight, t.label, ISNULL(dbo.TagGetTranslation(t.tag_id, @Lng), t.label) AS translatedlabel,
		t.descr, ISNULL(dbo.TagGetDescrTranslation(t.tag_id, @Lng), t.descr) AS translatedDescr, t.cdate, t.sortcat, t.ext_id,
		t.illustration, t.is_category, t.is_system, t.parent_category, t.Type, t.Color, t.Undeletable
	FROM dbo.MessageTag mt
	INNER JOIN dbo.Tag t ON t.tag_id = mt.tag_id
	WHERE mt.message_id = @MessageId AND t.is_system = 1
	ORDER BY t.label
END
