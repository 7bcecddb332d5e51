/*
 * Holds one named configuration value tied to a project and checks its required fields. Validate
 * gathers every failed rule into a single ValidationResult rather than stopping at the first one.
 */
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;
using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Structure.AppConfigurationBlock
{
    public class AppConfiguration : Entity<AppConfiguration>
    {
        public virtual string Code { get; set; }

        public virtual string Label { get; set; }

        public virtual string Description { get; set; }

        public virtual string Value { get; set; }
        public virtual int ProjectId { get; set; }

        public AppConfiguration() : base() {

        }

        public ValidationResult Validate() {
            ValidationResult validationResult = new ValidationResult();
            if (Code == null) {
                validationResult.AddError("Code missing");
            }
            if (Label == null) {
                validationResult.AddError("Label missing");
            }
            // Only negative ids fail here, so a ProjectId of 0, the default for a new instance,
            // passes validation.
            if (ProjectId < 0) {
                validationResult.AddError("projectId missing");
            }
            return validationResult;

        }

    }
}
