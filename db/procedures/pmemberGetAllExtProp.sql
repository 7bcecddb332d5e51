-- The extended properties of a project member (DalPMember.GetExtProps).
CREATE PROCEDURE dbo.pmemberGetAllExtProp
	@PMemberId int,
	@lng varchar(10) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT ep.ep_key, ISNULL(ep.ep_value, ep.ep_longvalue) AS ep_value, ISNULL(ep.ep_value, ep.ep_longvalue) AS TranslatedValue
	FROM dbo.PMExtProp ep
	WHERE ep.pm_id = @PMemberId
	ORDER BY ep.ep_key
END
