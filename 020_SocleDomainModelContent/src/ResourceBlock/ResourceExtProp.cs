/*
 * Key/value row attached to a Resource; text of up to 255 characters sits in Value, and longer
 * text in LongValue.
 */
using System;

using Seedwork.DomainModel.Entities;
using Seedwork.DomainModel.Business;

namespace Socle.DomainModel.Content.ResourceBlock
{
    public class ResourceExtProp : Entity<ResourceExtProp>
    {
        public virtual Resource Resource { set; get; }
        public virtual Int32? ResourceId { set; get; }
        public virtual String Key { set; get; }
        public virtual String Value { set; get; }
        public virtual String LongValue { set; get; }

        public ResourceExtProp()
        { }

        /// <summary>
        /// Accepts a row if either column is filled and Value stays within 255 characters, which
        /// any row written by SetValue meets.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult validation = new ValidationResult();

            if (!this.ResourceId.HasValue)
                validation.AddError("ResourceId missing");
            if (this.Key == null)
                validation.AddError("Key missing");
            if (Value == null && LongValue == null)
                validation.AddError("Value or LongValue missing");
            if (Value != null && Value.Length > 255)
                validation.AddError("Value too long");

            return validation;
        }

        /// <summary>
        /// Exactly one column ends up non-null: 200 characters go to Value, and 256 go to
        /// LongValue.
        /// </summary>
        public void SetValue(string value)
        {
            Value = value.Length <= 255 ? value : null;
            LongValue = value.Length <= 255 ? null : value;
        }
    }
}
