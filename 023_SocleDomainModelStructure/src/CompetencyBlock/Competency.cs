/*
 * Represents a project-scoped competency together with its translations. Validate collects all
 * failures into one ValidationResult.
 */
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;
using Socle.DomainModel.Translation.EntityTranslationBlock;
using System;
using System.Collections.Generic;

namespace Socle.DomainModel.Structure.CompetencyBlock
{
    public class Competency : Entity<Competency>
    {
        public virtual string Label { get; set; }

        public virtual DateTime? CreationDate { get; set; }

        public virtual string Description { get; set; }

        public virtual int? ProjectId { get; set; }

        public virtual string ExternalId { get; set; }

        public virtual ICollection<CompetencyTranslation> Translations { get; set; }

        public Competency() : base()
        {

        }

        public ValidationResult Validate()
        {
            ValidationResult validationResult = new ValidationResult();

            // The only date rule is that CreationDate is not null; no range is checked.
            if (CreationDate == null)
            {
                validationResult.AddError("CreationDate missing");
            }

            // Null and any value at or below zero both count as missing: 0 or -3 fail, while 1
            // passes.
            if (ProjectId == null || (ProjectId != null && ProjectId <= 0))
            {
                validationResult.AddError("ProjectId missing");
            }

            return validationResult;
        }
    }
}
