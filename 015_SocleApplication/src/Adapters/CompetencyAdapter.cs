using Seedwork.CrossCutting.Extensions;
using Socle.Contract.CompetencyBlock;
using Socle.DomainModel.Structure.CompetencyBlock;

using System;

namespace Socle.Application.Adapters
{
    /// <summary>
    /// Manage conversion between entities and DTO for all competency entities.
    /// </summary>
    public class CompetencyAdapter
    {
        private readonly ICompetencyRepository _competencyRepository;

        public CompetencyAdapter(ICompetencyRepository competencyRepository)
        {
            _competencyRepository = competencyRepository;
        }

        /// <summary>
        /// Create a new CompetencyDTO.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public CompetencyDTO DTO(Competency entity, string culture)
        {
            // The culture argument is not used; the label and description are always taken from
            // the entity itself.
            return entity == null ? null : new CompetencyDTO()
            {
                Id = entity.Id,
                ExternalId = entity.ExternalId,
                Description = entity.Description,
                Label = entity.Label,
                ProjectId = entity.ProjectId,
                CreationDate = entity.CreationDate
            };
        }

        /// <summary>
        /// Create a new Competency.
        /// </summary>
        /// <param name="dto"></param>
        public Competency Create(CompetencyDTO dto)
        {
            // The entity comes from the repository's factory, and its project and creation date
            // are set only here; Update never changes them.
            Competency entity = _competencyRepository.Create();
            entity.ProjectId = dto.ProjectId;
            // The creation date is taken from the local server clock, not from UTC.
            entity.CreationDate = DateTime.Now;
            return (Update(entity, dto));
        }

        /// <summary>
        /// Add a new Competency.
        /// </summary>
        /// <param name="dto"></param>
        public Competency Add(CompetencyDTO dto)
        {
            // Unlike Create, only the project and creation date are taken from the DTO; the label,
            // description and external id stay unset.
            Competency entity = new Competency()
            {
                ProjectId = dto.ProjectId,
                CreationDate = DateTime.Now
            };
            return _competencyRepository.Add(entity);
        }

        /// <summary>
        /// Update a competency.
        /// </summary>
        /// <param name="entity">Entity to update.</param>
        /// <param name="dto">DTO for update.</param>
        /// <returns></returns>
        public Competency Update(Competency entity, CompetencyDTO dto)
        {
            // Text fields are trimmed, and blank values are stored as null.
            entity.Description = dto.Description.TrimOrNull();
            entity.Label = dto.Label.TrimOrNull();
            entity.ExternalId = dto.ExternalId.TrimOrNull();
            return entity;
        }

        /// <summary>
        /// Create a new translation.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="culture"></param>
        /// <param name="label"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public CompetencyTranslation CreateTranslation(int id, string culture, string label, string description)
        {
            // The object returned by the repository is discarded; the translation that is returned
            // is a separate instance built by UpdateTranslation.
            _competencyRepository.CreateTranslation();
            return UpdateTranslation(id, culture, label, description);
        }

        /// <summary>
        /// Update a translation.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="culture"></param>
        /// <param name="label"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public CompetencyTranslation UpdateTranslation(int id, string culture, string label, string description)
        {
            CompetencyTranslation translate = new CompetencyTranslation();
            translate.EntityId = id;
            translate.Culture = culture;
            translate.Description = description;
            translate.Label = label;
            return translate;
        }
    }
}
