/*
 * Link row between a resource and a tag, created by Resource.AddTag with both ids and references
 * set.
 */
using System;

using Seedwork.DomainModel.Entities;
using Seedwork.DomainModel.Business;
using Socle.DomainModel.Structure.TagBlock;

namespace Socle.DomainModel.Content.ResourceBlock
{
    public class ResourceTag : Entity<ResourceTag>
    {
        public virtual Resource Resource { set; get; }
        public virtual Int32? ResourceId { set; get; }

        public virtual Tag Tag { set; get; }
        public virtual Int32? TagId { set; get; }

        public ResourceTag()
        { }

        /// <summary>
        /// Checks only the two ids and reports both when both are missing; the references are not
        /// checked.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult validation = new ValidationResult();

            if (!this.ResourceId.HasValue)
                validation.AddError("ResourceId missing");
            if (!this.TagId.HasValue)
                validation.AddError("TagId missing");

            return validation;
        }
    }
}
