/*
 * Serves resource-training records as DTOs. It reads entities through the repositories, converts
 * between entities and DTOs with the two adapters, and saves changes through the unit of work.
 * Reads can fetch one record by id or search live or archived records. Other reads find the
 * resources a project member has not yet been given, or the project members not yet given a
 * resource: they gather candidates from destinations and organisations, then drop those that
 * already have a record. Writes validate the entity before calling Commit, so a failed check
 * throws before anything is committed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Socle.Contract.ProjectBlock;
using Socle.Contract.ResourceTrainingBlock;
using Seedwork.DomainModel.Business;
using Seedwork.Infrastructure.Data;
using Socle.Application.Adapters;
using Seedwork.DomainModel.Specifications;
using Seedwork.CrossCutting.Extensions;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Unit.DestinationBlock;
using Socle.DomainModel.Unit.OrganisationBlock;
using Socle.DomainModel.Course.ResourceTrainingBlock;

namespace Socle.Application.Services
{
    /// <summary>
    /// Keeps no state beyond the collaborators set once in the constructor, so each call works only
    /// from its arguments and what the repositories return.
    /// </summary>
    public class ResourceTrainingApplicationService : IResourceTrainingService
    {
        readonly IProjectRepository _projectRepository;
        readonly IDestinationRepository _destinationRepository;
        readonly IOrganisationRepository _organisationRepository;
        readonly IResourceTrainingRepository _resourceTrainingRepository;
        readonly IResourceTrainingArchivedRepository _resourceTrainingArchivedRepository;
        readonly ProjectAdapter _projectAdapter;
        readonly ResourceTrainingAdapter _resourceTrainingAdapter;
        /// <summary>
        /// Only the create, update and delete methods call Commit on this unit of work; none of the
        /// search methods do.
        /// </summary>
        readonly IUnitOfWork _unitOfWork;

        /// <summary>
        /// All eight collaborators are stored as given, with no null checks. The adapter passed as
        /// digitalTrainingAdapter becomes _resourceTrainingAdapter, which every resource-training
        /// conversion below uses.
        /// </summary>
        public ResourceTrainingApplicationService(IDestinationRepository destinationRepository, IOrganisationRepository organisationRepository, IProjectRepository projectRepository,
            IResourceTrainingRepository resourceTrainingRepository, IResourceTrainingArchivedRepository resourceTrainingArchivedRepository,
            ProjectAdapter projectAdapter, ResourceTrainingAdapter digitalTrainingAdapter, IUnitOfWork unitOfWork)
        {
            _organisationRepository = organisationRepository;
            _destinationRepository = destinationRepository;
            _projectRepository = projectRepository;
            _resourceTrainingRepository = resourceTrainingRepository;
            _resourceTrainingArchivedRepository = resourceTrainingArchivedRepository;
            _projectAdapter = projectAdapter;
            _resourceTrainingAdapter = digitalTrainingAdapter;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Get ResourceTraining By Id
        /// </summary>
        /// <param name="resourceTrainingId"></param>
        /// <returns></returns>
        public ResourceTrainingDTO GetResourceTrainingById(Int32 resourceTrainingId)
        {
            ResourceTraining resourceTraining = _resourceTrainingRepository.GetResourceTrainingById(resourceTrainingId);

            // A missing id raises a business exception carrying "DATA_NOT_FOUND", the entity name
            // and the id, so a lookup miss surfaces as an exception rather than a null result.
            resourceTraining.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "ResourceTraining", resourceTrainingId);

            return _resourceTrainingAdapter.CreateResourceTrainingDTO(resourceTraining);
        }

        /// <summary>
        /// Get Short ResourceTraining By Id
        /// </summary>
        /// <param name="resourceTrainingId"></param>
        /// <returns></returns>
        public ShortResourceTrainingDTO GetShortResourceTrainingById(Int32 resourceTrainingId)
        {
            // Uses the same repository lookup and not-found rule as GetResourceTrainingById. Only
            // the adapter call differs, producing the short DTO.
            ResourceTraining resourceTraining = _resourceTrainingRepository.GetResourceTrainingById(resourceTrainingId);

            resourceTraining.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "ResourceTraining", resourceTrainingId);

            return _resourceTrainingAdapter.CreateShortResourceTrainingDTO(resourceTraining);
        }

        /// <summary>
        /// Search ResourceTraining
        /// </summary>
        /// <param name="searchDTO"></param>
        /// <returns></returns>
        public IEnumerable<ShortResourceTrainingDTO> SearchResourceTraining(ResourceTrainingSearchDTO searchDTO)
        {
            // A null search DTO is rejected as an argument error before any adapter or repository
            // work.
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            ResourceTrainingSearch search = _resourceTrainingAdapter.CreateResourceTrainingSearch(searchDTO);

            // Both specifications are built up front from the same search object. The archived one
            // is used only on the archive branch below.
            ISpecification<ResourceTraining> specification = ResourceTrainingSpecification.SearchResourceTraining(search);

            ISpecification<ResourceTrainingArchived> archivedSpecification = ResourceTrainingSpecification.SearchResourceTrainingArchived(search);

            // A positive RowLimit takes this early path. It queries only the live repository,
            // passing the limit as given, and ignores MatchStatus. For example, RowLimit 20 passes
            // 20 to the repository. A null, zero or negative limit falls through to the unlimited
            // search below.
            if (searchDTO.RowLimit != null && searchDTO.RowLimit > 0)
            {
                return _resourceTrainingRepository.SearchResourceTraining(specification, searchDTO.RowLimit.Value).Select(t => _resourceTrainingAdapter.CreateShortResourceTrainingDTO(t)).ToList();
            }


            IEnumerable<ResourceTraining> resourceTrainings = Enumerable.Empty<ResourceTraining>();

            // When MatchStatus contains "archived", only the archive repository is searched. A
            // null MatchStatus, or one without "archived", searches only live records.
            if (searchDTO.MatchStatus != null && searchDTO.MatchStatus.Contains("archived"))
            {
                // Convert turns each archived entity into a ResourceTraining, so both branches
                // feed the same short-DTO mapping.
                resourceTrainings = _resourceTrainingArchivedRepository.SearchResourceTraining(archivedSpecification).Select(x => x.Convert(x));
            }
            else
            {
                resourceTrainings = _resourceTrainingRepository.SearchResourceTraining(specification);
            }

            // ToList runs the deferred Select chain here, so repository enumeration and DTO
            // conversion both happen before the method returns.
            return resourceTrainings.Select(t => _resourceTrainingAdapter.CreateShortResourceTrainingDTO(t)).ToList();
        }
        /// <summary>
        /// Search Not Assigned ResourceTraining by ProjectMember ID
        /// </summary>
        /// <param name="projectMemberId"></param>
        /// <returns></returns>
        public IEnumerable<ShortResourceTrainingDTO> SearchNotAssignedResourceTrainingByProjectMemberId(Int32 projectMemberId)
        {
            // Each tuple holds the resource id, assigner id, creation date and the id of the
            // destination or organisation the resource came through. This matches the argument
            // order passed to CreateNotAssignedResourceTrainingDTO below.
            var resourceSearchedList = new List<Tuple<Int32, Int32?, DateTime?, Int32>>();

            // Look for the destination resources of the ProjectMember, add to resourceList
            var audDestinationSpecification = DestinationSpecification.SearchAudDestinationResource(new AudDestinationResourceSearch()
            {
                ProjectMemberId = projectMemberId
            });

            foreach (var resource in _destinationRepository.SearchAudDestinationResource(audDestinationSpecification).ToList())
            {
                // Destination entries carry the assigner and creation date recorded on the
                // destination resource, with the destination id in Item4.
                resourceSearchedList.Add(new Tuple<int, int?, DateTime?, int>(resource.ResourceId, resource.AssignerId, resource.CreationDate, resource.AudDestinationId));
            }
            // Look for the resources of the ProjectMember's organisations, add to resourceList

            foreach (var organizationResource in _organisationRepository.SearchResourceIdFromProjectMemberOrganisation(projectMemberId))
            {
                // Organisation entries have no assigner or date, so Item2 and Item3 are null and
                // Item4 holds the organisation id.
                resourceSearchedList.Add(new Tuple<int, int?, DateTime?, int>(organizationResource.ResourceId, null, null, organizationResource.OrganisationId));
            }

            // Previously saved resources
            var digitalTrainingSpecification = ResourceTrainingSpecification.SearchResourceTraining(new ResourceTrainingSearch
            {
                ProjectMemberId = projectMemberId
            });

            // The search behind this list sets only ProjectMemberId, with no IsExcluded value,
            // unlike the assigned-member searches that pass false. Any resource the member already
            // has a record for, excluded or not, is therefore filtered out of the candidates.
            var resourceAssignedOrExcluded = _resourceTrainingRepository.SearchResourceTraining(digitalTrainingSpecification).Select(r => r.ResourceId.Value)
                 .ToList();

            // Delete the duplicated resources
            return resourceSearchedList.Where(x => !resourceAssignedOrExcluded.Contains(x.Item1)).Distinct().Select(r => _resourceTrainingAdapter.CreateNotAssignedResourceTrainingDTO(r.Item1, projectMemberId, r.Item2, r.Item3, r.Item4)).ToList();
        }

        /// <summary>
        /// Search Project Members by Assigned Resource ID
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public List<ShortProjectMemberDTO> SearchProjectMemberByAssignedResourceId(Int32 resourceId)
        {
            // IsExcluded = false keeps excluded records out, so only members actually assigned the
            // resource are returned, one DTO per matching record.
            var specification = ResourceTrainingSpecification.SearchResourceTraining(new ResourceTrainingSearch
            {
                ResourceId = resourceId,
                IsExcluded = false
            });

            return _resourceTrainingRepository.SearchResourceTraining(specification).Select(r => _projectAdapter.CreateShortProjectMemberDTO(r.ProjectMember)).ToList();
        }

        /// <summary>
        /// Search Destination Project Members by Not Assigned Resource ID
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public List<ShortProjectMemberDTO> SearchDestinationProjectMemberByNotAssignedResourceId(Int32 resourceId)
        {
            List<Int32> projectMemberIdList = new List<Int32>();

            // Search project member with resource assigned
            var resourceTrainingSpecification = ResourceTrainingSpecification.SearchResourceTraining(new ResourceTrainingSearch
            {
                ResourceId = resourceId
            });

            // Collects every member with any record for this resource, excluded or not, so they
            // can be removed from the candidates.
            var resourceAssignedProjectMemberIdList = _resourceTrainingRepository.SearchResourceTraining(resourceTrainingSpecification).Select(r => r.ProjectMemberId.Value).ToList();

            // Search All Destinations by resource id
            var destinationSpecification = DestinationSpecification.SearchAudDestinationResource(new AudDestinationResourceSearch
            {
                ResourceId = resourceId
            });

            var destinations = _destinationRepository.SearchAudDestinationResource(destinationSpecification).ToList();

            // Candidates are all project members of every destination linked to the resource; a
            // member in several destinations appears several times. Except then removes the
            // recorded members and yields each remaining id once. For example, candidates [4, 5,
            // 5, 6] with recorded [5] give [4, 6]. Each id is then loaded by its own
            // GetProjectMemberById call before mapping.
            projectMemberIdList.AddRange(destinations.SelectMany(r => r.AudDestination.ProjectMembers.Select(pm => pm.ProjectMemberId.Value)));
            
            // Return distinct project members not assigned
            return projectMemberIdList.Except(resourceAssignedProjectMemberIdList).Distinct().Select(m => _projectAdapter.CreateShortProjectMemberDTO(_projectRepository.GetProjectMemberById(m))).ToList();
        }

        /// <summary>
        /// Search Organization Project Members by Not Assigned Resource ID
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public List<ShortProjectMemberDTO> SearchOrganizationProjectMemberByNotAssignedResourceId(Int32 resourceId)
        {
            List<Int32> projectMemberIdList = new List<Int32>();

            // Search project member with resource assigned
            var resourceTrainingSpecification = ResourceTrainingSpecification.SearchResourceTraining(new ResourceTrainingSearch
            {
                ResourceId = resourceId
            });

            // As in the destination variant, the members to remove are those with any record for
            // the resource, regardless of exclusion.
            var resourceAssignedProjectMemberIdList = _resourceTrainingRepository.SearchResourceTraining(resourceTrainingSpecification).Select(r => r.ProjectMemberId.Value).ToList();

            // Search All Organisations by resource id
            var organisationSpecification = OrganisationSpecification.SearchOrganisation(new OrganisationSearch
            {
                ResourceId = resourceId
            });

            // The organisation search passes "Descendants" and "Resources" to the repository.
            // Flatten expands each matched organisation into a sequence of organisations, and all
            // of them are kept.
            var organisations = _organisationRepository.SearchOrganisation(organisationSpecification, "Descendants", "Resources").SelectMany(o => o.Flatten()).ToList();

            // Members of every flattened organisation become candidates. The return then applies
            // the same Except and per-id member load as the destination variant.
            projectMemberIdList.AddRange(organisations.SelectMany(o => o.ProjectMembers).Select(pm => pm.ProjectMemberId.Value));

            // Return distinct project members not assigned
            return projectMemberIdList.Except(resourceAssignedProjectMemberIdList).Distinct().Select(m => _projectAdapter.CreateShortProjectMemberDTO(_projectRepository.GetProjectMemberById(m))).ToList();
        }

        /// <summary>
        /// Search Project Members by Not Assigned Resource ID
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public List<ShortProjectMemberDTO> SearchProjectMemberByNotAssignedResourceId(Int32 resourceId)
        {
            List<Int32> projectMemberIdList = new List<Int32>();

            // Search project member with resource assigned
            var resourceTrainingSpecification = ResourceTrainingSpecification.SearchResourceTraining(new ResourceTrainingSearch
            {
                ResourceId = resourceId
            });

            // Same removal list as the two single-source searches: members with any record for
            // this resource.
            var resourceAssignedProjectMemberIdList = _resourceTrainingRepository.SearchResourceTraining(resourceTrainingSpecification).Select(r => r.ProjectMemberId.Value).ToList();

            // Search All Destinations by resource id
            var destinationSpecification = DestinationSpecification.SearchAudDestinationResource(new AudDestinationResourceSearch
            {
                ResourceId = resourceId
            });

            var destinations = _destinationRepository.SearchAudDestinationResource(destinationSpecification).ToList();

            // Destination members are gathered first, exactly as in
            // SearchDestinationProjectMemberByNotAssignedResourceId.
            projectMemberIdList.AddRange(destinations.SelectMany(r => r.AudDestination.ProjectMembers.Select(pm => pm.ProjectMemberId.Value)));

            // Search All Organisations by resource id
            var organisationSpecification = OrganisationSpecification.SearchOrganisation(new OrganisationSearch
            {
                ResourceId = resourceId
            });

            var organisations = _organisationRepository.SearchOrganisation(organisationSpecification, "Descendants", "Resources").SelectMany(o => o.Flatten()).ToList();

            // Organisation members are appended to the destination members, so the final Except
            // works on the union of both sources. A member reached through both sources is still
            // returned once.
            projectMemberIdList.AddRange(organisations.SelectMany(o => o.ProjectMembers).Select(pm => pm.ProjectMemberId.Value));

            // Return distinct project members not assigned
            return projectMemberIdList.Except(resourceAssignedProjectMemberIdList).Distinct().Select(m => _projectAdapter.CreateShortProjectMemberDTO(_projectRepository.GetProjectMemberById(m))).ToList();
        }

        /// <summary>
        /// Search Project Members by Assigned Resource ID With Assign Information
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public List<ShortResourceTrainingForProjectMemberDTO> SearchProjectMemberByAssignedResourceIdWithAssignInformation(Int32 resourceId)
        {
            var specification = ResourceTrainingSpecification.SearchResourceTraining(new ResourceTrainingSearch
            {
                ResourceId = resourceId,
                IsExcluded = false
            });

            // Same filter as SearchProjectMemberByAssignedResourceId. Here the resource adapter
            // builds the assign-information DTO from each record instead of from the project
            // member alone.
            return _resourceTrainingRepository.SearchResourceTraining(specification).Select(r => _resourceTrainingAdapter.CreateShortProjectMemberForAssignDTO(r)).ToList();
        }

        /// <summary>
        /// Search Project Members by Not Assigned Resource ID With Assign Information
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public List<ShortResourceTrainingForProjectMemberDTO> SearchProjectMemberByNotAssignedResourceIdWithAssignInformation(Int32 resourceId)
        {
            // Reuses the combined not-assigned search and copies only Id and FullName.
            // AssignerKind is left unset, since the combined list does not record which source
            // each member came from.
            return SearchProjectMemberByNotAssignedResourceId(resourceId).Select(x => new ShortResourceTrainingForProjectMemberDTO
            {
                ProjectMemberId = x.Id,
                FullName = x.FullName
            }).ToList();
        }

        /// <summary>
        /// Search Destination Project Members by Not Assigned Resource ID With Assign Information
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public List<ShortResourceTrainingForProjectMemberDTO> SearchDestinationProjectMemberByNotAssignedResourceIdWithAssignInformation(Int32 resourceId)
        {
            // Every member from the destination-only search is tagged with AssignerKind
            // Destination, stored as its Int32 value.
            return SearchDestinationProjectMemberByNotAssignedResourceId(resourceId).Select(x => new ShortResourceTrainingForProjectMemberDTO
            {
                ProjectMemberId = x.Id,
                FullName = x.FullName,
                AssignerKind = (Int32)AssignerKindDTO.Destination
            }).ToList();
        }

        /// <summary>
        /// Search Organization Project Members by Not Assigned Resource ID With Assign Information
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public List<ShortResourceTrainingForProjectMemberDTO> SearchOrganizationProjectMemberByNotAssignedResourceIdWithAssignInformation(Int32 resourceId)
        {
            // Every member from the organisation-only search is tagged with AssignerKind
            // Organization, stored as its Int32 value.
            return SearchOrganizationProjectMemberByNotAssignedResourceId(resourceId).Select(x => new ShortResourceTrainingForProjectMemberDTO
            {
                ProjectMemberId = x.Id,
                FullName = x.FullName,
                AssignerKind = (Int32)AssignerKindDTO.Organization
            }).ToList();
        }

        /// <summary>
        /// Create ResourceTraining
        /// </summary>
        /// <param name="resourceTrainingDTO"></param>
        /// <returns></returns>
        public ResourceTrainingDTO CreateResourceTraining(ShortResourceTrainingDTO resourceTrainingDTO)
        {
            resourceTrainingDTO.ThrowArgumentExceptionIfNull("resourceTrainingDTO");

            // Create requires a null Id; a DTO that already carries an id is rejected as an
            // argument error.
            resourceTrainingDTO.Id.ThrowArgumentExceptionIfNotNull("Id");

            // The adapter builds the entity from the DTO.
            var digitalTraining = _resourceTrainingAdapter.CreateResourceTraining(resourceTrainingDTO);

            // Validation runs before Commit. Any validation error throws as a business exception,
            // and Commit is not reached.
            digitalTraining.Validate().ThrowBusinessExceptionIfError();

            _unitOfWork.Commit();

            // The returned DTO is built from the entity after Commit has run.
            return _resourceTrainingAdapter.CreateResourceTrainingDTO(digitalTraining);
        }

        /// <summary>
        /// Delete ResourceTraining
        /// </summary>
        /// <param name="digitalTrainingId"></param>
        public void DeleteResourceTraining(Int32 digitalTrainingId)
        {
            ResourceTraining digitalTraining = _resourceTrainingRepository.GetResourceTrainingById(digitalTrainingId);

            // A missing id raises the same DATA_NOT_FOUND business exception as the getters,
            // before any delete call is made.
            digitalTraining.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "ResourceTraining", digitalTrainingId);

            _resourceTrainingRepository.DeleteResourceTraining(digitalTraining);

            // Commit follows the repository delete.
            _unitOfWork.Commit();
        }

        /// <summary>
        /// Update ResourceTraining
        /// </summary>
        /// <param name="resourceTrainingDTO"></param>
        public void UpdateResourceTraining(ShortResourceTrainingDTO resourceTrainingDTO)
        {
            resourceTrainingDTO.ThrowArgumentExceptionIfNull("resourceTrainingDTO");

            // Update is the reverse of Create here: the Id must be present, since it is used to
            // load the existing entity.
            resourceTrainingDTO.Id.ThrowArgumentExceptionIfNull("Id");

            ResourceTraining digitalTraining = _resourceTrainingRepository.GetResourceTrainingById(resourceTrainingDTO.Id.Value);

            digitalTraining.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "ResourceTraining", resourceTrainingDTO.Id.Value);

            // The adapter applies the DTO values to the loaded entity.
            _resourceTrainingAdapter.UpdateResourceTraining(resourceTrainingDTO, digitalTraining);

            // Validation runs on the updated entity. A failure throws before Commit, so Commit is
            // only called on a valid entity.
            digitalTraining.Validate().ThrowBusinessExceptionIfError();

            _unitOfWork.Commit();
        }
    }
}
