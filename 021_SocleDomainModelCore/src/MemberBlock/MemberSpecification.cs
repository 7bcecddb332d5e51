/*
 * Turns a MemberSearch into one specification whose paging and sorting come from the search
 * itself.
 */
using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Core.MemberBlock
{
    public static class MemberSpecification
    {
        public static ISpecification<Member> SearchMember(MemberSearch search)
        {
            // Starts from a match-everything base, then ANDs in one exact-equality test per
            // non-null filter; with Country, Culture and Email all null, every member matches.
            Specification<Member> options = new TrueSpecification<Member>(search.CheckProperties());
            if (search.Country != null)
                options &= new DirectSpecification<Member>(m => m.Country == search.Country);
            if (search.Culture != null)
                options &= new DirectSpecification<Member>(m => m.Culture == search.Culture);
            if (search.Email != null)
                options &= new DirectSpecification<Member>(m => m.Email == search.Email);
            return options;
        }
    }
}
