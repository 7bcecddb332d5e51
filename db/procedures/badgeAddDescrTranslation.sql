-- Sets the badge's description in a language (api/badge/AddDescrTranslation).
CREATE PROCEDURE dbo.badgeAddDescrTranslation
	@BadgeId int,
	@Lng varchar(10),
	@Translation nvarchar(max)
AS
BEGIN
	IF EXISTS (SELECT 1 FROM dbo.BadgeTranslation WHERE badge_id = @BadgeId AND lng = @Lng)
		UPDATE dbo.BadgeTranslation SET descr = @Translation WHERE badge_id = @BadgeId AND lng = @Lng
	ELSE
		INSERT INTO dbo.BadgeTranslation (badge_id, lng, descr) VALUES (@BadgeId, @Lng, @Translation)
END
