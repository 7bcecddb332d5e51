/*
 * Describes a per-project feature with a code, a label and an Enabled flag. Validate reports every
 * missing piece in one ValidationResult.
 */
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;

namespace Socle.DomainModel.Structure.FeatureBlock
{
    public class Feature: Entity<Feature>
    {
        public virtual string Code { get; set; }

        public virtual string Label { get; set; }

        public virtual string Description { get; set; }

        public virtual bool Enabled { get; set; }

        public virtual int ProjectId { get; set; }

        public Feature() : base() { 
        }

        public ValidationResult Validate() {
            ValidationResult validationResult = new ValidationResult();

            // ProjectId is a plain int, so an unset value is 0 and fails this check, as does any
            // negative id.
            if (ProjectId <= 0)
            {
                validationResult.AddError("Project Id must be defined");
            }

            if (Code == null)
            {
                validationResult.AddError("Code missing");
            }

            if (Label == null)
            {
                validationResult.AddError("Label missing");
            }

            return validationResult;
        }
    }
}
