-- Records the identifier a mobile application was given for an email (DalMember.AddAppConnection).
CREATE PROCEDURE dbo.appAddConnection
	@Email varchar(120),
	@ConnectionGuid uniqueidentifier,
	@CreationDate datetime
AS
BEGIN
	INSERT INTO dbo.AppConnection (email, connection_guid, cdate) VALUES (@Email, @ConnectionGuid, @CreationDate)
END
