/*
 * Holds the filters, paging and sorting for querying organisation-resource links.
 * SearchResourceOrganisation ignores any filter left null, and CheckProperties sets the sort field
 * to org_id when none is given, returning the same object for chaining.
 */
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Unit.OrganisationBlock
{
    public class OrganisationResourceSearch: IPagingOption, ISortingOption
    {
        public int? OrganisationId { get; set; }
        public int? ProjectMemberId { get; set; }
        public int? ResourceId { get; set; }
        public int? PageIndex { get; set; }
        public int? PageSize { get; set; }
        public string SortingPropertyName { get; set; }
        public bool? Ascending { get; set; }
        
        public OrganisationResourceSearch()
        {
        }

        public OrganisationResourceSearch CheckProperties()
        {
            SortingPropertyName = SortingPropertyName ?? "org_id";
            return this;
        }
    }
}
