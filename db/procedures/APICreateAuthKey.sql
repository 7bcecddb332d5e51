-- A new session key for the consumer (Dal.WebApi.DalWebApi.Authenticate); the caller reads @AuthKey.
CREATE PROCEDURE dbo.APICreateAuthKey
	@ConsumerId int,
	@AuthKey uniqueidentifier OUTPUT
AS
BEGIN
	SET @AuthKey = NEWID()
	INSERT INTO dbo.APIAuth (authkey, consumer_id) VALUES (@AuthKey, @ConsumerId)
END
