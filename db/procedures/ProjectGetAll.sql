-- Every project, by id (DalProject.GetAll: ServicesProject.GetAll; api/Efficy takes the first of kind BackOffice, 0).
CREATE PROCEDURE dbo.ProjectGetAll
AS
BEGIN
	SET NOCOUNT ON
	SELECT p.project_id, p.owner_id, p.title, p.short_description, p.long_description, p.logo, p.cdate, p.storagelocation, p.css,
		p.twitteraccount, p.twitteroauthtoken, p.twitteroauthtokensecret, p.twitteroauthverifier, p.emailnotification, p.incomingemail,
		p.rssfeed, p.syndfeedkey, p.disabled, p.ddate, p.invitationEmailTemplate AS InvitationEmailTemplateId,
		p.digestEmailTemplate AS DigestEmailTemplateId, p.Version, p.guestaccess, p.agreement, p.Domain, p.Kind
	FROM dbo.Project p
	ORDER BY p.project_id
END
