/*
 * Forwards each member-contract operation, unchanged, through the inherited InvokeService to an
 * IMemberService implementation taken from the child Unity container when an instance is built.
 */
using log4net;
using Unity;
using Socle.Contract.MemberBlock;
using System.Collections.Generic;
using System.ServiceModel;

namespace Socle.DistributedService
{
    public class MemberService : AbstractDistributedService, IMemberService
    {
        private readonly IMemberService _memberService;

        /// <summary>
        /// Runs once per type, before the first instance is created, and sets Logger to a log4net
        /// logger named after MemberService.
        /// </summary>
        static MemberService()
        {
            Logger = LogManager.GetLogger(typeof(MemberService));
        }

        public MemberService()
            : base()
        {
            _memberService = _childContainer.Resolve<IMemberService>();
        }

        public MemberDTO GetMemberById(int memberId)
        {
            return InvokeService<int, MemberDTO>(_memberService.GetMemberById, memberId);
        }

        public List<ShortMemberDTO> SearchMember(MemberSearchDTO memberSearchDTO)
        {
            return InvokeService<MemberSearchDTO, List<ShortMemberDTO>>(_memberService.SearchMember, memberSearchDTO);
        }

        public MemberDTO CreateMember(ShortMemberDTO memberDTO)
        {
            return InvokeService<ShortMemberDTO, MemberDTO>(_memberService.CreateMember, memberDTO);
        }

        /// <summary>
        /// Void operations use the InvokeService overload whose type arguments are only the
        /// parameter types; value-returning ones add the result type last.
        /// </summary>
        public void UpdateMember(ShortMemberDTO memberDTO)
        {
            InvokeService<ShortMemberDTO>(_memberService.UpdateMember, memberDTO);
        }
    }
}
