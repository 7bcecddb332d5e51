-- The events a project member may see (dbo.GetMessageForPMember), with the member's registration status, by start date;
-- those starting in the month @EventPeriod ('yyyyMM'), all for 'n/a'; the first @RowCount, all for 0
-- (DalPMember.GetAllEventsForWS: api/pmember/GetEvents).
CREATE PROCEDURE dbo.pmemberGetAllEvents
	@PMemberId int,
	@EventPeriod varchar(10) = 'n/a',
	@RowCount int = 0
AS
BEGIN
	SET NOCOUNT ON
	DECLARE @From datetime
	IF @EventPeriod <> 'n/a'
		SET @From = CAST(@EventPeriod + '01' AS datetime)
	SELECT TOP (CASE WHEN @RowCount > 0 THEN @RowCount ELSE 2147483647 END)
		msg.message_id, msg.project_id, msg.author_id, m.fname, m.lname, m.email, msg.title, msg.content, msg.cdate, msg.mdate,
		msg.destination_type, msg.destination_id, msg.illustration, msg.ext_id, msg.allowcomments, msg.type, msg.ParentId,
		msg.isArticle, msg.isEvent, msg.startdate, msg.enddate, msg.event_type, msg.event_capacity, msg.location, msg.highlighted,
		msg.SpocSessionSectionId, DATEDIFF(day, msg.cdate, GETDATE()) AS creationage, r.status
	FROM dbo.GetMessageForPMember(@PMemberId) v
	INNER JOIN dbo.Message msg ON msg.message_id = v.message_id
	LEFT JOIN dbo.ProjectMember pm ON pm.pm_id = msg.author_id
	LEFT JOIN dbo.Member m ON m.member_id = pm.member_id
	LEFT JOIN dbo.EventRegistration r ON r.message_id = msg.message_id AND r.pm_id = @PMemberId
	WHERE msg.isEvent = 1
		AND (@From IS NULL OR (msg.startdate >= @From AND msg.startdate < DATEADD(month, 1, @From)))
	ORDER BY msg.startdate, msg.message_id
END
