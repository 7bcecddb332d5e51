-- The documents attached to a message (object type 'message'); @RowCount 0 for all (DalMessage.GetDocuments:
-- api/message/GetDocuments, EntityMessage.Documents).
CREATE PROCEDURE dbo.messageGetDocuments
	@MessageId int,
	@RowCount int = 0
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP (CASE WHEN @RowCount > 0 THEN @RowCount ELSE 2147483647 END) *
	FROM dbo.GetLinkedDocuments('message', @MessageId)
	ORDER BY cdate, document_id
END
