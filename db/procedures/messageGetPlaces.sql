-- The places of a message (DalMessage.GetPlaces: EntityMessage.Address through ServicesEvent.GetAddress).
CREATE PROCEDURE dbo.messageGetPlaces
	@MessageId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT p.Id, p.Name, p.Address, p.Capacity, p.Code, p.Type, p.weight, p.ext_id, p.ProjectId
	FROM dbo.PlaceMessage pmsg
	INNER JOIN dbo.Place p ON p.Id = pmsg.PlaceId
	WHERE pmsg.MessageId = @MessageId
	ORDER BY p.weight, p.Name
END
