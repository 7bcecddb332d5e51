/*
 * A member account entity with profile, contact and notification settings, and a rule check that
 * lists the required fields left unset. Every column property is virtual and nullable where it is
 * a value type, so an unset value stays distinguishable from false or zero.
 */
using System;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;

namespace Socle.DomainModel.Core.MemberBlock
{
    public class Member : Entity<Member>
    {
        public virtual string ExternalId { get; set; }
        public virtual string Email { get; set; }
        public virtual String LastName { get; set; }
        public virtual String FirstName { get; set; }
        public virtual string Password { get; set; }
        public virtual string Country { get; set; }
        public virtual String Culture { get; set; }
        public virtual bool? Confirmed { get; set; }
        public virtual String Bio { get; set; }
        public virtual string Twitter { get; set; }
        public virtual string Website { get; set; }
        public virtual DateTime? CreationDate { get; set; }
        public virtual DateTime? LastConnection { get; set; }
        public virtual Guid? CKey { get; set; }
        public virtual bool? EmailNotification { get; set; }
        public virtual bool? UseCustomAvatar { get; set; }
        public virtual String AvatarFileName { get; set; }

        /// <summary>
        /// Last name comes first, joined by one space, so LastName "Martin" and FirstName "Anne"
        /// give "Martin Anne"; a null part concatenates as empty text, so both null give a single
        /// space.
        /// </summary>
        public string FullName { get { return LastName + " " + FirstName; } }

        public Member()
            : base()
        {
        }

        #region DomainLogic

        /// <summary>
        /// Valide l'entité
        /// </summary>
        public ValidationResult Validate()
        {
            // Each check runs even after an earlier one fails, so a member missing all three
            // fields gets three errors in one result.
            var r = new ValidationResult();

            // Only null is rejected here; an empty or blank string passes each of these checks.
            if (Email == null)
                r.AddError("Email missing");
            if (LastName == null)
                r.AddError("LastName missing");
            if (FirstName == null)
                r.AddError("FirstName missing");

            return r;
        }

        #endregion DomainLogic
    }
}
