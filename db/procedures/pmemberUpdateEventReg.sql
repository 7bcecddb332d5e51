-- Sets the status (dated) and, where given, the attendance of the project member's registration to an event; nothing
-- when the member has none (DalPMember.UpdateEventRegistration: ServicesPMember.CancelEventRegistration,
-- api/pmember/UnregisterEvent with 'CANCELED').
CREATE PROCEDURE dbo.pmemberUpdateEventReg
	@PMId int,
	@EventId int,
	@Attendance varchar(10) = NULL,
	@Status varchar(10) = NULL
AS
BEGIN
	UPDATE dbo.EventRegistration
	SET status = ISNULL(@Status, status),
		status_date = CASE WHEN @Status IS NULL THEN status_date ELSE GETDATE() END,
		Attendance = ISNULL(CAST(@Attendance AS int), Attendance)
	WHERE message_id = @EventId AND pm_id = @PMId
END
