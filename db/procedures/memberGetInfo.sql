-- A member (DalMember.Load).
CREATE PROCEDURE dbo.memberGetInfo
	@MemberId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT m.member_id, m.member_extid, m.email, m.lname, m.fname, m.country, m.culture, m.bio, m.twitter, m.website,
		m.cdate AS RegistrationDate, m.lastconn, m.ckey, m.notification, m.usecustomavatar, m.avatarfilename
	FROM dbo.Member m
	WHERE m.member_id = @MemberId
END
