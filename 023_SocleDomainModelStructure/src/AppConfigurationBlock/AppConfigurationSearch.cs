using Seedwork.DomainModel.Specifications;
using System;
using System.Collections.Generic;

namespace Socle.DomainModel.Structure.AppConfigurationBlock
{
    /// <summary>
    /// Setting filter. A null ProjectId means any project.
    /// </summary>
    public class AppConfigurationSearch : IPagingOption, ISortingOption
    {
        public string Code { get; set; }

        public Nullable<int> ProjectId { get; set; }

        /// <summary>
        /// List of ids to match
        /// </summary>
        public List<int> Match { get; set; }

        /// <summary>
        /// Page index if search is paginated
        /// </summary>
        public Nullable<int> PageIndex { get; set; }

        /// <summary>
        /// Page size if search is paginated
        /// </summary>
        public Nullable<int> PageSize { get; set; }

        /// <summary>
        /// Sorting criteria
        /// </summary>
        public string SortingPropertyName { get; set; }

        /// <summary>
        /// Flag defining the order sense
        /// </summary>
        public Nullable<bool> Ascending { get; set; }

        public AppConfigurationSearch()
        {
            // Starts empty so that Any() on Match never meets null.
            Match = new List<int>();
        }

        public AppConfigurationSearch CheckProperties()
        {
            SortingPropertyName = SortingPropertyName ?? "Id";
            return this;
        }
    }

}
