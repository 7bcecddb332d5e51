/*
 * Holds tag search criteria plus paging and sorting options. Match starts as an empty list, so the
 * specification builders can call Any on it directly.
 */
using Seedwork.DomainModel.Specifications;
using System.Collections.Generic;

namespace Socle.DomainModel.Structure.TagBlock
{
    public class TagSearch: IPagingOption, ISortingOption
    {
        public int? ProjectId { get; set; }
        public string ExternalId { get; set; }

        public List<int> Match { get; set; }

        public int? PageIndex { get; set; }
        public int? PageSize { get; set; }

        public string SortingPropertyName { get; set; }
        public bool? Ascending { get; set; }

        public TagSearch() {
            Match = new List<int>();
        }

        public TagSearch CheckProperties()
        {
            // Only a null sort name is replaced; an empty string is kept as given.
            SortingPropertyName = SortingPropertyName ?? "tag_id";
            return this;
        }
    }
}
