/*
 * Holds the filters, paging and sorting for querying organisation-member links; CheckProperties
 * defaults the sort field to org_id and returns the same object.
 */
using System.Collections.Generic;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Specifications;


namespace Socle.DomainModel.Unit.OrganisationBlock
{
    public class OrganisationProjectMemberSearch: IPagingOption, ISortingOption
    {
        /// <summary>
        /// Left null by the constructor, yet SearchProjectMemberOrganisation calls Any on it, so
        /// callers must assign a list.
        /// </summary>
        public List<int> OrganisationIds { get; set; }
        public int? ProjectMemberId { get; set; }
        public int? PageIndex { get; set; }
        public int? PageSize { get; set; }
        public string SortingPropertyName { get; set; }
        public bool? Ascending { get; set; }
        
        public OrganisationProjectMemberSearch()
        {
        }

        public OrganisationProjectMemberSearch CheckProperties()
        {
            SortingPropertyName = SortingPropertyName ?? "org_id";
            return this;
        }
    }
}
