/*
 * Base for destination entities that belong to a project and link to project members through
 * DestinationProjectMember records. Validation methods gather every failing rule into one
 * ValidationResult rather than stopping at the first. The add and remove methods then change
 * ProjectMembers in memory and return the affected link, which the caller or
 * DestinationDomainService passes to the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;
using Socle.DomainModel.Core.ProjectBlock;

namespace Socle.DomainModel.Unit.DestinationBlock
{
    /// <summary>
    /// Class Destination
    /// </summary>
    public abstract class Destination : Entity<Destination>
    {
        /// <summary>
        /// Property ProjectId getter
        /// </summary>
        public virtual Nullable<Int32> ProjectId { get; set; }

        /// <summary>
        /// Property AuthorId getter
        /// </summary>
        public virtual Nullable<Int32> AuthorId { get; set; }

        /// <summary>
        /// Property Title getter
        /// </summary>
        public virtual String Title { get; set; }

        /// <summary>
        /// Property Description getter
        /// </summary>
        public virtual String Description { get; set; }

        /// <summary>
        /// Property ExternalId getter
        /// </summary>
        public virtual String ExternalId { get; set; }

        /// <summary>
        /// Property CreationDate getter
        /// </summary>
        public virtual Nullable<DateTime> CreationDate { get; set; }

        /// <summary>
        /// Property ProjectMembers getter
        /// </summary>
        public virtual ICollection<DestinationProjectMember> ProjectMembers { get; set; }

        #region constructors

        public Destination()
        {
        }

        #endregion

        #region business methods

        /// <summary>
        /// Checks the four fields a destination needs before it is stored. Title is only tested for
        /// null, so any non-null string passes.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult vr = new ValidationResult();

            if (!this.AuthorId.HasValue)
                vr.AddError("AuthorId missing");
            
            if (this.Title == null)
                vr.AddError("Title missing");
            
            if (!this.ProjectId.HasValue)
                vr.AddError("ProjectId missing");

            if (!this.CreationDate.HasValue)
                vr.AddError("CreationDate missing");

            return vr;
        }

        /// <summary>
        /// Flags a member from a different project and a member that is already linked, comparing
        /// members with Equals. Both errors may appear in the same result.
        /// </summary>
        public ValidationResult ValidateAddProjectMember(ProjectMember projectMember)
        {
            ValidationResult vr = new ValidationResult();

            if (this.ProjectId != projectMember.ProjectId)
                vr.AddError("ProjectMember ProjectId inconsistency");

            if (this.ProjectMembers.Any(pm => pm.ProjectMember.Equals(projectMember)))
                vr.AddError("ProjectMember already assigned");

            return vr;
        }

        public ValidationResult ValidateRemoveProjectMember(ProjectMember projectMember)
        {
            ValidationResult vr = new ValidationResult();

            if (!this.ProjectMembers.Any(pm => pm.ProjectMember.Equals(projectMember)))
                vr.AddError("ProjectMember not assigned");

            return vr;
        }

        /// <summary>
        /// Builds the link with both ids, both object references and the local creation time, adds
        /// it to ProjectMembers and returns it. No check is made here, so a duplicate link is added
        /// unless ValidateAddProjectMember ran first.
        /// </summary>
        public DestinationProjectMember AddProjectMember(ProjectMember projectMember)
        {
            DestinationProjectMember destinationProjectMember = new DestinationProjectMember {
                CreationDate = DateTime.Now,
                DestinationId = this.Id,
                Destination = this,
                ProjectMember = projectMember,
                ProjectMemberId = projectMember.Id
            };

            this.ProjectMembers.Add(destinationProjectMember);

            return destinationProjectMember;
        }

        /// <summary>
        /// Finds the link by MemberId rather than by Equals. First throws InvalidOperationException
        /// when no link matches, so nothing is removed in that case.
        /// </summary>
        public DestinationProjectMember RemoveProjectMember(ProjectMember projectMember)
        {
            DestinationProjectMember destinationProjectMember = this.ProjectMembers.First(p => p.ProjectMember.MemberId == projectMember.MemberId);

            this.ProjectMembers.Remove(destinationProjectMember);

            return destinationProjectMember;
        }
        #endregion
    }
}
