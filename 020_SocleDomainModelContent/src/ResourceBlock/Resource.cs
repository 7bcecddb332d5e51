/*
 * Resource entity that can form a tree through Ancestor and Descendants and carries tags,
 * competencies and extra key/value properties. Each Validate method only collects errors into a
 * ValidationResult, and the matching Add or Remove method does no checks of its own. Callers
 * therefore run ValidateAddTag before AddTag, ValidateRemoveTag before RemoveTag,
 * ValidateDeleteExtProp before DeleteExtProp, and so on. The Remove methods and DeleteExtProp use
 * First, which throws InvalidOperationException when nothing matches. Adding or removing the tag
 * whose label matches the configured special-issue tag also sets or drops the "specialissue" extra
 * property.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Linq;

using Seedwork.CrossCutting.Interfaces;
using Seedwork.DomainModel.Entities;
using Seedwork.DomainModel.Business;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Structure.TagBlock;
using Socle.DomainModel.Structure.CompetencyBlock;

namespace Socle.DomainModel.Content.ResourceBlock
{
    public class Resource : Entity<Resource>, ITreeHierarchy<Resource>
    {
        /// <summary>
        /// Read once from the SpecialIssueSysTag app setting when the class is first used; it is
        /// null when the setting is absent.
        /// </summary>
        public static string SPECIAL_ISSUE_SYSTAG = ConfigurationManager.AppSettings["SpecialIssueSysTag"];

        #region properties

        public virtual Int32? ProjectId { set; get; }
        public virtual Project Project { set; get; }

        public virtual Int32? AuthorId { set; get; } 
        public virtual ProjectMember Author { set; get; } 

        public virtual DateTime? CreationDate { set; get; }
        public virtual DateTime? UpdateDate { set; get; }
        public virtual String Title { set; get; }
        public virtual String Description { set; get; }
        public virtual Int32? ViewCount { set; get; }
        public virtual Int32? FavCount { set; get; }
        public virtual Int32? Vote { set; get; }
        public virtual Int32? VoteCount { set; get; }
        public virtual String Status { set; get; }
        public virtual Boolean? IsHighlighted { set; get; }
        public virtual Boolean? IsPublished { set; get; }
        public virtual String Illustration { set; get; }
        public virtual String ExternalId { set; get; }
        public virtual String ExtLink { set; get; }
        public virtual Int32? MediaId { set; get; }
        
        public virtual ICollection<ResourceTag> Tags { set; get; }
        public virtual ICollection<ResourceExtProp> ExtProps { set; get; }
        public virtual ICollection<ResourceCompetency> Competencies { set; get; }

        public virtual Int32? AncestorId { set; get; }
        public virtual Resource Ancestor { set; get; }
        public virtual ICollection<Resource> Descendants { set; get; }
        #endregion

        public Resource()
        { }

        #region methods

        /// <summary>
        /// Requires project, author, both dates, the view and favourite counts, and Vote;
        /// VoteCount, Title and Status are not checked.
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
            if (!this.UpdateDate.HasValue)
                validation.AddError("UpdateDate missing");
            if (!this.ViewCount.HasValue)
                validation.AddError("ViewCount missing");
            if (!this.FavCount.HasValue)
                validation.AddError("FavCount missing");
            if (!this.Vote.HasValue)
                validation.AddError("Vote missing");

            return validation;
        }

        /// <summary>
        /// This is the same existence check that DeleteExtProp relies on to avoid throwing.
        /// </summary>
        public ValidationResult ValidateDeleteExtProp(String key)
        {
            ValidationResult validation = new ValidationResult();

            if (!this.ExtProps.Any(extprop => extprop.Key == key)) 
                validation.AddError("ExtProps key not exists");

            return validation;
        }

        /// <summary>
        /// Two errors can come back together: the tag is already linked by id, and its project
        /// differs from this resource's. Two null project ids count as equal.
        /// </summary>
        public ValidationResult ValidateAddTag(Tag tag)
        {
            ValidationResult validation = new ValidationResult();

            if (this.Tags.Any(d => d.TagId == tag.Id ))
                validation.AddError("Tag already linked");

            if (this.ProjectId != tag.ProjectId)
                validation.AddError("Tag ProjectId inconsistency");

            return validation;
        }

        public ValidationResult ValidateRemoveTag(Tag tag)
        {
            ValidationResult validation = new ValidationResult();

            if (!this.Tags.Any(d => d.TagId == tag.Id))
                validation.AddError("Tag not linked");

            return validation;
        }

        /// <summary>
        /// Same two checks as ValidateAddTag, applied to the competency links.
        /// </summary>
        public ValidationResult ValidateAddCompetency(Competency competency)
        {
            ValidationResult validation = new ValidationResult();

            if (this.Competencies.Any(d => d.CompetencyId == competency.Id))
                validation.AddError("Competency already linked");

            if (this.ProjectId != competency.ProjectId)
                validation.AddError("Competency ProjectId inconsistency");

            return validation;
        }

        public ValidationResult ValidateRemoveCompetency(Competency competency)
        {
            ValidationResult validation = new ValidationResult();

            if (!this.Competencies.Any(d => d.CompetencyId == competency.Id))
                validation.AddError("Competency not exists");

            return validation;
        }

        /// <summary>
        /// Unlike Article.CreateOrUpdateExtProp, the value is written on both paths, so an existing
        /// key is overwritten, and the entry is returned. Example: true is stored as the string
        /// "True".
        /// </summary>
        public ResourceExtProp CreateOrUpdateExtProp(String key, Object value)
        {
            ResourceExtProp extProp = this.ExtProps.FirstOrDefault(extprop => extprop.Key == key);

            if (extProp == null)
            {
                extProp = new ResourceExtProp();
                extProp.Key = key;
                extProp.ResourceId = this.Id;
                extProp.Resource = this;
                this.ExtProps.Add(extProp);
            }

            extProp.SetValue(value.ToString());

            return extProp;
        }

        /// <summary>
        /// Throws InvalidOperationException if the key is absent, which ValidateDeleteExtProp
        /// checks for; returns the detached entry.
        /// </summary>
        public ResourceExtProp DeleteExtProp(String key)
        {
            ResourceExtProp extProp = this.ExtProps.First(extprop => extprop.Key == key);
            this.ExtProps.Remove(extProp);

            return extProp;
        }

        /// <summary>
        /// No duplicate or project check happens here; ValidateAddTag must be run first.
        /// </summary>
        public ResourceTag AddTag(Tag tag)
        {
            ResourceTag resourceTag = new ResourceTag
            {
                ResourceId = this.Id,
                Resource = this,
                Tag = tag,
                TagId = tag.Id
            };

            tag.IsAdded();

            // Si on assigne le tag "numéro spécial" à son ressource 
            // alors on assigne la propriété "specialissue" de l'idéa à "vrai".
            if (String.Compare(tag.Label, SPECIAL_ISSUE_SYSTAG, true) == 0)
            {
                // The label comparison ignores case, so a tag labelled with any casing of the
                // configured value marks the resource; an existing property is overwritten with
                // "True".
                this.CreateOrUpdateExtProp("specialissue", true);
            }

            this.Tags.Add(resourceTag);

            return resourceTag;
        }

        /// <summary>
        /// Finds the link by tag id with First, which throws when the tag is not linked, as
        /// ValidateRemoveTag checks.
        /// </summary>
        public ResourceTag RemoveTag(Tag tag)
        {
            ResourceTag resourceTag = this.Tags.First(d => d.TagId == tag.Id);

            // Si l'idéa a un tag "numéro spécial" et qu'on le supprime elle n'est plus image spéciale donc suppression de sa propriété "specialissue".
            if (String.Compare(tag.Label, SPECIAL_ISSUE_SYSTAG, true) == 0)
            {
                // Checked first because DeleteExtProp throws on a missing key.
                if (this.ExtProps.Any(e => e.Key == "specialissue"))
                {
                    this.DeleteExtProp("specialissue");
                }
            }

            tag.IsRemoved();

            this.Tags.Remove(resourceTag);

            return resourceTag;
        }

        /// <summary>
        /// CreationDate is stamped with local DateTime.Now, which satisfies
        /// ResourceCompetency.Validate; duplicates are not checked here, see ValidateAddCompetency.
        /// </summary>
        public ResourceCompetency AddCompetency(Competency competency)
        {
            ResourceCompetency resourceCompetency = new ResourceCompetency()
            {
                ResourceId = this.Id,
                Resource = this,
                CreationDate = DateTime.Now,
                Competency = competency,
                CompetencyId = competency.Id,
            };

            this.Competencies.Add(resourceCompetency);

            return resourceCompetency;
        }

        /// <summary>
        /// Throws InvalidOperationException when the competency is not linked; only the link row is
        /// removed from Competencies.
        /// </summary>
        public ResourceCompetency RemoveCompetency(Competency competency)
        {
            ResourceCompetency resourceCompetency = this.Competencies.First(d => d.CompetencyId == competency.Id);

            this.Competencies.Remove(resourceCompetency);

            return resourceCompetency;
        }
        #endregion
    }
}
