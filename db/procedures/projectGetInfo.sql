-- A project by its id, or by its domain when @ProjectId is 0 (DalProject.Load, DalProject.LoadByDomain).
-- @Enc is the passphrase of the stored Twitter password, which no caller of these columns reads.
CREATE PROCEDURE dbo.projectGetInfo
	@ProjectId int,
	@Enc nvarchar(255) = NULL,
	@domain nvarchar(255) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT p.project_id, p.owner_id, p.title, p.short_description, p.long_description, p.logo, p.cdate, p.storagelocation, p.css,
		p.twitteraccount, p.twitteroauthtoken, p.twitteroauthtokensecret, p.twitteroauthverifier, p.emailnotification, p.incomingemail,
		p.rssfeed, p.syndfeedkey, p.disabled, p.ddate, p.invitationEmailTemplate AS InvitationEmailTemplateId,
		p.digestEmailTemplate AS DigestEmailTemplateId, p.Version, p.guestaccess, p.agreement, p.Domain, p.Kind
	FROM dbo.Project p
	WHERE (@ProjectId > 0 AND p.project_id = @ProjectId) OR (@ProjectId = 0 AND p.Domain = @domain)
END
