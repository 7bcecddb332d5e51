-- The places of a message (PlaceMessageSave, messageGetPlaces).
CREATE TABLE dbo.PlaceMessage (
	MessageId int NOT NULL,
	PlaceId int NOT NULL,
	PRIMARY KEY (MessageId, PlaceId)
)
