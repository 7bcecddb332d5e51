/*
 * Exposes application configuration entries to callers as DTOs and takes DTOs back for creation
 * and update. Every read loads from the repository, turns a null result into a DATA_NOT_FOUND
 * business exception, and maps the entity through the adapter. Searches first turn the search DTO
 * into a specification. Both writes follow one order: argument guards, adapter mapping onto an
 * entity, domain Validate, then one Commit on the shared unit of work. A validation error
 * therefore throws before anything is committed.
 */
using System.Collections.Generic;
using System.Linq;
using Socle.Application.Adapters;
using Socle.Contract;
using Socle.Contract.AppConfigurationBlock;
using Socle.DomainModel.Structure.AppConfigurationBlock;
using Seedwork.Infrastructure.Data;
using Seedwork.CrossCutting.Extensions;
using Seedwork.DomainModel.Business;

namespace Socle.Application.Services
{
    public class AppConfigurationApplicationService : IAppConfigurationService
    {

        #region Constructeurs

        /// <summary>
        /// The unit of work injected here is the only commit point for both write methods of this
        /// service.
        /// </summary>
        public AppConfigurationApplicationService(IAppConfigurationRepository appConfigurationRepository, AppConfigurationAdapter appConfigurationAdapter, IUnitOfWork unitOfWork)
        {
            _appConfigurationRepository = appConfigurationRepository;
            _appConfigurationAdapter = appConfigurationAdapter;
            _unitOfWork = unitOfWork;
        }

        #endregion

        #region Membres

        private readonly IAppConfigurationRepository _appConfigurationRepository;
        private readonly AppConfigurationAdapter _appConfigurationAdapter;
        private readonly IUnitOfWork _unitOfWork;
        #endregion
        
        

        /// <summary>
        /// The lookup uses both the code and the project id, but the not-found exception carries
        /// only the code as detail.
        /// </summary>
        public AppConfigurationDTO GetAppConfigurationByCode(string appConfigurationCode, int projectId)
        {
            var resultDb = _appConfigurationRepository.GetAppConfigurationByCode(appConfigurationCode, projectId);
            resultDb.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "AppConfiguration", appConfigurationCode);
            
            var resultDTO =_appConfigurationAdapter.CreateAppConfigurationDTO(resultDb);
            return resultDTO;
        }

        public AppConfigurationDTO GetAppConfigurationById(int appConfigurationId)
        {
            var resultDb = _appConfigurationRepository.GetAppConfigurationById(appConfigurationId);
            resultDb.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "AppConfiguration", appConfigurationId);
            var resultDTO = _appConfigurationAdapter.CreateAppConfigurationDTO(resultDb);
            return resultDTO;
        }

        /// <summary>
        /// This builds its specification the same way as SearchAppConfiguration. The repository
        /// returns a single page, which the adapter wraps into a PagingDTO.
        /// </summary>
        public PagingDTO<AppConfigurationDTO> PaginateAppConfiguration(AppConfigurationSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            var spec = AppConfigurationSpecification.SearchAppConfiguration(_appConfigurationAdapter.CreateAppConfigurationSearch(searchDTO));

            var pagedDb = _appConfigurationRepository.PaginateAppConfiguration(spec);
            var pagedDTO = _appConfigurationAdapter.CreatePagingAppConfigurationDTO(pagedDb);
            return pagedDTO;
        }

        public List<AppConfigurationDTO> SearchAppConfiguration(AppConfigurationSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            var spec = AppConfigurationSpecification.SearchAppConfiguration(_appConfigurationAdapter.CreateAppConfigurationSearch(searchDTO));
            // ToList runs the query and the mapping before the method returns, so the caller gets
            // a filled list rather than a deferred sequence.
            return _appConfigurationRepository.SearchAppConfiguration(spec).Select(m => _appConfigurationAdapter.CreateAppConfigurationDTO(m)).ToList();
        }

        public AppConfigurationDTO CreateAppConfiguration(AppConfigurationDTO appConfigurationDTO)
        {
            appConfigurationDTO.ThrowArgumentExceptionIfNull("appConfigurationDTO");
            // A new entry must name its project and must not carry an Id. For example, a DTO with
            // Id = 5 is rejected as an argument error before any mapping takes place.
            appConfigurationDTO.ProjectId.ThrowArgumentExceptionIfNull("ProjectId");
            appConfigurationDTO.Id.ThrowArgumentExceptionIfNotNull("Id");

            var appConfiguration = _appConfigurationAdapter.CreateAppConfiguration(appConfigurationDTO);
            // Validation runs on the mapped entity. When it reports an error, the business
            // exception ends the method and Commit is never reached.
            var validResult = appConfiguration.Validate();
            validResult.ThrowBusinessExceptionIfError();
            _unitOfWork.Commit();
            // The result is mapped from the entity after Commit rather than echoed from the input
            // DTO.
            return _appConfigurationAdapter.CreateAppConfigurationDTO(appConfiguration);
        }

        public void UpdateAppConfiguration(AppConfigurationDTO appConfigurationDTO)
        {
            appConfigurationDTO.ThrowArgumentExceptionIfNull("appConfigurationDTO");
            appConfigurationDTO.Id.ThrowArgumentExceptionIfNull("Id");
            // Id.Value cannot throw here, because the guard above rejects a null Id.
            var appConfiguration = _appConfigurationRepository.GetAppConfigurationById(appConfigurationDTO.Id.Value);
            appConfiguration.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "AppConfiguration", appConfigurationDTO.Id);

            // The adapter writes the DTO values onto the loaded entity in place. If Validate then
            // fails, the entity stays changed in memory, but Commit is skipped.
            _appConfigurationAdapter.UpdateAppConfiguration(appConfigurationDTO, appConfiguration);
            var validResult = appConfiguration.Validate();
            validResult.ThrowBusinessExceptionIfError();

            _unitOfWork.Commit();
        }
    }
}
