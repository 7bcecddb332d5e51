-- The number of documents attached to a message (DalMessage.GetDocumentCount: api/message/GetDocumentCount).
CREATE PROCEDURE dbo.messageGetDocumentCount
	@MessageId int,
	@DocCount int OUTPUT
AS
BEGIN
	SET NOCOUNT ON
	SET @DocCount = (SELECT COUNT(*) FROM dbo.DocumentLink WHERE object_type = 'message' AND object_id = @MessageId)
END
