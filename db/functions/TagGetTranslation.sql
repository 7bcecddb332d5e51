-- The tag's label in a language; NULL where it has none (DalTag's translated label, the translated tags of ideas and messages).
CREATE FUNCTION dbo.TagGetTranslation (@TagId int, @Lng varchar(10))
RETURNS nvarchar(255)
AS
BEGIN
	RETURN (SELECT label FROM dbo.TagTranslation WHERE tag_id = @TagId AND lng = @Lng)
END
