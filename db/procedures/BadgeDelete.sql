-- Deletes a badge and its translations (api/badge/Delete).
CREATE PROCEDURE dbo.BadgeDelete
	@BadgeId int
AS
BEGIN
	DELETE FROM dbo.BadgeTranslation WHERE badge_id = @BadgeId
	DELETE FROM dbo.Badge WHERE badge_id = @BadgeId
END
