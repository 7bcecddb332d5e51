-- One extended property of an idea in @EPValue, NULL where it has none (DalIdea.GetExtProp).
CREATE PROCEDURE dbo.ideaGetExtProp
	@IdeaId int,
	@EPKey varchar(50),
	@EPValue nvarchar(max) OUTPUT
AS
BEGIN
	SET NOCOUNT ON
	SET @EPValue = NULL
	SELECT TOP 1 @EPValue = ISNULL(ep.ep_value, ep.ep_longvalue) FROM dbo.IdeaExtProp ep
	WHERE ep.idea_id = @IdeaId AND ep.ep_key = @EPKey
	ORDER BY ep.ep_id
END
