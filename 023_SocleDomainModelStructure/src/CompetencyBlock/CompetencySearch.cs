using Seedwork.DomainModel.Specifications;
using System.Collections.Generic;

namespace Socle.DomainModel.Structure.CompetencyBlock
{
    /// <summary>
    /// Competency filter. Id is carried but is not used by CompetencySpecification.
    /// </summary>
    public class CompetencySearch : IPagingOption, ISortingOption
    {
        public int? ProjectId { get; set; }

        public string ExternalId { get; set; }

        public int Id { get; set; }

        /// <summary>
        /// List of ids to match
        /// </summary>
        public List<int> Match { get; set; } = new List<int>();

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

        public CompetencySearch() : base() { }

        public CompetencySearch CheckProperties() {
            // Defaults to the "Competencies_id" column name.
            this.SortingPropertyName = this.SortingPropertyName ?? "Competencies_id";
            return this;
        }
    }
}
