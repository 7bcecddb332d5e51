using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Socle.DomainModel.Core.MemberBlock;
using Seedwork.DomainModel.Specifications;
using Seedwork.Infrastructure.EF;

namespace Socle.Infrastructure.Data.Repositories.Core
{
    /// <summary>
    /// Use for member repository.
    /// </summary>
    public class MemberRepository : EFRepositoryBase<JaltaRelDbContext>, IMemberRepository
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MemberRepository" /> class.
        /// </summary>
        public MemberRepository(JaltaRelDbContext context) : base(context)
        {
        }
        #endregion Constructor

        #region IMemberRepository Members

        /// <summary>
        /// Gets the member.
        /// </summary>
        /// <param name="memberId">The member id.</param>
        /// <returns></returns>
        public Member GetMemberById(int memberId)
        {
            // Find checks the entities the context already tracks before querying the database,
            // and returns null when no member has this key.
            return _context.Members.Find(memberId);
        }

        /// <summary>
        /// Searches the members.
        /// </summary>
        /// <param name="specification">The specification.</param>
        /// <returns></returns>
        public IEnumerable<Member> SearchMember(Seedwork.DomainModel.Specifications.ISpecification<Member> specification)
        {
            // The filter runs in the database, but the query only executes when the caller
            // enumerates the result, so the context must still be open at that point.
            return this._context.Members.Where(specification.SatisfiedBy()).AsEnumerable();
        }

        /// <summary>
        /// Searches the members with a paginated result.
        /// </summary>
        /// <param name="specification">The specification.</param>
        /// <returns></returns>
        public Seedwork.DomainModel.Specifications.IPageResult<Member> PaginateMember(Seedwork.DomainModel.Specifications.ISpecification<Member> specification)
        {
            // The specification supplies both the filter and the paging, so one specification
            // object decides which members match and which page of them is returned.
            return this._context.Members.Where(specification.SatisfiedBy()).Page(specification.PaginedBy());
        }

        /// <summary>
        /// Creates the member.
        /// </summary>
        /// <returns></returns>
        public Member CreateMember()
        {
            //Implementation de l'accès aux données
            Member item = this._context.Members.Create();
            // Create builds the instance through the context, so it can be a proxy when proxies
            // are enabled; Add marks it for insertion, and nothing reaches the database until
            // changes are saved.
            return this._context.Members.Add(item);
        }

        #endregion IMemberRepository Members
    }
}
