using System;
using System.Linq.Expressions;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Content.ResourceBlock;
using Seedwork.DomainModel.Entities;
using Seedwork.DomainModel.Specifications;
using Seedwork.DomainModel.Business;

namespace Socle.DomainModel.Unit.OrganisationBlock
{
    /// <summary>
    /// Link row between an organisation and a resource, keyed by the two ids rather than by an
    /// Entity identity; carries its own dates, sort position and the member who assigned it.
    /// </summary>
    public class OrganisationResource
    {
        /// <summary>
        /// Property OrganisationId getter
        /// </summary>
        public virtual int OrganisationId { get; set; }

        /// <summary>
        /// Property Organisation getter
        /// </summary>
        public virtual Organisation Organisation { get; set; }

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
        /// Property Sort getter
        /// </summary>
        public virtual Nullable<int> Sort { get; set; }

        /// <summary>
        /// Property AssignerId getter
        /// </summary>
        public virtual Nullable<int> AssignerId { get; set; }

        /// <summary>
        /// Property Assigner getter
        /// </summary>
        public virtual ProjectMember Assigner { get; set; }

        #region constructors

        /// <summary>
        /// Построение элемента по умолчанию.
        /// </summary>
        public OrganisationResource()
        { }

        #endregion

        #region business methods

        /// <summary>
        /// Only CreationDate is required; the other dates, Sort and AssignerId may stay null and
        /// still pass.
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

    /// <summary>
    /// Lightweight id pair returned by repository lookups when only the link keys are needed, not
    /// the full navigation graph.
    /// </summary>
    public class OrganisationResourceExtension
    {
        public int OrganisationId { get; set; }
        public int ResourceId { get; set; }
    }
}
