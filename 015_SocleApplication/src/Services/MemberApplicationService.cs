/*
 * Handles members as DTOs over the member repository. Reads map found entities and raise
 * DATA_NOT_FOUND on a null result. Searches return the short DTO form, while single reads and
 * creation return the full form. Creation and update both copy a ShortMemberDTO onto an entity
 * through the same adapter update mapping, then validate and commit once through the shared unit
 * of work.
 */
using System.Collections.Generic;
using System.Linq;
using Socle.Application.Adapters;
using Socle.Contract;
using Socle.Contract.MemberBlock;
using Socle.DomainModel.Core.MemberBlock;
using Seedwork.Infrastructure.Data;
using Seedwork.CrossCutting.Extensions;
using Seedwork.DomainModel.Business;


namespace Socle.Application.Services
{
    /// <summary>
    /// Application service for members: reads, search, paging, create and update.
    /// </summary>
    public class MemberApplicationService : IMemberService
    {

        #region Constructeurs

        public MemberApplicationService(IMemberRepository memberRepository, MemberAdapter memberAdapter, MemberDomainService memberDomainService, IUnitOfWork unitOfWork)
        {
            _memberRepository = memberRepository;
            _memberAdapter = memberAdapter;
            _memberDomainService = memberDomainService;
            _unitOfWork = unitOfWork;
        }

        #endregion

        #region Membres

        private readonly IMemberRepository _memberRepository;
        private readonly MemberAdapter _memberAdapter;
        private readonly MemberDomainService _memberDomainService;
        private readonly IUnitOfWork _unitOfWork;
        #endregion
        
        public MemberDTO GetMemberById(int memberId)
        {
            var resultDb = _memberRepository.GetMemberById(memberId);
            resultDb.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Member", memberId);
            var resultDTO = _memberAdapter.CreateMemberDTO(resultDb);
            return resultDTO;
        }

        /// <summary>
        /// The search DTO becomes a MemberSpecification through the adapter. Each match is mapped
        /// to a ShortMemberDTO.
        /// </summary>
        public List<ShortMemberDTO> SearchMember(MemberSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            var spec = MemberSpecification.SearchMember(_memberAdapter.CreateMemberSearch(searchDTO));
            // ToList executes the query and mapping before returning.
            return _memberRepository.SearchMember(spec).Select(m => _memberAdapter.CreateShortMemberDTO(m)).ToList();
        }

        public PagingDTO<ShortMemberDTO> PaginateMember(MemberSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");

            var spec = MemberSpecification.SearchMember(_memberAdapter.CreateMemberSearch(searchDTO));

            // The paged repository result is wrapped by the adapter into a PagingDTO of short
            // member DTOs.
            var pagedDb = _memberRepository.PaginateMember(spec);
            var pagedDTO = _memberAdapter.CreatePagingShortMemberDTO(pagedDb);
            return pagedDTO;
        }

        /// <summary>
        /// The new member gets its creation date and a fresh confirmation key, which the table
        /// requires.
        /// </summary>
        public MemberDTO CreateMember(ShortMemberDTO memberDTO)
        {
            memberDTO.ThrowArgumentExceptionIfNull("memberDTO");
            // A member to create must not carry an Id. A DTO that already has one fails here as an
            // argument error.
            memberDTO.Id.ThrowArgumentExceptionIfNotNull("Id");
            // The entity comes from the repository and is filled with the update mapping, unlike
            // the adapter-based creation in the other services. Creation and update therefore
            // share one mapping path.
            var member = _memberRepository.CreateMember();
            // CreationDate takes local server time from DateTime.Now, not UTC.
            member.CreationDate = System.DateTime.Now;
            member.CKey = System.Guid.NewGuid();
            _memberAdapter.UpdateMember(memberDTO, member);
            // Validate runs after the mapping, so it sees both the generated values and the DTO
            // values. Commit happens only if it passes.
            member.Validate().ThrowBusinessExceptionIfError();
            _unitOfWork.Commit();

            return _memberAdapter.CreateMemberDTO(member);
        }

        public void UpdateMember(ShortMemberDTO memberDTO)
        {
            memberDTO.ThrowArgumentExceptionIfNull("memberDTO");
            memberDTO.Id.ThrowArgumentExceptionIfNull("Id");
            // Id.Value cannot throw, because the guard above rejects a null Id.
            var member = _memberRepository.GetMemberById(memberDTO.Id.Value);
            member.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Member", memberDTO.Id);

            // The short DTO is applied to the loaded member in place. A validation failure below
            // skips Commit.
            _memberAdapter.UpdateMember(memberDTO, member);
            var validResult = member.Validate();
            validResult.ThrowBusinessExceptionIfError();

            _unitOfWork.Commit();
        }
    }
}
