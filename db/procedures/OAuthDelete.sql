-- Revokes a member auth key (api/authenticate/InvalidAuthKey).
CREATE PROCEDURE dbo.OAuthDelete
	@AuthKey uniqueidentifier
AS
BEGIN
	DELETE FROM dbo.OAuth WHERE authkey = @AuthKey
END
