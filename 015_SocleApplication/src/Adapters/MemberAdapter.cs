/*
 * Maps Member domain entities to member DTOs, pages of members to a PagingDTO, and member search
 * DTOs to MemberSearch queries. It also writes edited DTO values back onto an existing Member. The
 * class holds no state: each method works only on its arguments. Reading copies the full profile,
 * including identity and tracking fields, while writing back covers a smaller set of editable
 * fields.
 */
namespace Socle.Application.Adapters
{
    using System.Linq;

    using Seedwork.CrossCutting.Extensions;

    using Socle.Contract;
    using Socle.Contract.MemberBlock;
    using Socle.DomainModel.Core.MemberBlock;

    public class MemberAdapter
    {
        public MemberAdapter()
        {
        }

        public MemberDTO CreateMemberDTO(Member entity)
        {
            // The full DTO is filled through the short mapping. The cast returns the same
            // MemberDTO instance that was passed in, so the result is not null.
            return UpdateShortMemberDTO(entity, new MemberDTO()) as MemberDTO;
        }

        public ShortMemberDTO CreateShortMemberDTO(Member entity)
        {
            return UpdateShortMemberDTO(entity, new ShortMemberDTO());
        }

        /// <summary>
        /// Count is unwrapped with .Value. Items maps each member of the page through
        /// CreateShortMemberDTO into a new list.
        /// </summary>
        public PagingDTO<ShortMemberDTO> CreatePagingShortMemberDTO(Seedwork.DomainModel.Specifications.IPageResult<Member> entities)
        {
            return new PagingDTO<ShortMemberDTO>
            {
                Count = entities.Count.Value,
                Items = entities.Items.Select(g => this.CreateShortMemberDTO(g)).ToList()
            };
        }

        /// <summary>
        /// Country, Culture, Email and SortingPropertyName pass through TrimOrNull; Ascending,
        /// PageIndex and PageSize are copied as given.
        /// </summary>
        public MemberSearch CreateMemberSearch(MemberSearchDTO dto)
        {
            return new MemberSearch
            {
                Country = dto.Country.TrimOrNull(),
                Culture = dto.Culture.TrimOrNull(),
                Email = dto.Email.TrimOrNull(),
                Ascending = dto.Ascending,
                PageIndex = dto.PageIndex,
                PageSize = dto.PageSize,
                SortingPropertyName = dto.SortingPropertyName.TrimOrNull()
            };
        }

        public ShortMemberDTO UpdateShortMemberDTO(Member entity, ShortMemberDTO dto)
        {
            dto.AvatarFileName = entity.AvatarFileName;
            dto.Bio = entity.Bio;
            dto.CKey = entity.CKey;
            dto.Country = entity.Country;
            dto.Culture = entity.Culture;
            dto.UseCustomAvatar = entity.UseCustomAvatar;
            dto.Email = entity.Email;
            dto.EmailNotification = entity.EmailNotification;
            dto.ExternalId = entity.ExternalId;
            dto.FirstName = entity.FirstName;
            dto.FullName = entity.FullName;
            dto.LastConnection = entity.LastConnection;
            dto.LastName = entity.LastName;
            dto.Id = entity.Id;
            dto.CreationDate = entity.CreationDate;
            dto.Twitter = entity.Twitter;
            dto.Website = entity.Website;
            return dto;
        }

        /// <summary>
        /// Id, CKey, FullName, LastConnection and CreationDate are not written back, so values a
        /// DTO carries for them have no effect here. Every string that is written goes through
        /// TrimOrNull, while UseCustomAvatar and EmailNotification are copied as is.
        /// </summary>
        public Member UpdateMember(ShortMemberDTO dto, Member entity)
        {
            entity.ExternalId = dto.ExternalId.TrimOrNull();
            entity.FirstName = dto.FirstName.TrimOrNull();
            entity.LastName = dto.LastName.TrimOrNull();
            entity.AvatarFileName = dto.AvatarFileName.TrimOrNull();
            entity.Bio = dto.Bio.TrimOrNull();
            entity.Email = dto.Email.TrimOrNull();
            entity.Twitter = dto.Twitter.TrimOrNull();
            entity.UseCustomAvatar = dto.UseCustomAvatar;
            entity.Website = dto.Website.TrimOrNull();
            entity.EmailNotification = dto.EmailNotification;
            entity.Culture = dto.Culture.TrimOrNull();
            entity.Country = dto.Country.TrimOrNull();
            return entity;
        }
    }
}
