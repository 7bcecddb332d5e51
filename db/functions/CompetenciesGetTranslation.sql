-- The competency's label in a language; NULL where it has none.
CREATE FUNCTION dbo.CompetenciesGetTranslation (@CompetenciesId int, @Lng varchar(10))
RETURNS nvarchar(max)
AS
BEGIN
	RETURN (SELECT TOP 1 label FROM dbo.CompetenciesTranslation WHERE competencies_id = @CompetenciesId AND lng = @Lng)
END
