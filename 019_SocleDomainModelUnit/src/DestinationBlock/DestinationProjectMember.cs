/*
 * Join entity recording that a project member is assigned to a destination, holding both ids, both
 * navigation references and a creation time. Destination.AddProjectMember fills every field that
 * Validate checks, so a link built there passes once both ids are present.
 */
using System;
using System.Linq.Expressions;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;
using Socle.DomainModel.Core.ProjectBlock;

namespace Socle.DomainModel.Unit.DestinationBlock
{
    /// <summary>
    /// Class DestinationProjectMember
    /// </summary>
    public class DestinationProjectMember : Entity<DestinationProjectMember>
    {
        /// <summary>
        /// Property ProjectMemberId getter
        /// </summary>
        public virtual Nullable<Int32> ProjectMemberId { get; set; }
        
        /// <summary>
        /// Property ProjectMember getter
        /// </summary>
        public virtual ProjectMember ProjectMember { get; set; }
        
        /// <summary>
        /// Property DestinationId getter
        /// </summary>
        public virtual Nullable<Int32> DestinationId { get; set; }
        
        /// <summary>
        /// Property Destination getter
        /// </summary>
        public virtual Destination Destination { get; set; }
        
        /// <summary>
        /// Property CreationDate getter
        /// </summary>
        public virtual Nullable<DateTime> CreationDate { get; set; }

        #region constructors

        public DestinationProjectMember()
        { }

        #endregion

        #region business methods
        
        /// <summary>
        /// Returns one result listing each missing id or date, and an empty result means the link
        /// has both ids and a creation time. Only presence is checked; nothing confirms that the
        /// ids match the referenced objects.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult vr = new ValidationResult();

            if (!this.DestinationId.HasValue)
                vr.AddError("DestinationId missing");
        
            if (!this.ProjectMemberId.HasValue)
                vr.AddError("ProjectMemberId missing");

            if (!this.CreationDate.HasValue)
                vr.AddError("CreationDate missing");

            return vr;
        }

        #endregion
    }
}
