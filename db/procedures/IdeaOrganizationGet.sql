-- The organisations an idea is opened to, with their label in @lng (DalIdea.GetOrganizations: EntityIdea.Organizations).
CREATE PROCEDURE dbo.IdeaOrganizationGet
	@IdeaId int,
	@lng varchar(10) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT o.org_id, o.project_id, o.label, ISNULL(dbo.OrgGetTranslation(o.org_id, @lng), o.label) AS translatedlabel, o.descr,
		o.cdate, o.parent_org, o.sortorg, o.ext_id, o.illustration, o.disabled, o.ddate, o.Address, o.ListId
	FROM dbo.OrganisationIdea oi
	INNER JOIN dbo.Organisation o ON o.org_id = oi.OrganisationId
	WHERE oi.IdeaId = @IdeaId
	ORDER BY o.sortorg, o.label
END
