/*
 * Manages resources and their links to tags and competencies, plus keyed extended properties, over
 * several repositories sharing one unit of work. Reads load a resource by id or by external id
 * within a project and map it through the adapter. Each link or property change follows one order:
 * load the resource and the related entity, raise DATA_NOT_FOUND for either missing, ask the
 * resource's matching Validate method, mutate, then commit once. An error at any step throws
 * before Commit.
 */
using System.Collections.Generic;
using System.Linq;
using Socle.Application.Adapters;
using Socle.Contract;
using Socle.Contract.ResourceBlock;
using Socle.DomainModel.Content.ResourceBlock;
using Socle.DomainModel.Unit.DestinationBlock;
using Socle.DomainModel.Structure.TagBlock;
using Socle.DomainModel.Structure.CompetencyBlock;
using Seedwork.Infrastructure.Data;
using Seedwork.CrossCutting.Extensions;
using Seedwork.DomainModel.Business;

namespace Socle.Application.Services
{
    public class ResourceApplicationService : IResourceService
    {

        #region Constructeurs

        /// <summary>
        /// The adapter arrives as ideaAdapter and is stored as the resource adapter used by every
        /// mapping below.
        /// </summary>
        public ResourceApplicationService(IResourceRepository resourceRepository, IDestinationRepository destinationRepository, ITagRepository tagRepository, ICompetencyRepository competencyRepository, ResourceAdapter ideaAdapter, IUnitOfWork unitOfWork)
        {
            _resourceRepository = resourceRepository;
            _destinationRepository = destinationRepository;
            _tagRepository = tagRepository;
            _competencyRepository = competencyRepository;
            _resourceAdapter = ideaAdapter;
            _unitOfWork = unitOfWork;
        }

        #endregion

        #region Membres

        private readonly IResourceRepository _resourceRepository;
        private readonly IDestinationRepository _destinationRepository;
        private readonly ITagRepository _tagRepository;
        private readonly ICompetencyRepository _competencyRepository;
        private readonly ResourceAdapter _resourceAdapter;
        private readonly IUnitOfWork _unitOfWork;
        #endregion


        public ResourceDTO GetResourceById(int resourceId)
        {
            var resultDb = _resourceRepository.GetResourceById(resourceId);
            resultDb.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Resource", resourceId);
            var resultDTO = _resourceAdapter.CreateResourceDTO(resultDb);
            return resultDTO;
        }

        /// <summary>
        /// The search DTO is converted by the adapter into a ResourceSpecification. Matches are
        /// mapped to short DTOs.
        /// </summary>
        public List<ShortResourceDTO> SearchResource(ResourceSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            var spec = ResourceSpecification.SearchResource(_resourceAdapter.CreateResourceSearch(searchDTO));
            // ToList runs the query and the mapping here, so the caller gets a filled list.
            return _resourceRepository.SearchResource(spec).Select(m => _resourceAdapter.CreateShortResourceDTO(m)).ToList();
        }

        public ResourceDTO GetResourceByExternalId(string externalId, int projectId)
        {
            // The id is passed through TrimOrNull before the null guard, so the guard checks the
            // normalised value.
            externalId = externalId.TrimOrNull();
            externalId.ThrowArgumentExceptionIfNull("externalId");
            var resultDb = _resourceRepository.GetresourceByExternalId(externalId.TrimOrNull(), projectId);
            // The not-found exception gets both the external id and the project id as details.
            resultDb.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Resource", externalId, projectId);
            var resultDTO = _resourceAdapter.CreateResourceDTO(resultDb);
            return resultDTO;
        }

        public void UpdateResource(ShortResourceDTO resourceDTO)
        {
            resourceDTO.ThrowArgumentExceptionIfNull("resourceDTO");
            resourceDTO.Id.ThrowArgumentExceptionIfNull("Id");
            // Id.Value cannot throw, because the guard just before rejects a null Id.
            var resource = _resourceRepository.GetResourceById(resourceDTO.Id.Value);
            resource.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Resource", resourceDTO.Id);

            // The adapter writes onto the loaded resource in place. A failing Validate leaves the
            // change uncommitted.
            _resourceAdapter.UpdateResource(resourceDTO, resource);
            var validResult = resource.Validate();
            validResult.ThrowBusinessExceptionIfError();
            _unitOfWork.Commit();
        }

        public void AddTag(int resourceId, int tagId)
        {
            // The resource is checked before the tag. When both ids are missing, the
            // DATA_NOT_FOUND error names the resource.
            var resource = _resourceRepository.GetResourceById(resourceId);
            resource.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Resource", resourceId);
            var tag = _tagRepository.GetTagById(tagId);
            tag.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Tag", tagId);

            // Validation comes before AddTag. A rejected tag therefore leaves the resource
            // untouched and nothing is committed.
            var validResult = resource.ValidateAddTag(tag);
            validResult.ThrowBusinessExceptionIfError();
            resource.AddTag(tag);
            _unitOfWork.Commit();
        }

        public void RemoveTag(int resourceId, int tagId)
        {
            var resource = _resourceRepository.GetResourceById(resourceId);
            resource.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Resource", resourceId);
            var tag = _tagRepository.GetTagById(tagId);
            tag.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Tag", tagId);

            // Removal is validated by the resource first, so RemoveTag only runs on a request the
            // entity has accepted.
            var validResult = resource.ValidateRemoveTag(tag);
            validResult.ThrowBusinessExceptionIfError();
            resource.RemoveTag(tag);
            _unitOfWork.Commit();
        }

        public void AddCompetency(int resourceId, int competencyId)
        {
            var resource = _resourceRepository.GetResourceById(resourceId);
            resource.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Resource", resourceId);
            // Competencies are loaded through the repository's Get. A null result is still turned
            // into DATA_NOT_FOUND.
            var competency = _competencyRepository.Get(competencyId);
            competency.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Competency", competencyId);

            // ValidateAddCompetency runs before the link is made, so an error stops the method
            // before AddCompetency and Commit.
            var validResult = resource.ValidateAddCompetency(competency);
            validResult.ThrowBusinessExceptionIfError();
            resource.AddCompetency(competency);
            _unitOfWork.Commit();
        }

        public void RemoveCompetency(int resourceId, int competencyId)
        {
            var resource = _resourceRepository.GetResourceById(resourceId);
            resource.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Resource", resourceId);
            var competency = _competencyRepository.Get(competencyId);
            competency.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Competency", competencyId);

            // The same validate-then-mutate order applies to unlinking a competency.
            var validResult = resource.ValidateRemoveCompetency(competency);
            validResult.ThrowBusinessExceptionIfError();
            resource.RemoveCompetency(competency);
            _unitOfWork.Commit();
        }

        public ResourceDTO CreateResource(ShortResourceDTO resourceDTO)
        {
            resourceDTO.ThrowArgumentExceptionIfNull("resourceDTO");
            // A new resource must have no Id and must name a project. The Id guard runs first, so
            // a DTO with both an Id and no project fails on Id.
            resourceDTO.Id.ThrowArgumentExceptionIfNotNull("Id");
            resourceDTO.ProjectId.ThrowArgumentExceptionIfNull("ProjectId");

            var resource = _resourceAdapter.CreateResource(resourceDTO);
            // The adapter-built resource is validated before Commit. An error throws and nothing
            // is committed.
            var validResult = resource.Validate();
            validResult.ThrowBusinessExceptionIfError();
            _unitOfWork.Commit();
            return _resourceAdapter.CreateResourceDTO(resource);
        }

        public void CreateOrUpdateExtProp(int resourceId, string key, string value)
        {
            key.ThrowArgumentExceptionIfNull("key");
            // Both key and value are required. The resource method then handles the key, and no
            // separate Validate step runs before it.
            value.ThrowArgumentExceptionIfNull("value");

            var resource = _resourceRepository.GetResourceById(resourceId);
            resource.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Resource", resourceId);
            resource.CreateOrUpdateExtProp(key, value);
            _unitOfWork.Commit();
        }

        public void DeleteExtProp(int resourceId, string key)
        {
            key.ThrowArgumentExceptionIfNull("key");

            var resource = _resourceRepository.GetResourceById(resourceId);
            resource.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Resource", resourceId);

            // ValidateDeleteExtProp lets the resource refuse the key before DeleteExtProp changes
            // anything.
            var validResult = resource.ValidateDeleteExtProp(key);
            validResult.ThrowBusinessExceptionIfError();
            resource.DeleteExtProp(key);
            _unitOfWork.Commit();
        }

    }
}
