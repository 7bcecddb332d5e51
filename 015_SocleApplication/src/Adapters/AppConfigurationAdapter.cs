/*
 * Maps AppConfiguration entities to DTOs and back, and builds search criteria from search DTOs. A
 * new entity comes from the repository's factory method and gets Code and ProjectId once. It then
 * goes through UpdateAppConfiguration, which edits also use, so only Description, Label and Value
 * change after creation. Outgoing mapping copies fields as they are, and page results are mapped
 * item by item. Incoming strings go through TrimOrNull.
 */
using System.Linq;
using Seedwork.CrossCutting.Extensions;
using Seedwork.DomainModel.Specifications;
using Socle.Contract;
using Socle.Contract.AppConfigurationBlock;
using Socle.DomainModel.Structure.AppConfigurationBlock;

namespace Socle.Application.Adapters
{
    public class AppConfigurationAdapter
    {
        private readonly IAppConfigurationRepository _appConfigurationRepository;
        public AppConfigurationAdapter(IAppConfigurationRepository appConfigurationRepository)
        {
            _appConfigurationRepository = appConfigurationRepository;
        }

        public AppConfigurationDTO CreateAppConfigurationDTO(AppConfiguration entity)
        {
            return new AppConfigurationDTO()
            {
                Code = entity.Code,
                Description = entity.Description,
                Id = entity.Id,
                Label = entity.Label,
                Value = entity.Value,
                ProjectId = entity.ProjectId
            };
        }

        /// <summary>
        /// Count is copied from the page result rather than counted from Items, so the two can
        /// differ.
        /// </summary>
        public PagingDTO<AppConfigurationDTO> CreatePagingAppConfigurationDTO(IPageResult<AppConfiguration> entities)
        {
            return new PagingDTO<AppConfigurationDTO>()
            {
                Count = entities.Count.Value,
                Items = entities.Items.Select(g => CreateAppConfigurationDTO(g)).ToList()
            };
        }

        public AppConfiguration CreateAppConfiguration(AppConfigurationDTO dto)
        {
            AppConfiguration entity = _appConfigurationRepository.CreateAppConfiguration();

            entity.Code = dto.Code.TrimOrNull();
            // ProjectId is read through .Value, so a DTO used for creation must carry a project
            // id; later edits never change it.
            entity.ProjectId = dto.ProjectId.Value;

            return UpdateAppConfiguration(dto, entity);
        }

        public AppConfigurationSearch CreateAppConfigurationSearch(AppConfigurationSearchDTO dto)
        {
            var search = new AppConfigurationSearch
            {
                Code = dto.Code.TrimOrNull(),
                Match = dto.Match,
                Ascending = dto.Ascending == true,
                PageIndex = dto.PageIndex,
                PageSize = dto.PageSize,
                ProjectId = dto.ProjectId,
                SortingPropertyName = dto.SortingPropertyName.TrimOrNull(),
            };

            return search;
        }

        /// <summary>
        /// Applies only the editable fields to an existing entity and returns that same instance,
        /// so creation and later edits share one path.
        /// </summary>
        public AppConfiguration UpdateAppConfiguration(AppConfigurationDTO dto, AppConfiguration entity)
        {
            entity.Description = dto.Description.TrimOrNull();
            entity.Label = dto.Label.TrimOrNull();
            entity.Value = dto.Value.TrimOrNull();
            
            return entity;
        }

    }
}
