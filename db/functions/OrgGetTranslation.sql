-- The organisation's label in a language; NULL where it has none.
CREATE FUNCTION dbo.OrgGetTranslation (@OrgId int, @Lng varchar(10))
RETURNS nvarchar(200)
AS
BEGIN
	RETURN (SELECT label FROM dbo.OrganisationTranslation WHERE org_id = @OrgId AND lng = @Lng)
END
