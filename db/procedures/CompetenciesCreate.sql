-- A new competency in a project (api/competencies/Create); the caller reads @CompetenciesId.
CREATE PROCEDURE dbo.CompetenciesCreate
	@label nvarchar(max),
	@descr nvarchar(max),
	@ProjectId int,
	@Type int = NULL,
	@CompetenciesId int OUTPUT
AS
BEGIN
	INSERT INTO dbo.Competencies (project_id, label, descr, type) VALUES (@ProjectId, @label, @descr, @Type)
	SET @CompetenciesId = SCOPE_IDENTITY()
END
