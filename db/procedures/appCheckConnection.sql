-- Returns 1 when the mobile application's identifier was given for this email (api/authenticate/CheckConnection), else 0.
CREATE PROCEDURE dbo.appCheckConnection
	@Email varchar(120),
	@Identifier uniqueidentifier
AS
BEGIN
	SET NOCOUNT ON
	IF EXISTS (SELECT 1 FROM dbo.AppConnection WHERE email = @Email AND connection_guid = @Identifier)
		RETURN 1
	RETURN 0
END
