/*
 * Serves features to callers as DTOs and applies DTO changes back to feature entities. Reads go
 * repository, then null check raising DATA_NOT_FOUND, then adapter mapping. Searches and paging
 * turn the search DTO into a FeatureSpecification before querying. Create and update map onto an
 * entity, run Validate, and commit through the shared unit of work only when validation passes.
 */
using System.Collections.Generic;
using System.Linq;
using Socle.Application.Adapters;
using Socle.Contract;
using Socle.Contract.FeatureBlock;
using Socle.DomainModel.Structure.FeatureBlock;
using Seedwork.Infrastructure.Data;
using Seedwork.CrossCutting.Extensions;
using Seedwork.DomainModel.Business;

namespace Socle.Application.Services
{
    public class FeatureApplicationService : IFeatureService
    {

        #region Constructeurs

        public FeatureApplicationService(IFeatureRepository featureRepository, FeatureAdapter featureAdapter, IUnitOfWork unitOfWork)
        {
            _featureRepository = featureRepository;
            _featureAdapter = featureAdapter;
            _unitOfWork = unitOfWork;
        }

        #endregion

        #region Membres

        private readonly IFeatureRepository _featureRepository;
        private readonly FeatureAdapter _featureAdapter;
        private readonly IUnitOfWork _unitOfWork;
        #endregion
        
        

        /// <summary>
        /// Unlike the configuration lookup, a feature is found by its code alone, and no project id
        /// is passed.
        /// </summary>
        public FeatureDTO GetFeatureByCode(string featureCode)
        {
            var resultDb = _featureRepository.GetFeatureByCode(featureCode);
            resultDb.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Feature", featureCode);
            
            var resultDTO =_featureAdapter.CreateFeatureDTO(resultDb);
            return resultDTO;
        }

        public FeatureDTO GetFeatureById(int featureId)
        {
            var resultDb = _featureRepository.GetFeatureById(featureId);
            resultDb.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Feature", featureId);
            var resultDTO = _featureAdapter.CreateFeatureDTO(resultDb);
            return resultDTO;
        }

        /// <summary>
        /// The repository returns one page for the specification, and the adapter converts it into
        /// a PagingDTO of feature DTOs.
        /// </summary>
        public PagingDTO<FeatureDTO> PaginateFeature(FeatureSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            var spec = FeatureSpecification.SearchFeature(_featureAdapter.CreateFeatureSearch(searchDTO));

            var pagedDb = _featureRepository.PaginateFeature(spec);
            var pagedDTO = _featureAdapter.CreatePagingFeatureDTO(pagedDb);
            return pagedDTO;
        }

        public IEnumerable<FeatureDTO> SearchFeature(FeatureSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            var spec = FeatureSpecification.SearchFeature(_featureAdapter.CreateFeatureSearch(searchDTO));
            // The Select is not materialised. The adapter mapping therefore runs lazily, again on
            // every enumeration of the returned sequence by the caller.
            return _featureRepository.SearchFeature(spec).Select(m => _featureAdapter.CreateFeatureDTO(m));
        }

        public IEnumerable<FeatureDTO> GetByProjectId(int projectId)
        {
            // ToList runs the repository query once, here. The mapping that follows stays deferred
            // and reruns each time the result is enumerated.
            var ret = _featureRepository.GetFeaturesByProjectId(projectId).ToList();
            return ret.Select(m => _featureAdapter.CreateFeatureDTO(m));
        }

        public FeatureDTO CreateFeature(FeatureDTO featureDTO)
        {
            featureDTO.ThrowArgumentExceptionIfNull("FeatureDTO");
            // A new feature must only lack an Id. No ProjectId guard is applied here, unlike
            // configuration entries and resources.
            featureDTO.Id.ThrowArgumentExceptionIfNotNull("Id");

            var feature = _featureAdapter.CreateFeature(featureDTO);
            var validResult = feature.Validate();
            // A validation error throws at this point, so Commit below runs only for a valid
            // feature.
            validResult.ThrowBusinessExceptionIfError();
            _unitOfWork.Commit();
            return _featureAdapter.CreateFeatureDTO(feature);
        }

        public void UpdateFeature(FeatureDTO featureDTO)
        {
            featureDTO.ThrowArgumentExceptionIfNull("featureDTO");
            featureDTO.Id.ThrowArgumentExceptionIfNull("Id");
            // Id.Value cannot throw, because the null guard on Id runs just before.
            var feature = _featureRepository.GetFeatureById(featureDTO.Id.Value);
            feature.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Feature", featureDTO.Id);

            // The DTO is copied onto the tracked entity in place. A failed validation leaves that
            // in-memory change uncommitted.
            _featureAdapter.UpdateFeature(featureDTO, feature);
            var validResult = feature.Validate();
            validResult.ThrowBusinessExceptionIfError();

            _unitOfWork.Commit();
        }
    }
}
