/*
 * Links organisations to resources and lists those links. AddResource looks up the organisation
 * and the resource by id, stops at the first one not found, does nothing if the pair is already
 * linked, and otherwise adds the link with its assigner and commits. SearchOrganisationResource
 * turns the repository's links for one resource into DTOs.
 */
namespace Socle.Application.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using Socle.Contract.OrganisationBlock;
    using Socle.DomainModel.Unit.OrganisationBlock;
    using Seedwork.DomainModel.Business;
    using Seedwork.Infrastructure.Data;
    using Socle.DomainModel.Content.ResourceBlock;

    public class OrganizationResourceApplicationService : IOrganizationResourceService
    {
        private readonly IOrganizationResourceRepository _organisationResourceRepository;
        private readonly IOrganisationRepository _organisationRepository;
        private readonly IResourceRepository _resourceRepository;
        private readonly IUnitOfWork _unitOfWork;

        public OrganizationResourceApplicationService(IOrganizationResourceRepository organisationResourceRepository, IOrganisationRepository organisationRepository, IResourceRepository resourceRepository, IUnitOfWork unitOfWork)
        {
            _organisationResourceRepository = organisationResourceRepository;
            _unitOfWork = unitOfWork;
            _organisationRepository = organisationRepository;
            _resourceRepository = resourceRepository;
        }

        public void AddResource(int organisationId, int resourceId, int assignerId)
        {
            var orga = _organisationRepository.GetOrganisationById(organisationId, new string[0]);
            // The error carries the code DATA_NOT_FOUND, the entity name and the id that was asked
            // for, and it comes before the resource is looked up.
            orga.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Organisation", organisationId);

            var resource = _resourceRepository.GetResourceById(resourceId);
            resource.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Resource", resourceId);

            var organisationResource = _organisationResourceRepository.Get(organisationId, resourceId);
            // An existing link ends the call early, so calling it twice with the same pair adds no
            // duplicate and commits nothing.
            if (organisationResource != null)
            {
                return;
            }

            orga.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "OrganisationResource", resourceId, organisationId);

            _organisationResourceRepository.Add(organisationId, resourceId, assignerId);

            // This commit runs only on the path that added a link.
            _unitOfWork.Commit();
        }

        public List<OrganisationResourceDTO> SearchOrganisationResource(int resourceId)
        {
            var orgaResource = _organisationResourceRepository.SearchOrganisationResource(resourceId);
            // A resource with no links gives an empty list. Label is null when the entity has no
            // Organisation. AssignerFullName is null when either Assigner or Assigner.Member is
            // null, so a missing step never throws.
            return orgaResource.Select(entity => new OrganisationResourceDTO
            {
                OrganisationId = entity.OrganisationId,
                ClosingDate = entity.ClosingDate,
                CreationDate = entity.CreationDate,
                DesiredEndDate = entity.DesiredEndDate,
                OpeningDate = entity.OpeningDate,
                ResourceId = entity.ResourceId,
                Label = entity.Organisation == null? null : entity.Organisation.Label,
                AssignerId = entity.AssignerId,
                AssignerFullName = entity.Assigner == null ? null : entity.Assigner.Member == null ? null : entity.Assigner.Member.FullName

            }).ToList();
        }
    }
}
