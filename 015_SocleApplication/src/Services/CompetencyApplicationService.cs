/*
 * Serves a project's competencies as culture-specific DTOs and writes changes back through the
 * repository, the adapter and the unit of work. Reads go to the repository, either by id or by a
 * search specification on project and external id, and each entity is passed to
 * CompetencyAdapter.DTO with the requested culture. Writes let the adapter create or change
 * entities and validate them, so a business error throws before Commit runs. Save and Delete read
 * the competency back after committing to build their results.
 */
using Seedwork.DomainModel.Specifications;
using Socle.Contract.CompetencyBlock;
using Socle.DomainModel.Structure.CompetencyBlock;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Seedwork.Infrastructure.Data;
using Seedwork.DomainModel.Business;
using Socle.Application.Adapters;
using Socle.Contract.ProjectBlock;
using Socle.DomainModel.Translation.EntityTranslationBlock;
using Socle.Contract.EntityTranslationBlock;

namespace Socle.Application.Services
{
    public class CompetencyApplicationService : ICompetencyService
    {
        #region Private properties
        private readonly ICompetencyRepository _repository;
        private readonly CompetencyAdapter _adapter;
        private readonly IUnitOfWork _unitOfWork;
        #endregion

        #region Constructor
        public CompetencyApplicationService(ICompetencyRepository competencyRepository, CompetencyAdapter competencyAdapter, IUnitOfWork unitOfWork)
        {
            _repository = competencyRepository;
            _adapter = competencyAdapter;
            _unitOfWork = unitOfWork;
        }
        #endregion

        #region Constructor visiteur
        /// <summary>
        /// Builds its own CompetencyAdapter over the same repository instead of receiving one, so
        /// the adapter and the service share that repository.
        /// </summary>
        public CompetencyApplicationService(ICompetencyRepository competencyRepository, IUnitOfWork unitOfWork)
        {
            _repository = competencyRepository;
            _adapter = new CompetencyAdapter(competencyRepository);
            _unitOfWork = unitOfWork;
        }
        #endregion

        #region Public methods
        public IEnumerable<CompetencyDTO> GetAll(int projectId, string culture)
        {
            var query = _repository.Search(CompetencySpecification.SearchCompetency(new CompetencySearch() { ProjectId = projectId }));
            // Select is deferred, so each entity is mapped to a DTO only when the caller
            // enumerates the result.
            return query.Select(x => _adapter.DTO(x, culture));
        }

        public CompetencyDTO Get(int id, string culture)
        {
            var entity = _repository.Get(id);
            return _adapter.DTO(entity, culture);
        }

        public CompetencyDTO Get(int projectId, string externalId, string culture)
        {
            var spec = CompetencySpecification.SearchCompetency(new CompetencySearch() { ProjectId = projectId,ExternalId = externalId});
            var query = _repository.Search(spec);
            return _adapter.DTO(query.FirstOrDefault(), culture);
        }

        /// <summary>
        /// True only when another competency in the project already uses externalId; a match whose
        /// Id equals id is the competency being edited and does not count. Example: if competency 7
        /// holds the external id, Exist(p, x, 7) is false and Exist(p, x, 0) is true.
        /// </summary>
        public bool Exist(int projectId, string externalId, int id)
        {
            var entity = Get(projectId, externalId, null);
            if (entity == null || entity.Id.Value == id)
                return false;
            return true;
        }
        public bool Delete(int id)
        {
            _repository.Delete(id);
            _unitOfWork.Commit();
            // Reads the competency back after the commit, and the result is true when that read
            // yields null.
            return Get(id, null) == null;
        }

        public void SaveTranslations(int id, string culture, string label, string description)
        {
            // Translations may be null, and ?. turns that case into no match, which takes the add
            // branch.
            var existing = this.Get(id, culture).Translations?.Where(x => x.Culture == culture).FirstOrDefault();
            if (existing == null)
            {
                //Add translation
                var entity = (EntityTranslation)_adapter.CreateTranslation(id, culture, label, description);
                entity.Validate().ThrowBusinessExceptionIfError();
                _unitOfWork.Commit();
            }
            else
            {
                //Update translation
                var entity = (EntityTranslation)_adapter.UpdateTranslation(id, culture, label, description);
                entity.Validate().ThrowBusinessExceptionIfError();
                _unitOfWork.Commit();
            }            
        }

        public CompetencyDTO Save(CompetencyDTO dto)
        {
            Competency entity = null;
            //Add
            if (dto.Id == null || ((dto.Id.HasValue) && dto.Id.Value == 0))
            {
                entity = _adapter.Add(dto);
                entity.Validate().ThrowBusinessExceptionIfError();
                _unitOfWork.Commit();
            }
            else //Update
            {
                entity = _repository.Get(dto.Id.Value);
                _adapter.Update(entity, dto);
                entity.Validate().ThrowBusinessExceptionIfError();
                _unitOfWork.Commit();
            }
            // Reads back after the commit with a null culture, so the returned DTO reflects what
            // was stored.
            return Get(entity.Id, null);
        }
        #endregion

    }
}
