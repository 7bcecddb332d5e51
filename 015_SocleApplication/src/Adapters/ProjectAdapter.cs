/*
 * Converts project and project-member domain entities into contract DTOs and back, and turns a
 * project search DTO into a ProjectSearch query. Each Create…DTO method builds a new DTO and
 * passes it to the matching Update…DTO method. That method fills the shared scalar fields and
 * returns the same instance, so the caller can cast it back to the richer DTO type and then add
 * its collections. Features and nested members are mapped by the injected FeatureAdapter and
 * MemberAdapter. New entities are blank instances from the project repository's factory methods,
 * which then receive the DTO values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Socle.Contract;
using Socle.Contract.ProjectBlock;
using Socle.DomainModel.Content.ResourceBlock;
using Socle.DomainModel.Core.MemberBlock;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Course.ScormCourseBlock;
using Socle.DomainModel.Structure.FeatureBlock;
using Socle.DomainModel.Structure.TagBlock;
using Seedwork.CrossCutting.Extensions;
using Seedwork.DomainModel.Specifications;

namespace Socle.Application.Adapters
{
    public class ProjectAdapter
    {
        #region Attributes

        /// <summary>
        /// Used only to map the nested Member of a full ProjectMemberDTO.
        /// </summary>
        private readonly MemberAdapter _memberAdapter;
        /// <summary>
        /// Used only to fill the Features list of a full ProjectDTO.
        /// </summary>
        private readonly FeatureAdapter _featureAdapter;
        /// <summary>
        /// Serves here only as a factory for blank Project and ProjectMember instances; no queries
        /// are made through it.
        /// </summary>
        private readonly IProjectRepository _projectRepository;

        #endregion

        #region Constructors

        public ProjectAdapter(MemberAdapter memberAdapter, FeatureAdapter featureAdapter,
            IProjectRepository projectRepository)
        {
            this._memberAdapter = memberAdapter;
            this._featureAdapter = featureAdapter;
            this._projectRepository = projectRepository;
        }

        #endregion

        #region Méthodes publiques

        public ProjectDTO CreateProjectDTO(Project entity)
        {
            // The cast returns the same ProjectDTO passed in, because UpdateShortProjectDTO
            // returns its dto argument. Features are added afterwards because the short mapping
            // never touches them.
            var dto = UpdateShortProjectDTO(entity, new ProjectDTO()) as ProjectDTO;
            dto.Features.AddRange(entity.Features.Select(f => _featureAdapter.CreateFeatureDTO(f)));
            return dto;
        }

        public ShortProjectDTO CreateShortProjectDTO(Project entity)
        {
            return UpdateShortProjectDTO(entity, new ShortProjectDTO());
        }

        public PagingDTO<ShortProjectDTO> CreatePagingShortProjectDTO(IPageResult<Project> entities)
        {
            // Count must hold a value, since Count.Value throws InvalidOperationException when it
            // is null. Items are mapped as short DTOs, so paged results carry no features.
            return
                new PagingDTO<ShortProjectDTO>()
                    {
                        Count = entities.Count.Value,
                        Items = entities.Items.Select(g => CreateShortProjectDTO(g)).ToList()
                    };
        }

        public ShortProjectMemberDTO CreateShortProjectMemberDTO(ProjectMember entity)
        {
            return UpdateProjectMemberDTO(entity, new ShortProjectMemberDTO());
        }

        public ProjectMemberDTO CreateProjectMemberDTO(ProjectMember entity)
        {
            // Member must be loaded, because UpdateProjectMemberDTO reads its country, email and
            // names. Managed entries are mapped as short DTOs, so nesting stops at one level
            // instead of recursing through their own Managed lists.
            var projectMemberDTO = UpdateProjectMemberDTO(entity, new ProjectMemberDTO()) as ProjectMemberDTO;
            projectMemberDTO.Member = _memberAdapter.CreateShortMemberDTO(entity.Member);
            projectMemberDTO.Managed.AddRange(entity.Managed.Select(m => CreateShortProjectMemberDTO(m)));
            return projectMemberDTO;
        }

        public ShortProjectDTO UpdateShortProjectDTO(Project entity, ShortProjectDTO dto)
        {
            // AllowAttachmentPreview, DigestId, LuceneIndexPath and OwnerPMId are set to null on
            // every call rather than copied, which also clears them when an existing DTO is
            // refreshed.
            dto.AllowAttachmentPreview = null;
            dto.CreationDate = entity.CreationDate;
            dto.DigestEmailTemplateId = entity.DigestEmailTemplateId;
            dto.DigestId = null;
            dto.Id = entity.Id;
            dto.Domain = entity.Domain;
            dto.EnableRssFeed = entity.EnableRssFeed;
            dto.HasAgreement = entity.HasAgreement;
            dto.HasGuestAccess = entity.HasGuestAccess;
            dto.IncomingEmail = entity.IncomingEmail;
            dto.InvitationEmailTemplateId = entity.InvitationEmailTemplateId;
            dto.LongDescription = entity.LongDescription;
            dto.LuceneIndexPath = null;
            dto.NotifyByEmail = entity.NotifyByEmail;
            dto.OwnerId = entity.OwnerId;
            dto.OwnerPMId = null;
            dto.ShortDescription = entity.ShortDescription;
            dto.StorageLocation = entity.StorageLocation;
            dto.SyndFeedKey = entity.SyndFeedKey;
            dto.Title = entity.Title;
            dto.TwitterAccount = entity.TwitterAccount;
            dto.TwitterOAuthToken = entity.TwitterOAuthToken;
            dto.TwitterOAuthTokenSecret = entity.TwitterOAuthTokenSecret;
            dto.TwitterOAuthVerifier = entity.TwitterOAuthVerifier;
            dto.TwitterPassword = entity.TwitterPassword;
            return dto;
        }

        /// <summary>
        /// Copies both the membership fields and a flattened set of the member's identity fields,
        /// so a short DTO can show a name and email without a nested member object.
        /// </summary>
        public ShortProjectMemberDTO UpdateProjectMemberDTO(ProjectMember entity, ShortProjectMemberDTO dto)
        {
            dto.CreationDate = entity.CreationDate;
            dto.Disabled = entity.Disabled;
            dto.DisabledDate = entity.DisabledDate;
            dto.EmailNotification = entity.EmailNotification;
            dto.MemberId = entity.MemberId;
            dto.ProjectId = entity.ProjectId;
            dto.Id = entity.Id;
            dto.IsHidden = entity.IsHidden;

            dto.Country = entity.Member.Country;
            dto.Email = entity.Member.Email;
            dto.ExternalId = entity.Member.ExternalId;
            dto.FirstName = entity.Member.FirstName;
            dto.LastName = entity.Member.LastName;
            dto.FullName = entity.Member.FullName;

            return dto;
        }

        public ProjectMember CreateProjectMember(Member member)
        {
            // The repository supplies only a blank instance. Both the Member navigation property
            // and MemberId are assigned so that they agree, and the member starts enabled and
            // visible with a local-time creation stamp.
            var projectMember = _projectRepository.CreateProjectMember();
            projectMember.Member = member;
            projectMember.MemberId = member.Id;
            projectMember.CreationDate = DateTime.Now;
            projectMember.Disabled = false;
            projectMember.IsHidden = false;
            return projectMember;
        }

        public Project CreateProject(ShortProjectDTO dto)
        {
            // OwnerId, CreationDate and Disabled are set only here. UpdateProject never writes
            // them, so a later update from a DTO cannot change the owner.
            var project = _projectRepository.CreateProject();
            project.CreationDate = DateTime.Now;
            project.Disabled = false;
            project.OwnerId = dto.OwnerId;
            return UpdateProject(dto, project);
        }

        public ProjectSearch CreateProjectSearch(ProjectSearchDTO dto)
        {
            // Domain and SortingPropertyName pass through TrimOrNull. The other criteria,
            // including paging, are copied unchanged.
            return new ProjectSearch()
            {
                Domain = dto.Domain.TrimOrNull(),
                OwnerId = dto.OwnerId,
                Match = dto.Match,
                Ascending = dto.Ascending,
                PageIndex = dto.PageIndex,
                PageSize = dto.PageSize,
                SortingPropertyName = dto.SortingPropertyName.TrimOrNull()
            };
        }

        /// <summary>
        /// Writes back only the editable settings. Id, OwnerId, CreationDate and Disabled are left
        /// as they are, and the four fields nulled in UpdateShortProjectDTO have no counterpart
        /// here.
        /// </summary>
        public Project UpdateProject(ShortProjectDTO dto, Project entity)
        {
            entity.DigestEmailTemplateId = dto.DigestEmailTemplateId;
            entity.Domain = dto.Domain;
            entity.EnableRssFeed = dto.EnableRssFeed;
            entity.HasAgreement = dto.HasAgreement;
            entity.HasGuestAccess = dto.HasGuestAccess;
            entity.IncomingEmail = dto.IncomingEmail;
            entity.InvitationEmailTemplateId = dto.InvitationEmailTemplateId;
            entity.LongDescription = dto.LongDescription;
            entity.NotifyByEmail = dto.NotifyByEmail;
            entity.ShortDescription = dto.ShortDescription;
            entity.StorageLocation = dto.StorageLocation;
            entity.SyndFeedKey = dto.SyndFeedKey;
            entity.Title = dto.Title;
            entity.TwitterAccount = dto.TwitterAccount;
            entity.TwitterOAuthToken = dto.TwitterOAuthToken;
            entity.TwitterOAuthTokenSecret = dto.TwitterOAuthTokenSecret;
            entity.TwitterOAuthVerifier = dto.TwitterOAuthVerifier;
            entity.TwitterPassword = dto.TwitterPassword;
            return entity;
        }
        #endregion
    }
}
