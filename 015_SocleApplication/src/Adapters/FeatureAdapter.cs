/*
 * Maps Feature entities to DTOs and back, and builds FeatureSearch criteria. CreateFeature takes a
 * new entity from the repository and sets Code and ProjectId once. It then applies UpdateFeature,
 * which edits also use, so only Description, Label and Enabled change after creation. Page results
 * are mapped item by item, with the page's Count copied over rather than counted from Items.
 */
using System.Linq;
using Seedwork.CrossCutting.Extensions;
using Seedwork.DomainModel.Specifications;
using Socle.Contract;
using Socle.Contract.FeatureBlock;
using Socle.DomainModel.Structure.FeatureBlock;

namespace Socle.Application.Adapters
{
    public class FeatureAdapter
    {
        private readonly IFeatureRepository _featureRepository;
        public FeatureAdapter(IFeatureRepository featureRepository)
        {
            _featureRepository = featureRepository;
        }

        public FeatureDTO CreateFeatureDTO(Feature entity)
        {
            return new FeatureDTO()
            {
                Code = entity.Code,
                Description = entity.Description,
                Id = entity.Id,
                Label = entity.Label,
                ProjectId = entity.ProjectId,
                Enabled = entity.Enabled
            };
        }

        public PagingDTO<FeatureDTO> CreatePagingFeatureDTO(IPageResult<Feature> entities)
        {
            return new PagingDTO<FeatureDTO>()
            {
                Count = entities.Count.Value,
                Items = entities.Items.Select(g => CreateFeatureDTO(g)).ToList()
            };
        }

        public Feature CreateFeature(FeatureDTO dto)
        {
            Feature entity = _featureRepository.CreateFeature();

            entity.Code = dto.Code.TrimOrNull();
            // ProjectId is assigned directly, not read through .Value as in
            // AppConfigurationAdapter.
            entity.ProjectId = dto.ProjectId;

            return UpdateFeature(dto, entity);
        }

        /// <summary>
        /// Null Ascending becomes false.
        /// </summary>
        public FeatureSearch CreateFeatureSearch(FeatureSearchDTO dto)
        {
            var search = new FeatureSearch
            {
                Code = dto.Code.TrimOrNull(),
                Match = dto.Match,
                Ascending = dto.Ascending == true,
                PageIndex = dto.PageIndex,
                PageSize = dto.PageSize,
                SortingPropertyName = dto.SortingPropertyName.TrimOrNull(),
                ProjectId = dto.ProjectId,
            };

            return search;
        }

        /// <summary>
        /// All three fields are overwritten from the DTO on every edit, so callers must send the
        /// current values of any they do not mean to change; the same entity instance is returned.
        /// </summary>
        public Feature UpdateFeature(FeatureDTO dto, Feature entity)
        {
            entity.Description = dto.Description.TrimOrNull();
            entity.Label = dto.Label.TrimOrNull();
            entity.Enabled = dto.Enabled;
            return entity;
        }

    }
}
