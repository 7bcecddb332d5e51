/*
 * Article entity whose nullable fields stay unset until filled, with Validate gathering every
 * missing required field into one ValidationResult rather than stopping at the first. Extra
 * key/value properties live in ExtProps and are matched by Key. ValidateDeleteExtProp checks that
 * a key exists, CreateOrUpdateExtProp adds, rewrites or drops an entry, and DeleteExtProp detaches
 * one and hands it back, so ArticleDomainService can pass it to the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Seedwork.DomainModel.Entities;
using Seedwork.DomainModel.Business;
using Socle.DomainModel.Core.ProjectBlock;

namespace Socle.DomainModel.Content.ArticleBlock
{
    public class Article : Entity<Article>
    {
        public virtual Int32? ProjectId { set; get; }
        public virtual Project Project { set; get; }

        public virtual Int32? AuthorId { set; get; } 
        public virtual ProjectMember Author { set; get; } 

        public virtual String Title { set; get; }
        public virtual String ExternalId { set; get; }

        public virtual String Content { set; get; }

        public virtual DateTime? CreationDate { set; get; }
        public virtual DateTime? UpdateDate { set; get; }
        public virtual String NotificationType { set; get; }
        public virtual Int32? NotificationId { set; get; }
        public virtual String Illustration { set; get; }

        public virtual Int32? MessageType { set; get; }
        public virtual Boolean? IsMission { set; get; }
        public virtual Int32? ParentId { set; get; }
        public virtual Boolean? AllowComments { set; get; }
        
        public virtual ICollection<ArticleExtProp> ExtProps { set; get; }

        public Article()
        { }

        /// <summary>
        /// Checks ProjectId, AuthorId, CreationDate, NotificationType and AllowComments; an empty
        /// NotificationType string passes, and only null is reported.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult validation = new ValidationResult();

            if (!this.ProjectId.HasValue)
                validation.AddError("ProjectId missing");
            if (!this.AuthorId.HasValue)
                validation.AddError("AuthorId missing");
            if (!this.CreationDate.HasValue)
                validation.AddError("CreationDate missing");
            if (this.NotificationType == null)
                validation.AddError("NotificationType missing");
            if (!this.AllowComments.HasValue)
                validation.AddError("AllowComments missing");

            return validation;
        }

        /// <summary>
        /// Reports an error when no ExtProps entry has this key, so a caller can check before
        /// removing one.
        /// </summary>
        public ValidationResult ValidateDeleteExtProp(String key)
        {
            ValidationResult validation = new ValidationResult();

            if (!this.ExtProps.Any(extprop => extprop.Key == key)) 
                validation.AddError("ExtProps key not exists");

            return validation;
        }

        /// <summary>
        /// A new key is added with its back-references set to this article. For an existing key, a
        /// non-null value is rewritten and null removes the entry through DeleteExtProp. Example:
        /// value 42 stores the string "42" in Value via SetValue.
        /// </summary>
        public void CreateOrUpdateExtProp(String key, Object value)
        {
            ArticleExtProp extProp = this.ExtProps.FirstOrDefault(extprop => extprop.Key == key);

            if (extProp == null)
            {
                extProp = new ArticleExtProp();
                extProp.Key = key;
                extProp.SetValue(value.ToString());
                extProp.ArticleId = this.Id;
                extProp.Article = this;
                this.ExtProps.Add(extProp);
            }
            else
            {
                if (value != null)
                    extProp.SetValue(value.ToString());
                else
                    this.DeleteExtProp(key);
            }
        }

        /// <summary>
        /// Detaches the first entry with this key from ExtProps and returns it; deleting it from
        /// storage is left to the caller.
        /// </summary>
        internal ArticleExtProp DeleteExtProp(String key)
        {
            ArticleExtProp extProp = this.ExtProps.FirstOrDefault(extprop => extprop.Key == key);
            this.ExtProps.Remove(extProp);

            return extProp;
        }
    }
}
