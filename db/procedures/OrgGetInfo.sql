-- An organisation by id, or the organisations of a list (@ListId), with the label in @lng (DalOrganisation.Load and
-- LoadByListId: the organisations behind the system destinations of a message, EntityMessage.Organizations).
CREATE PROCEDURE dbo.OrgGetInfo
	@OrgId int = NULL,
	@ListId int = NULL,
	@lng varchar(10) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT o.org_id, o.project_id, o.label, ISNULL(dbo.OrgGetTranslation(o.org_id, @lng), o.label) AS translatedlabel, o.descr,
		o.cdate, o.parent_org, o.sortorg, o.ext_id, o.illustration, o.disabled, o.ddate, o.Address, o.ListId
	FROM dbo.Organisation o
	WHERE o.org_id = @OrgId OR o.ListId = @ListId
	ORDER BY o.org_id
END
