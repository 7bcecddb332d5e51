-- The comments of a message that answer no other comment, with their authors, oldest first or, for @SortOrder 'DESC',
-- newest first; @RowCount 0 for all (DalMessage.GetParentComments: api/message/GetParentComments).
CREATE PROCEDURE dbo.messageGetParentComments
	@MessageId int,
	@SortOrder nvarchar(4) = 'ASC',
	@RowCount int = 0
AS
BEGIN
	SET NOCOUNT ON
	EXEC dbo.messageGetComments @MessageId = @MessageId, @SortOrder = @SortOrder, @RowCount = @RowCount, @ParentOnly = 1
END
