-- A new member, not confirmed, with the names and password given; its id in @MemberId (DalMember.MemberSignUp:
-- Business.BusinessProjectMember.Save, api/Efficy).
CREATE PROCEDURE dbo.memberSignUp
	@Email varchar(120),
	@FName nvarchar(120),
	@LName nvarchar(255),
	@Country char(2) = NULL,
	@Password nvarchar(255),
	@MemberId int OUTPUT
AS
BEGIN
	INSERT INTO dbo.Member (email, fname, lname, country, Password, Confirmed) VALUES (@Email, @FName, @LName, @Country, @Password, 0)
	SET @MemberId = SCOPE_IDENTITY()
END
