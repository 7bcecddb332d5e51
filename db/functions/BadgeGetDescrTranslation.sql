-- The badge's description in a language; NULL where it has none (api/badge/GetTranslatedDescr).
CREATE FUNCTION dbo.BadgeGetDescrTranslation (@BadgeId int, @Lng varchar(10))
RETURNS nvarchar(max)
AS
BEGIN
	RETURN (SELECT descr FROM dbo.BadgeTranslation WHERE badge_id = @BadgeId AND lng = @Lng)
END
