/*
 * Application-layer entry point for destinations: each public method checks its inputs, loads
 * domain objects through the repositories, and either maps them to contract DTOs through
 * DestinationAdapter or changes them and then commits. Searches turn a search DTO into domain
 * criteria with the adapter, wrap the criteria in a DestinationSpecification, run it on the
 * repository and map each result. Mutations follow one order: load, check for null, run the
 * entity's Validate* method, apply the change on the entity or through DestinationDomainService,
 * then call IUnitOfWork.Commit. All collaborators are injected into read-only fields, so the
 * service holds no per-call state of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seedwork.CrossCutting.Extensions;
using Seedwork.DomainModel.Business;
using Seedwork.Infrastructure.Data;
using Socle.Application.Adapters;
using Socle.Contract.DestinationBlock;
using Socle.DomainModel.Content.ResourceBlock;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Unit.DestinationBlock;

namespace Socle.Application.Services
{
    public class DestinationApplicationService : IDestinationService
    {
        /// <summary>
        /// The three repositories supply the aggregates each method works on; every mutating method
        /// changes what they return and then ends with _unitOfWork.Commit.
        /// </summary>
        private readonly IResourceRepository _resourceRepository;
        private readonly IProjectRepository _projectRepository;
        private readonly IDestinationRepository _destinationRepository;
        private readonly DestinationDomainService _destinationDomainService;
        private readonly DestinationAdapter _destinationAdapter;
        private readonly IUnitOfWork _unitOfWork;

        public DestinationApplicationService(IResourceRepository resourceRepository
            , IProjectRepository projectRepository
            , IDestinationRepository destinationRepository
            , DestinationDomainService destinationDomainService
            , DestinationAdapter destinationAdapter
            , IUnitOfWork unitOfWork)
        {
            _resourceRepository = resourceRepository;
            _projectRepository = projectRepository;
            _destinationRepository = destinationRepository;
            _destinationDomainService = destinationDomainService;
            _destinationAdapter = destinationAdapter;
            _unitOfWork = unitOfWork;
        }

        #region Destination

        /// <summary>
        /// Gets a destination by id.
        /// </summary>
        /// <param name="destinationId">The destination id.</param>
        /// <returns></returns>
        public DestinationDTO GetDestinationById(int destinationId)
        {
            var destination = _destinationRepository.GetDestinationById(destinationId);
            // A missing id stops the call here with the DATA_NOT_FOUND key, the entity name and
            // the id, before the adapter could be handed a null.
            destination.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Destination", destinationId);

            return _destinationAdapter.CreateDestinationDTO(destination);
        }

        /// <summary>
        /// Search audiences destinations
        /// </summary>
        /// <param name="searchDTO"></param>
        /// <returns></returns>
        public List<ShortAudDestinationDTO> SearchAudDestination(DestinationSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            // Two steps: the adapter converts the contract DTO into domain search criteria, and
            // the specification built from those criteria is what the repository filters audience
            // destinations by.
            var spec = DestinationSpecification.SearchAudDestination(_destinationAdapter.CreateDestinationSearch(searchDTO));

            // ToList runs the query and maps every match at once, so the caller gets a filled
            // list, empty when nothing matches, rather than a deferred sequence.
            var destinations = _destinationRepository.SearchAudDestination(spec).Select(m =>
            {
                return _destinationAdapter.CreateShortAudDestinationDTO(m);
            }).ToList();

            return destinations;
        }

        public List<DestinationDTO> SearchDestination(DestinationSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            var spec = DestinationSpecification.SearchDestination(_destinationAdapter.CreateDestinationSearch(searchDTO));

            // Same pipeline as the audience search but with the general SearchDestination
            // specification; each result goes through the adapter's short destination mapper.
            var destinations = _destinationRepository.SearchDestination(spec).Select(m =>
            {
                return _destinationAdapter.CreateShortDestinationDTO(m);
            }).ToList();

            return destinations;
        }

        /// <summary>
        /// Search system destinations
        /// </summary>
        /// <param name="searchDTO"></param>
        /// <returns></returns>
        public List<ShortSysDestinationDTO> SearchSysDestination(DestinationSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            var spec = DestinationSpecification.SearchSysDestination(_destinationAdapter.CreateDestinationSearch(searchDTO));

            // Same pipeline again, with the system-destination specification, repository query and
            // short mapper.
            var destinations = _destinationRepository.SearchSysDestination(spec).Select(m =>
            {
                return _destinationAdapter.CreateShortSysDestinationDTO(m);
            }).ToList();

            return destinations;
        }
        #endregion

        #region Destination resource

        /// <summary>
        /// Resource links use their own criteria type, built by CreateAudDestinationResourceSearch
        /// instead of CreateDestinationSearch.
        /// </summary>
        public List<AudDestinationResourceDTO> SearchAudDestinationResource(AudDestinationResourceSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            var spec = DestinationSpecification.SearchAudDestinationResource(_destinationAdapter.CreateAudDestinationResourceSearch(searchDTO));

            var destinations = _destinationRepository.SearchAudDestinationResource(spec).Select(m =>
            {
                return _destinationAdapter.CreateAudDestinationResourceDTO(m);
            }).ToList();

            return destinations;
        }

        /// <summary>
        /// This overload skips the specification and asks the repository directly for the links of
        /// one resource; the id is not checked here, so whatever the repository returns is mapped
        /// as is.
        /// </summary>
        public List<AudDestinationResourceDTO> SearchAudDestinationResource(int resourceId)
        {
           var destinations = _destinationRepository.SearchAudDestinationResource(resourceId).Select(m =>
            {
                return _destinationAdapter.CreateAudDestinationResourceDTO(m);
            }).ToList();

            return destinations;
        }

        /// <summary>
        /// Add member
        /// </summary>
        /// <param name="destinationId"></param>
        /// <param name="memberId"></param>
        public void AddMember(int destinationId, int memberId)
        {
            var dest = _destinationRepository.GetDestinationById(destinationId);
            dest.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Destination", destinationId);

            // ProjectId is nullable and read with .Value, so a destination with no project fails
            // here with an InvalidOperationException before the project lookup runs.
            var prj = _projectRepository.GetProjectById(dest.ProjectId.Value);
            prj.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Project", dest.ProjectId);
            // The member must already belong to the destination's project: it is found in that
            // project's ProjectMembers by MemberId, so a member of another project yields null and
            // DATA_NOT_FOUND with both the project and member ids.
            ProjectMember pm = prj.ProjectMembers.FirstOrDefault(m => m.MemberId == memberId);
            pm.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "ProjectMember", dest.ProjectId, memberId);

            // Validation runs before the change, so when it reports an error the throw leaves the
            // destination untouched and Commit is never reached.
            dest.ValidateAddProjectMember(pm).ThrowBusinessExceptionIfError();

            dest.AddProjectMember(pm);

            _unitOfWork.Commit();
        }


        public void RemoveMember(int destinationId, int memberId)
        {
            var dest = _destinationRepository.GetDestinationById(destinationId);
            dest.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Destination", destinationId);

            var prj = _projectRepository.GetProjectById(dest.ProjectId.Value);
            prj.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Project", dest.ProjectId);

            ProjectMember pm = prj.ProjectMembers.FirstOrDefault(m => m.MemberId == memberId);
            pm.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "ProjectMember", dest.ProjectId, memberId);

            dest.ValidateRemoveProjectMember(pm).ThrowBusinessExceptionIfError();

            // Unlike AddMember, removal goes through the domain service, which is given both the
            // destination and the project member.
            _destinationDomainService.RemoveProjectMember(dest, pm);

            _unitOfWork.Commit();
        }

        //AudDestinationResource
        /// <summary>
        /// Add a resource in an audience destination
        /// </summary>
        /// <param name="audDestinationId"></param>
        /// <param name="resourceId"></param>
        /// <param name="openingDate"></param>
        /// <param name="closingDate"></param>
        /// <param name="desiredEndDate"></param>
        public void AddResource(int audDestinationId, int resourceId, DateTime? openingDate, DateTime? closingDate, DateTime? desiredEndDate)
        {
            // The as cast turns a destination of any other kind into null, so a non-audience
            // destination is reported as DATA_NOT_FOUND for AudDestination, just like a missing
            // id.
            AudDestination audDestination = _destinationRepository.GetDestinationById(audDestinationId) as AudDestination;

            audDestination.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "AudDestination", audDestinationId);

            Resource resource = _resourceRepository.GetResourceById(resourceId);

            resource.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Resource", resourceId);

            audDestination.ValidateAddResource(resource).ThrowBusinessExceptionIfError();

            // The three nullable dates are passed on as given, with no checks on them in this
            // method.
            audDestination.AddResource(resource, openingDate, closingDate, desiredEndDate);

            _unitOfWork.Commit();
        }

        /// <summary>
        /// This overload records an assigner id instead of dates; the lookups and the validation
        /// are the same as in the date-based AddResource.
        /// </summary>
        public void AddResource(int audDestinationId, int resourceId, int assignerId)
        {
            AudDestination audDestination = _destinationRepository.GetDestinationById(audDestinationId) as AudDestination;

            audDestination.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "AudDestination", audDestinationId);

            Resource resource = _resourceRepository.GetResourceById(resourceId);

            resource.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Resource", resourceId);

            audDestination.ValidateAddResource(resource).ThrowBusinessExceptionIfError();

            audDestination.AddResource(resource, assignerId);

            _unitOfWork.Commit();
        }

        public void RemoveResource(int audDestinationId, int resourceId)
        {
            AudDestination audDestination = _destinationRepository.GetDestinationById(audDestinationId) as AudDestination;

            audDestination.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "AudDestination", audDestinationId);

            Resource resource = _resourceRepository.GetResourceById(resourceId);

            resource.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Resource", resourceId);

            // The same loaded resource instance is both validated and then passed to
            // RemoveResource.
            audDestination.ValidateRemoveResource(resource).ThrowBusinessExceptionIfError();

            audDestination.RemoveResource(resource);

            _unitOfWork.Commit();
        }

        #endregion

    }
}
