-- Sets the badge's label in a language (api/badge/AddTranslation).
CREATE PROCEDURE dbo.badgeAddTranslation
	@BadgeId int,
	@Lng varchar(10),
	@Translation nvarchar(255)
AS
BEGIN
	IF EXISTS (SELECT 1 FROM dbo.BadgeTranslation WHERE badge_id = @BadgeId AND lng = @Lng)
		UPDATE dbo.BadgeTranslation SET label = @Translation WHERE badge_id = @BadgeId AND lng = @Lng
	ELSE
		INSERT INTO dbo.BadgeTranslation (badge_id, lng, label) VALUES (@BadgeId, @Lng, @Translation)
END
