/*
 * A project entity with its descriptive data, notification channels and two owned collections,
 * features and memberships. Changes to either collection go in two steps: a Validate… method
 * reports whether the change is allowed, and the matching Add or Remove method applies it without
 * checking again. Validate checks only the fields the entity cannot exist without.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Socle.DomainModel.Core.MemberBlock;
using Socle.DomainModel.Structure.FeatureBlock;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;

namespace Socle.DomainModel.Core.ProjectBlock
{
    public class Project : Entity<Project>
    {
        public virtual int? OwnerId { get; set; }
        public virtual String Title { get; set; }
        public virtual String ShortDescription { get; set; }
        public virtual String LongDescription { get; set; }
        public virtual String Logo { get; set; }
        public virtual DateTime? CreationDate { get; set; }
        public virtual String StorageLocation { get; set; }
        public virtual String css { get; set; }
        public virtual String TwitterAccount { get; set; }
        public virtual String TwitterPassword { get; set; }
        /// <summary>
        /// ProjectDomainService.Notify sends a Twitter notification only when both this token and
        /// TwitterOAuthVerifier are non-empty.
        /// </summary>
        public virtual String TwitterOAuthToken { get; set; }
        public virtual String TwitterOAuthTokenSecret { get; set; }
        public virtual String TwitterOAuthVerifier { get; set; }
        /// <summary>
        /// In ProjectDomainService.Notify only true sends e-mail; null counts the same as false.
        /// </summary>
        public virtual bool? NotifyByEmail { get; set; }
        public virtual String IncomingEmail { get; set; }
        public virtual bool? EnableRssFeed { get; set; }
        public virtual String SyndFeedKey { get; set; }
        public virtual bool? Disabled { get; set; }
        public virtual DateTime? DisabledDate { get; set; }
        public virtual int? InvitationEmailTemplateId { get; set; }
        public virtual int? DigestEmailTemplateId { get; set; }
        /// <summary>
        /// version attendue de l'application pour cette version du projet
        /// </summary>
        public virtual String Version { get; set; }
        public virtual bool? HasGuestAccess { get; set; }
        public virtual bool? HasAgreement { get; set; }
        public virtual String Domain { get; set; }
        public virtual int? Kind { get; set; }

        public virtual ICollection<Feature> Features { get; set; }
        public virtual ICollection<ProjectMember> ProjectMembers { get; set; }

       
        public Project()
            : base()
        {
        }

        #region DomainLogic

        /// <summary>
        /// Valide l'entité
        /// </summary>
        public ValidationResult Validate()
        {
            // Errors accumulate, so a project lacking owner, title, creation date and the disabled
            // flag gets all four messages at once.
            var r = new ValidationResult();

            if (!OwnerId.HasValue)
                r.AddError("Owner missing");
            if (Title == null)
                r.AddError("Title missing");
            if (!CreationDate.HasValue)
                r.AddError("CreationDate missing");
            // Disabled must be set explicitly: a null flag fails, while false passes.
            if (!Disabled.HasValue)
                r.AddError("Disabled missing");

            return r;
        }

        public ValidationResult ValidateAddFeature(Feature feature)
        {
            var r = new ValidationResult();

            // Duplicates are judged by Feature's own Equals, not by reference alone unless that is
            // what Equals does.
            if (Features.Any(f => f.Equals(feature)))
                r.AddError("Feature already exists");

            return r;
        }

        public ValidationResult ValidateRemoveFeature(Feature feature)
        {
            var r = new ValidationResult();

            // This mirrors the add check: removing a feature that the collection does not hold is
            // reported as an error.
            if (!Features.Any(f => f.Equals(feature)))
                r.AddError("Feature not exists");

            return r;
        }
        public Feature AddFeature(Feature feature)
        {
            // No duplicate test happens here; that check lives only in ValidateAddFeature.
            Features.Add(feature);
            return feature;
        }

        public void RemoveFeature(Feature feature)
        {
            Features.Remove(feature);
        }


        public ValidationResult ValidateAddProjectMember(ProjectMember projectMember)
        {
            var r = new ValidationResult();

            // Membership is unique per MemberId, not per ProjectMember object, so a second record
            // for member 7 is rejected even though it is a distinct instance. A null MemberId
            // equals another null, so two memberships both lacking a member also clash.
            if (this.ProjectMembers.Any(m => m.MemberId == projectMember.MemberId))
                r.AddError("ProjectMember already added");

            return r;
        }

        public ValidationResult ValidateRemoveProjectMember(ProjectMember projectMember)
        {
            var r = new ValidationResult();

            return r;
        }

        public ProjectMember AddProjectMember(ProjectMember projectMember)
        {
            // No duplicate test happens here; that check lives only in ValidateAddProjectMember.
            this.ProjectMembers.Add(projectMember);
            return projectMember;
        }

        public void RemoveProjectMember(ProjectMember projectMember)
        {
            // Removal goes through the collection's own equality, not through MemberId as the add
            // check does.
            this.ProjectMembers.Remove(projectMember);
        }

        #endregion DomainLogic
    }
}
