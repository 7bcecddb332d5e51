-- The documents linked to an idea (object type 'idea'); the first @RowCount, all for 0 (DalIdea.GetDocuments:
-- EntityIdea.Documents, api/idea/GetDocuments).
CREATE PROCEDURE dbo.ideaGetDocuments
	@IdeaId int,
	@RowCount int = 0
AS
BEGIN
	SET NOCOUNT ON
	SELECT TOP (CASE WHEN @RowCount > 0 THEN @RowCount ELSE 2147483647 END) *
	FROM dbo.GetLinkedDocuments('idea', @IdeaId)
	ORDER BY cdate DESC, document_id DESC
END
