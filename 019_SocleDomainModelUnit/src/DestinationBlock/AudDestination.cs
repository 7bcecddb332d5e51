/*
 * Models a destination that holds ordered links to resources, plus the paging and sorting criteria
 * used to query those links. Check each change first with the matching Validate method, which
 * collects error messages instead of throwing. Then apply it with AddResource or RemoveResource,
 * which change the in-memory Resources collection and return the affected link for the caller to
 * store. Resources must be set before any of these calls, because the LINQ calls on it throw on a
 * null collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;
using Seedwork.DomainModel.Specifications;
using Socle.DomainModel.Content.ResourceBlock;
using Socle.DomainModel.Core.ProjectBlock;

namespace Socle.DomainModel.Unit.DestinationBlock
{
    /// <summary>
    /// Class AudDestination
    /// </summary>
    public class AudDestination : Destination
       {
        /// <summary>
        /// Property Resources getter
        /// </summary>
        public virtual ICollection<AudDestinationResource> Resources { get; set; }

        #region constructors

        public AudDestination()
        {
        }

        #endregion

        #region business methods

        /// <summary>
        /// Reports two separate problems, which can both be returned together: a resource from
        /// another project, and a resource whose Id already appears among the links. Nothing is
        /// blocked here, so callers must check the result before calling AddResource.
        /// </summary>
        public ValidationResult ValidateAddResource(Resource resource)
        {
            ValidationResult vr = new ValidationResult();

            if (this.ProjectId != resource.ProjectId)
                vr.AddError("Resource ProjectId inconsistency");

            if (this.Resources.Any(pm => pm.Resource.Id == resource.Id))
                vr.AddError("Resource already added");

            return vr;
        }

        public ValidationResult ValidateRemoveResource(Resource resource)
        {
            ValidationResult vr = new ValidationResult();

            if (!this.Resources.Any(pm => pm.Resource.Equals(resource)))
                vr.AddError("Resource not assigned");

            return vr;
        }

        /// <summary>
        /// Places the new link after the current last one. Max ignores null Sort values and returns
        /// null on an empty collection, so existing sorts 1 and 3 give 4, and no links give 0 + 1 =
        /// 1. The dates come from the arguments; CreationDate comes from the local clock.
        /// </summary>
        public AudDestinationResource AddResource(Resource resource, Nullable<DateTime> openingDate, Nullable<DateTime> closingDate, Nullable<DateTime> desiredEndDate)
        {
            AudDestinationResource destinationResource = new AudDestinationResource
            {
                Sort = this.Resources.Max(d => d.Sort).GetValueOrDefault() + 1,
                AudDestination = this,
                AudDestinationId = this.Id,
                CreationDate = DateTime.Now,
                ClosingDate = closingDate,
                DesiredEndDate = desiredEndDate,
                OpeningDate = openingDate,
                Resource = resource,
                ResourceId = resource.Id
            };

            this.Resources.Add(destinationResource);

            return destinationResource;
        }

        /// <summary>
        /// Uses the same ordering rule as the overload above, but records the assigner id and
        /// leaves the opening, closing and desired end dates null.
        /// </summary>
        public AudDestinationResource AddResource(Resource resource, Int32 assignerId)
        {
            AudDestinationResource destinationResource = new AudDestinationResource
            {
                Sort = this.Resources.Max(d => d.Sort).GetValueOrDefault() + 1,
                AudDestination = this,
                AudDestinationId = this.Id,
                CreationDate = DateTime.Now,
                Resource = resource,
                ResourceId = resource.Id,
                AssignerId = assignerId
            };

            this.Resources.Add(destinationResource);

            return destinationResource;
        }

        /// <summary>
        /// First throws InvalidOperationException when no link's resource equals the argument, so
        /// run ValidateRemoveResource beforehand. Only the first matching link is removed.
        /// </summary>
        public AudDestinationResource RemoveResource(Resource resource)
        {
            AudDestinationResource destinationResource = this.Resources.First(p => p.Resource.Equals(resource));

            this.Resources.Remove(destinationResource);

            return destinationResource;
        }

        #endregion
    }

    /// <summary>
    /// Filter for querying resource links. SearchAudDestinationResource skips any null criterion,
    /// and CheckProperties sets a default sort name only when none is given, then returns the same
    /// instance so it can be chained.
    /// </summary>
    public class AudDestinationResourceSearch : IPagingOption, ISortingOption
    {
        public Nullable<Int32> AudDestinationId { get; set; }
        public Nullable<Int32> ProjectMemberId { get; set; }
        public Nullable<Int32> ResourceId { get; set; }

        #region IPagingOption Members
        public Nullable<int> PageIndex { get; set; }

        public Nullable<int> PageSize { get; set; }
        #endregion

        #region ISortingOption Members

        public String SortingPropertyName { get; set; }

        public Nullable<bool> Ascending { get; set; }
        #endregion

        #region constructors

        public AudDestinationResourceSearch()
        { }

        #endregion

        #region business methods
        /// <summary>
        /// Check if properties are all correctly filled
        /// </summary>
        public AudDestinationResourceSearch CheckProperties()
        {
            //Default sorting
            this.SortingPropertyName = this.SortingPropertyName ?? "ideaId";

            return this;
        }
        #endregion
    }
}
