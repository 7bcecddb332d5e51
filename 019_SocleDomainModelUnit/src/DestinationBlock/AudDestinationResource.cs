using System;
using System.Linq.Expressions;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;
using Socle.DomainModel.Content.ResourceBlock;
using Socle.DomainModel.Core.ProjectBlock;

namespace Socle.DomainModel.Unit.DestinationBlock
{
    /// <summary>
    /// Class AudDestinationResource
    /// </summary>
    public class AudDestinationResource
    {
        /// <summary>
        /// Property AudDestinationId getter
        /// </summary>
        public virtual int AudDestinationId { get; set; }

        /// <summary>
        /// Property AudDestination getter
        /// </summary>
        public virtual AudDestination AudDestination { get; set; }

        /// <summary>
        /// Property ResourceId getter
        /// </summary>
        public virtual int ResourceId { get; set; }

        /// <summary>
        /// Property Resource getter
        /// </summary>
        public virtual Resource Resource { get; set; }

        /// <summary>
        /// Property CreationDate getter
        /// </summary>
        public virtual Nullable<DateTime> CreationDate { get; set; }

        /// <summary>
        /// Property ClosingDate getter
        /// </summary>
        public virtual Nullable<DateTime> ClosingDate { get; set; }

        /// <summary>
        /// Property OpeningDate getter
        /// </summary>
        public virtual Nullable<DateTime> OpeningDate { get; set; }

        /// <summary>
        /// Property DesiredEndDate getter
        /// </summary>
        public virtual Nullable<DateTime> DesiredEndDate { get; set; }

        /// <summary>
        /// Property AssignerId getter
        /// </summary>
        public virtual Nullable<int> AssignerId { get; set; }

        /// <summary>
        /// Property Assigner getter
        /// </summary>
        public virtual ProjectMember Assigner { get; set; }

        /// <summary>
        /// Property Sort getter
        /// </summary>
        public virtual Nullable<int> Sort { get; set; }

        #region constructors

        /// <summary>
        /// Not an Entity: identified by the AudDestinationId and ResourceId pair, with Sort giving
        /// its position inside the destination.
        /// </summary>
        public AudDestinationResource()
        { }

        #endregion

        #region business methods

        /// <summary>
        /// Only CreationDate is checked; the other dates, Sort and the assigner are optional.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult vr = new ValidationResult();

            if (!this.CreationDate.HasValue)
                vr.AddError("CreationDate missing");

            return vr;
        }

        #endregion
    }
}
