/*
 * Holds the filters, paging and sorting for organisation queries. SearchOrganisation skips each
 * null or empty filter and combines the rest with AND.
 */
using System.Collections.Generic;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Unit.OrganisationBlock
{
    public class OrganisationSearch: IPagingOption, ISortingOption
    {
        public int? ProjectId { get; set; }
        public string ExternalId { get; set; }
        public int? ProjectMemberId { get; set; }
        public int? ResourceId { get; set; }
        public int? RootId { get; set; }
        public string Label { get; set; }
        public List<int> OrganisationIds { get; set; }
        public List<int> Match { get; set; }
        public int? PageIndex { get; set; }
        public int? PageSize { get; set; }
        public string SortingPropertyName { get; set; }
        public bool? Ascending { get; set; }
        public bool? Disabled { get; set; }
        
        /// <summary>
        /// Both id lists start empty rather than null because the specification calls Any on them
        /// without a null check.
        /// </summary>
        public OrganisationSearch()
        {
            OrganisationIds = new List<int>();
            Match = new List<int>();
        }

        /// <summary>
        /// Fills in org_id when no sort field is given and returns this, so the call can sit
        /// inline.
        /// </summary>
        public OrganisationSearch CheckProperties()
        {
            SortingPropertyName = SortingPropertyName ?? "org_id";
            return this;
        }
    }
}
