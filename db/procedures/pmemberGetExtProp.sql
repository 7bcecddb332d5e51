-- The value of a project member's extended property; NULL when it has none (DalPMember.GetExtProp:
-- ServicesPMember.GetExtProp; api/Efficy's account validation digit and token).
CREATE PROCEDURE dbo.pmemberGetExtProp
	@PMemberId int,
	@EPKey varchar(50),
	@EPValue nvarchar(max) OUTPUT
AS
BEGIN
	SET NOCOUNT ON
	SET @EPValue = (SELECT TOP 1 ISNULL(ep_value, ep_longvalue) FROM dbo.PMExtProp
		WHERE pm_id = @PMemberId AND ep_key = @EPKey ORDER BY ep_id)
END
