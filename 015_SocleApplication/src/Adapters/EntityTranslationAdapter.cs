using Socle.Contract.EntityTranslationBlock;
using Socle.DomainModel.Translation.EntityTranslationBlock;

namespace Socle.Application.Adapters
{
    /// <summary>
    /// Manage conversion between entities and DTO for all entity translation.
    /// </summary>
    public class EntityTranslationAdapter
    {
        /// <summary>
        /// Create a new EntityTranslationDTO from entity.
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public EntityTranslationDTO DTO(EntityTranslation entity)
        {
            // A null entity maps to a null DTO rather than throwing, so optional translations can
            // be passed straight through.
            return entity == null ? null : new EntityTranslationDTO()
            {
                Id = entity.Id,
                Label = entity.Label,
                Description = entity.Description,
                Culture = entity.Culture
            };
        }
    }
}
