-- The consumer found by its id, its key or one of its session keys (Dal.WebApi.DalWebApi.Load).
CREATE PROCEDURE dbo.APIAuthGetInfo
	@ConsumerId int = 0,
	@ConsumerKey varchar(50) = NULL,
	@AuthKey varchar(36) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT c.consumer_id, c.consumerkey, c.consumersecret, c.appname, c.domainname, c.member_id, c.maxtipicount, c.cdate
	FROM dbo.APIConsumer c
	WHERE c.consumer_id = @ConsumerId
		OR c.consumerkey = @ConsumerKey
		OR c.consumer_id IN (SELECT a.consumer_id FROM dbo.APIAuth a WHERE a.authkey = @AuthKey)
END
