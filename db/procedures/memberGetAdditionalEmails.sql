-- A member's other email addresses (DalMember.GetAdditionalEmails).
CREATE PROCEDURE dbo.memberGetAdditionalEmails
	@MemberId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT e.email FROM dbo.MemberEmail e WHERE e.member_id = @MemberId ORDER BY e.email_id
END
