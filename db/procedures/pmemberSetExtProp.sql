-- Sets a project member's extended property: a value of up to 255 characters in ep_value, a longer one in ep_longvalue
-- (DalPMember.SetExtProp: ServicesPMember.SetExtProp; api/Efficy's gender, job, account validation digit and token,
-- SYS_DisabledByEfficy).
CREATE PROCEDURE dbo.pmemberSetExtProp
	@PMemberId int,
	@EPKey varchar(50),
	@EPValue nvarchar(255) = NULL,
	@EP_LongValue nvarchar(max) = NULL
AS
BEGIN
	IF EXISTS (SELECT 1 FROM dbo.PMExtProp WHERE pm_id = @PMemberId AND ep_key = @EPKey)
		UPDATE dbo.PMExtProp SET ep_value = @EPValue, ep_longvalue = @EP_LongValue
		WHERE pm_id = @PMemberId AND ep_key = @EPKey
	ELSE
		INSERT INTO dbo.PMExtProp (pm_id, ep_key, ep_value, ep_longvalue) VALUES (@PMemberId, @EPKey, @EPValue, @EP_LongValue)
END
