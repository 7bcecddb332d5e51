-- The organisations a message is linked to, with their label in @lng (DalMessage.GetOrganizations:
-- EntityMessage.Organizations).
CREATE PROCEDURE dbo.MessageOrganizationGet
	@MessageId int,
	@lng varchar(10) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT o.org_id, o.project_id, o.label, ISNULL(dbo.OrgGetTranslation(o.org_id, @lng), o.label) AS translatedlabel, o.descr,
		o.cdate, o.parent_org, o.sortorg, o.ext_id, o.illustration, o.disabled, o.ddate, o.Address, o.ListId
	FROM dbo.MessageOrganization mo
	INNER JOIN dbo.Organisation o ON o.org_id = mo.OrganizationId
	WHERE mo.MessageId = @MessageId
	ORDER BY o.sortorg, o.label
END
