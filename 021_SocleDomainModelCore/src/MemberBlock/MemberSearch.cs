/*
 * Carries a member search: optional exact-match filters plus the paging and sorting options that
 * MemberSpecification hands on to the specification it builds.
 */
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;
using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Core.MemberBlock
{
    public class MemberSearch : IPagingOption, ISortingOption
    {
        public string Country { get; set; }
        public string Culture { get; set; }
        public string Email { get; set; }

        public int? PageIndex { get; set; }
        public int? PageSize { get; set; }
        public string SortingPropertyName { get; set; }
        public bool? Ascending { get; set; }

        public MemberSearch()
            : base()
        {
            
        }

        public MemberSearch CheckProperties()
        {
            // A null sort name becomes "member_id", while an empty string is kept as it is;
            // returning this lets the call sit inline where the specification is built.
            SortingPropertyName = SortingPropertyName ?? "member_id";
            // Returns the same instance rather than a copy, so the caller's search object is
            // itself changed.
            return this;
        }
    }
}
