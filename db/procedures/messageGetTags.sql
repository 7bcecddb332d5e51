-- The keywords of a message (neither categories nor system tags), with their label in @lng; @RowCount 0 for all
-- (DalMessage.GetTags: api/message/GetTags, EntityMessage.Keywords).
CREATE PROCEDURE dbo.messageGetTags
	@MessageId int,
	@RowCount int = 0,
	@lng varchar(10) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP (CASE WHEN @RowCount > 0 THEN @RowCount ELSE 2147483647 END)
		t.tag_id, t.project_id, t.weight, t.label, ISNULL(dbo.TagGetTranslation(t.tag_id, @lng), t.label) AS translatedlabel,
		t.descr, ISNULL(dbo.TagGetDescrTranslation(t.tag_id, @lng), t.descr) AS translatedDescr, t.cdate, t.sortcat, t.ext_id,
		t.illustration, t.is_category, t.is_system, t.parent_category, t.Type, t.Color, t.Undeletable
	FROM dbo.MessageTag mt
	INNER JOIN dbo.Tag t ON t.tag_id = mt.tag_id
	WHERE mt.message_id = @MessageId AND t.is_category = 0 AND t.is_system = 0
	ORDER BY t.label
END
