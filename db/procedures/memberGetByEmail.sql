-- The member with this email, its id first (DalMember.GetMemberByEmail).
CREATE PROCEDURE dbo.memberGetByEmail
	@Email varchar(120)
AS
BEGIN
	SET NOCOUNT ON
	SELECT m.member_id, m.email FROM dbo.Member m WHERE m.email = @Email
END
