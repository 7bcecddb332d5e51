-- A new badge (api/badge/Create); the caller reads @BadgeId.
CREATE PROCEDURE dbo.BadgeCreate
	@Verb nvarchar(50),
	@Label nvarchar(50),
	@ObjectType nvarchar(50),
	@BadgeId int OUTPUT
AS
BEGIN
	INSERT INTO dbo.Badge (verb, label, object_type) VALUES (@Verb, @Label, @ObjectType)
	SET @BadgeId = SCOPE_IDENTITY()
END
