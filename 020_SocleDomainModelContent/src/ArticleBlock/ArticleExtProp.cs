/*
 * Key/value row attached to an Article, whose text goes into Value when it fits in 255 characters
 * and into LongValue otherwise.
 */
using System;

using Seedwork.DomainModel.Entities;
using Seedwork.DomainModel.Business;
using Socle.DomainModel.Core.ProjectBlock;

namespace Socle.DomainModel.Content.ArticleBlock
{
    public class ArticleExtProp : Entity<ArticleExtProp>
    {
        public virtual Article Article { get; set; }
        public virtual Int32? ArticleId { get; set; }
        public virtual String Key { get; set; }
        public virtual String Value { get; set; }
        public virtual String LongValue { get; set; }

        public ArticleExtProp()
        { }

        /// <summary>
        /// Requires at least one of Value or LongValue and rejects a Value longer than 255
        /// characters, matching the split SetValue makes.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult validation = new ValidationResult();

            if (!this.ArticleId.HasValue)
                validation.AddError("ArticleId missing");
            if (this.Key == null)
                validation.AddError("Key missing");
            if (Value == null && LongValue == null)
                validation.AddError("Value or LongValue missing");
            if (Value != null && Value.Length > 255)
                validation.AddError("Value too long");

            return validation;
        }

        /// <summary>
        /// Fills one column and clears the other: a 255-character string lands in Value, while a
        /// 300-character one goes to LongValue and leaves Value null.
        /// </summary>
        public void SetValue(string value)
        {
            Value = value.Length <= 255 ? value : null;
            LongValue = value.Length <= 255 ? null : value;
        }
    }
}
