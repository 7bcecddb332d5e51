/*
 * Holds one culture-specific label and description for an entity, and validates it by requiring a
 * non-blank culture.
 */
using Seedwork.DomainModel.Business;

namespace Socle.DomainModel.Translation.EntityTranslationBlock
{
    public class EntityTranslation
    {
        public virtual int? Id { get; set; }
        public virtual int EntityId { get; set; }
        public virtual string Culture { get; set; }
        public virtual string Label { get; set; }
        public virtual string Description { get; set; }

        public ValidationResult Validate()
        {
            ValidationResult validationResult = new ValidationResult();
            // A culture made only of whitespace counts as missing, while Label and Description are
            // not checked, so an empty label still passes.
            if(string.IsNullOrWhiteSpace(this.Culture))
            {
                validationResult.AddError("Culture missing");
            }
            return validationResult;
        }

    }
}
