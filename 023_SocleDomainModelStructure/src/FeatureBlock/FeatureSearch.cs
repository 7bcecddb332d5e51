using Seedwork.DomainModel.Specifications;
using System.Collections.Generic;

namespace Socle.DomainModel.Structure.FeatureBlock
{
    /// <summary>
    /// Feature filter. ProjectId defaults to 0, which the specification treats as unset.
    /// </summary>
    public class FeatureSearch: IPagingOption, ISortingOption
    {
        public string Code { get; set; }

        public int ProjectId { get; set; }

        public List<int> Match { get; set; }

        /// <summary>
        /// Page index if search is paginated
        /// </summary>
        public int? PageIndex { get; set; }

        /// <summary>
        /// Page size if search is paginated
        /// </summary>
        public int? PageSize { get; set; }

        /// <summary>
        /// Sorting criteria
        /// </summary>
        public string SortingPropertyName { get; set; }

        /// <summary>
        /// Flag defining the order sense
        /// </summary>
        public bool? Ascending { get; set; }

        public FeatureSearch() {
            // Starts empty so that Any() on Match never meets null.
            Match = new List<int>();
        }

        public FeatureSearch CheckProperties() {
            // Defaults to the entity property name "Id".
            SortingPropertyName = SortingPropertyName ?? "Id";
            return this;
        }
    }
}
