/*
 * Link row between a resource and a competency, with the date it was made; Resource.AddCompetency
 * creates it, and Validate requires both ids and the date.
 */
using System;

using Seedwork.DomainModel.Entities;
using Seedwork.DomainModel.Business;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Structure.CompetencyBlock;

namespace Socle.DomainModel.Content.ResourceBlock
{
    public class ResourceCompetency : Entity<ResourceCompetency>
    {
        public virtual Int32? ResourceId { set; get; }
        public virtual Resource Resource { set; get; }

        public virtual Int32? CompetencyId { set; get; }
        public virtual Competency Competency { set; get; }

        public virtual DateTime? CreationDate { set; get; }

        public ResourceCompetency()
        { }

        /// <summary>
        /// All three checks run, so every missing field is reported at once; the navigation
        /// references are not checked.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult validation = new ValidationResult();

            if (!this.CreationDate.HasValue)
                validation.AddError("CreationDate missing");
            if (!this.ResourceId.HasValue)
                validation.AddError("ResourceId missing");
            if (!this.CompetencyId.HasValue)
                validation.AddError("CompetencyId missing");

            return validation;
        }
    }
}
