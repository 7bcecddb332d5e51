-- The organisations of a project member, with the label in @lng and the member's role; @IsLowest keeps those under
-- which the member is in no other organisation, @Role those of that role (DalOrganisation.GetOrganisations).
CREATE PROCEDURE dbo.PMemberGetOrganisations
	@PMId int,
	@IsLowest bit = 0,
	@Role int = NULL,
	@lng varchar(10) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT o.org_id, o.project_id, o.label, ISNULL(dbo.OrgGetTranslation(o.org_id, @lng), o.label) AS translatedlabel, o.descr, o.cdate,
		o.parent_org, o.sortorg, o.ext_id, o.illustration, o.disabled, o.ddate, o.Address, o.ListId, pmo.Role AS role,
		CASE WHEN EXISTS (SELECT 1 FROM dbo.PMemberOrganisation c INNER JOIN dbo.Organisation co ON co.org_id = c.org_id
			WHERE c.pm_id = pmo.pm_id AND co.parent_org = o.org_id) THEN 0 ELSE 1 END AS isthelowest
	FROM dbo.PMemberOrganisation pmo
	INNER JOIN dbo.Organisation o ON o.org_id = pmo.org_id
	WHERE pmo.pm_id = @PMId AND (@Role IS NULL OR pmo.Role = @Role)
		AND (@IsLowest = 0 OR NOT EXISTS (SELECT 1 FROM dbo.PMemberOrganisation c INNER JOIN dbo.Organisation co ON co.org_id = c.org_id
			WHERE c.pm_id = pmo.pm_id AND co.parent_org = o.org_id))
	ORDER BY o.sortorg, o.label
END
