-- Enables a disabled project member again (DalPMember.UnRevoke: ServicesPMember.DisableOrEnable; api/Efficy).
CREATE PROCEDURE dbo.pmemberUnRevoke
	@PMemberId int
AS
BEGIN
	UPDATE dbo.ProjectMember SET disabled = 0, ddate = NULL WHERE pm_id = @PMemberId
END
