-- Returns 1 when the project member may see the message (dbo.GetMessageForPMember), an event for @ObjectType 'E', an
-- article for 'A', else 0 (DalPMember.HasMessageAccess: ServicesPMember.HasEventAccess, api/pmember/GetEvent,
-- GetIdeaEvent, RegisterEvent, UnregisterEvent).
CREATE PROCEDURE dbo.pmemberHasMessageAccess
	@PMId int,
	@MessageId int,
	@ObjectType varchar(10)
AS
BEGIN
	SET NOCOUNT ON
	IF EXISTS (SELECT 1 FROM dbo.GetMessageForPMember(@PMId) v
		INNER JOIN dbo.Message msg ON msg.message_id = v.message_id
		WHERE msg.message_id = @MessageId
			AND (@ObjectType NOT IN ('E', 'A') OR (@ObjectType = 'E' AND msg.isEvent = 1) OR (@ObjectType = 'A' AND msg.isArticle = 1)))
		RETURN 1
	RETURN 0
END
