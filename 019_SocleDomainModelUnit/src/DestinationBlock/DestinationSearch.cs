/*
 * Criteria for finding destinations, read by the three destination searches in
 * DestinationSpecification. A null or empty criterion applies no filter. The paging and sorting
 * values follow the IPagingOption and ISortingOption contracts.
 */
using System;
using System.Collections.Generic;
using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Unit.DestinationBlock
{
    public class DestinationSearch : IPagingOption, ISortingOption
    {
        /// <summary>
        /// Property DestinationId getter
        /// </summary>
        public Nullable<Int32> DestinationId { get; set; }
        public Nullable<Int32> ProjectId { get; set; }
        public String ExternalId { get; set; }
        public Nullable<Int32> ProjectMemberId { get; set; }
        public Nullable<Int32> ResourceId { get; set; }
        public Nullable<Int32> AuthorId { get; set; }

        /// <summary>
        /// Ids to restrict the result to, where an empty list means no restriction. For example, 4
        /// and 7 keep only destinations 4 and 7, and only if they also meet the other criteria.
        /// </summary>
        public List<Int32> Match { get; set; }

        #region IPagingOption Members
        public Nullable<int> PageIndex { get; set; }

        public Nullable<int> PageSize { get; set; }
        #endregion

        #region ISortingOption Members

        public String SortingPropertyName { get; set; }

        public Nullable<bool> Ascending { get; set; }
        #endregion

        #region constructors

        public DestinationSearch()
        { 
        // Match starts empty because the specifications call Match.Any() without a null check.
        // Setting Match to null makes those calls throw ArgumentNullException.
        this.Match = new List<int>();
        }

        #endregion

        #region business methods
        /// <summary>
        /// Check if properties are all correctly filled
        /// </summary>
        public DestinationSearch CheckProperties()
        {
            //Default sorting
            this.SortingPropertyName = this.SortingPropertyName ?? "list_id";

            return this;
        }
        #endregion
    }
}
