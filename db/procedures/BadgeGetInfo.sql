-- A badge, with its label in the language asked for where it has one (api/badge/Get).
CREATE PROCEDURE dbo.BadgeGetInfo
	@BadgeId int,
	@lng varchar(10) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT b.badge_id, b.label, ISNULL(dbo.BadgeGetTranslation(b.badge_id, @lng), b.label) AS TranslatedLabel, b.imagesrc, b.verb,
		b.object_type, b.tag_id, b.consumer_id, b.descr, b.is_external, b.ext_id
	FROM dbo.Badge b
	WHERE b.badge_id = @BadgeId
END
