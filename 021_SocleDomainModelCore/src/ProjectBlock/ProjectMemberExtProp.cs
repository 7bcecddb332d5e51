/*
 * A key/value extension property of a project membership, holding its value either in Value or in
 * LongValue.
 */
using System;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;

namespace Socle.DomainModel.Core.ProjectBlock
{
    public class ProjectMemberExtProp : Entity<ProjectMemberExtProp>
    {
        public virtual int? ProjectMemberId { get; set; }
        public virtual ProjectMember ProjectMember { get; set; }

        public virtual String Key { get; set; }
        public virtual String Value { get; set; }
        public virtual String LongValue { get; set; }

        public ProjectMemberExtProp()
            : base()
        {
        }

        #region DomainLogic

        /// <summary>
        /// Valide l'entité
        /// </summary>
        public ValidationResult Validate()
        {
            var r = new ValidationResult();

            // A null key fails; an empty key passes.
            if (Key == null)
                r.AddError("Key missing");

            // Either value field is enough, and both may be set at once; only both null fails.
            if (Value == null && LongValue == null)
                r.AddError("Value or LongValue missing");

            // The link is checked by id alone, so setting only the ProjectMember reference without
            // ProjectMemberId fails validation.
            if (!ProjectMemberId.HasValue)
                r.AddError("ProjectMemberId missing");

            return r;
        }

        #endregion DomainLogic
    }
}
