/*
 * A project membership linking a member to a project, with its state, display order, extension
 * properties and a self-referencing manager hierarchy between memberships of the same project.
 * Validate requires the project, member and creation date; adding or removing a manager is
 * validated first, then applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Socle.DomainModel.Core.MemberBlock;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;

namespace Socle.DomainModel.Core.ProjectBlock
{
    public class ProjectMember : Entity<ProjectMember>
    {
        public virtual int? ProjectId { get; set; }
        public virtual Project Project { get; set; }
        public virtual int? MemberId { get; set; }
        public virtual Member Member { get; set; }
        public virtual DateTime? CreationDate { get; set; }

        public virtual DateTime? DisabledDate { get; set; }
        public virtual bool? Disabled { get; set; }
        public virtual bool? EmailNotification { get; set; }
        public virtual int? Sort { get; set; }
        public virtual bool? IsHidden { get; set; }

        /// <summary>
        /// Free key/value data attached to this membership; each entry validates its own key and
        /// value.
        /// </summary>
        public virtual ICollection<ProjectMemberExtProp> ExtProps { get; set; }
        /// <summary>
        /// Table de mapping interne
        /// </summary>
        public virtual ICollection<ProjectMember> Managers { get; set; }
        /// <summary>
        /// Table de mapping interne
        /// </summary>
        public virtual ICollection<ProjectMember> Managed { get; set; }

        public ProjectMember()
            : base()
        {
        }

        #region DomainLogic

        /// <summary>
        /// Valide l'entité
        /// </summary>
        public ValidationResult Validate()
        {
            // Each missing field adds its own error; none stops the others from being checked.
            var r = new ValidationResult();

            if (!ProjectId.HasValue)
                r.AddError("ProjectId missing");
            if (!MemberId.HasValue)
                r.AddError("MemberId missing");
            if (!CreationDate.HasValue)
                r.AddError("CreationDate missing");

            return r;
        }

        public ValidationResult ValidateAddManager(ProjectMember manager)
        {
            var r = new ValidationResult();

            // Three separate rules: no duplicate manager by MemberId, no member managing itself,
            // and no manager from another project. For a membership with MemberId 5 in ProjectId
            // 2, a manager with MemberId 5 fails the second rule and one in ProjectId 3 fails the
            // third. Nullable comparison treats two nulls as equal, so two null ProjectIds pass.
            if (Managers.Any(m => m.MemberId == manager.MemberId))
                r.AddError("Manager already added");
            if (MemberId == manager.MemberId)
                r.AddError("Manager MemberId inconsistency");
            if (ProjectId != manager.ProjectId)
                r.AddError("Manager ProjectId inconsistency");
            return r;
        }

        public ValidationResult ValidateRemoveManager(ProjectMember manager)
        {
            var r = new ValidationResult();

            // Presence is judged by MemberId, the same key the add check uses.
            if (!Managers.Any(m => m.MemberId == manager.MemberId))
                r.AddError("Manager not added");

            return r;
        }

        public void AddManager(ProjectMember manager)
        {
            // Only this side's Managers changes; the manager's Managed collection is not touched
            // here.
            Managers.Add(manager);
        }

        public void RemoveManager(ProjectMember manager)
        {
            Managers.Remove (manager);
        }

      
    #endregion DomainLogic
}
}
