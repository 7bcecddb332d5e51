-- The badge's label in a language; NULL where it has none (api/badge/GetTranslatedLabel).
CREATE FUNCTION dbo.BadgeGetTranslation (@BadgeId int, @Lng varchar(10))
RETURNS nvarchar(255)
AS
BEGIN
	RETURN (SELECT label FROM dbo.BadgeTranslation WHERE badge_id = @BadgeId AND lng = @Lng)
END
