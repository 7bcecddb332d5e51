-- A badge found by its external id (api/badge/GetByExtId).
CREATE PROCEDURE dbo.badgeGetByExtId
	@ExtId varchar(50)
AS
BEGIN
	SET NOCOUNT ON
	SELECT b.badge_id, b.label, b.imagesrc, b.verb, b.object_type, b.tag_id, b.consumer_id, b.descr, b.is_external, b.ext_id
	FROM dbo.Badge b
	WHERE b.ext_id = @ExtId
END
