-- Disables a project member, from now (DalPMember.Revoke: ServicesPMember.DisableOrEnable, DisableByOther; api/Efficy).
CREATE PROCEDURE dbo.pmemberRevoke
	@PMemberId int
AS
BEGIN
	UPDATE dbo.ProjectMember SET disabled = 1, ddate = GETDATE() WHERE pm_id = @PMemberId
END
