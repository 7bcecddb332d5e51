-- Sets the status of an assignment of an idea, dated (DalIdeaAsgn.UpdateStatus: ServicesPMember.CancelEventRegistration,
-- api/pmember/UnregisterEvent).
CREATE PROCEDURE dbo.ideaAsgnUpdateStatus
	@IdeaAsgnId int,
	@Status nvarchar(50)
AS
BEGIN
	UPDATE dbo.IdeaAsgn SET status = @Status, status_date = GETDATE() WHERE ideaAsgn_id = @IdeaAsgnId
END
