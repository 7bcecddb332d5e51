-- The extended properties of an organisation (DalOrganisation.GetExtProps).
CREATE PROCEDURE dbo.organisationGetAllExtProp
	@OrganizationId int,
	@lng varchar(10) = NULL
AS
BEGIN
	SET NOCOUNT ON
	SELECT ep.ep_key, ISNULL(ep.ep_value, ep.ep_longvalue) AS ep_value, ISNULL(ep.ep_value, ep.ep_longvalue) AS TranslatedValue
	FROM dbo.OrganisationExtProp ep
	WHERE ep.org_id = @OrganizationId
	ORDER BY ep.ep_key
END
