-- The tag's description in a language; NULL where it has none.
CREATE FUNCTION dbo.TagGetDescrTranslation (@TagId int, @Lng varchar(10))
RETURNS nvarchar(max)
AS
BEGIN
	RETURN (SELECT descr FROM dbo.TagTranslation WHERE tag_id = @TagId AND lng = @Lng)
END
