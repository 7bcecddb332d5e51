/*
 * Declares how members are stored and loaded: by id, as a full list or as one page matching a
 * specification, plus making a new instance.
 */
using System.Collections.Generic;
using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Core.MemberBlock
{
    public interface IMemberRepository
    {
        Member GetMemberById(int memberId);

        IEnumerable<Member> SearchMember(ISpecification<Member> specification);

        IPageResult<Member> PaginateMember(ISpecification<Member> specification);

        Member CreateMember();
    }
}
