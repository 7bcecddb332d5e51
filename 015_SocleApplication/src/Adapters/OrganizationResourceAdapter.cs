/*
 * Maps a stored organisation resource link to its DTO, copying the assigner, organisation,
 * resource and dates.
 */
using Socle.Contract.OrganisationBlock;
using Socle.DomainModel.Unit.OrganisationBlock;

namespace Socle.Application.Adapters
{
    public class OrganizationResourceAdapter
    {
        private readonly IOrganizationResourceRepository _organizationResourceRepository;

        public OrganizationResourceAdapter(IOrganizationResourceRepository organizationResourceRepository)
        {
            _organizationResourceRepository = organizationResourceRepository;
        }

        /// <summary>
        /// Copies seven fields one to one; the Id is not carried over, and a null entity is
        /// dereferenced, so callers must pass a loaded entity.
        /// </summary>
        public OrganisationResourceDTO CreateFeatureDTO(OrganisationResource entity)
        {
            return new OrganisationResourceDTO()
            {
                AssignerId = entity.AssignerId,
                ClosingDate = entity.ClosingDate,
                CreationDate = entity.CreationDate,
                DesiredEndDate = entity.DesiredEndDate,
                OpeningDate = entity.OpeningDate,
                OrganisationId = entity.OrganisationId,
                ResourceId = entity.ResourceId
            };
        }
    }
}
