/*
 * Translates organisation data between domain entities, DTOs, search objects and directory (LDAP)
 * structures. On read, it builds DTO trees: a flat entity collection is first arranged by
 * BuildTreeHierarchy and then mapped recursively, with each node's project members and resources.
 * An LDAP organization is mapped down through its business units and departments in the same way.
 * On write, the code asks the repository for a new Organisation, sets creation data, then copies
 * the editable fields through UpdateOrganisation; top-level organisations additionally get Sort 1.
 * The search builders resolve the requested organisation ids through
 * OrganisationDomainService.SearchOrganisation before building the query object.
 */
namespace Socle.Application.Adapters
{
    using System;
    using System.Linq;

    using Seedwork.CrossCutting.Extensions;
    using Seedwork.Infrastructure.LDAP;

    using Socle.Contract;
    using Socle.Contract.OrganisationBlock;
    using Socle.DomainModel.Unit.OrganisationBlock;

    public class OrganisationAdapter
    {
        private readonly ProjectAdapter _projectAdapter;

        private readonly DestinationAdapter _destinationAdapter;

        private readonly IOrganisationRepository _organisationRepository;

        private readonly OrganisationDomainService _organisationDomainService;

        public OrganisationAdapter(
            ProjectAdapter projectAdapter,
            DestinationAdapter listAdapter,
            IOrganisationRepository organisationRepository,
            OrganisationDomainService organisationDomainService)
        {
            this._projectAdapter = projectAdapter;
            this._destinationAdapter = listAdapter;
            this._organisationRepository = organisationRepository;
            this._organisationDomainService = organisationDomainService;
        }

        #region Organisation
        /// <summary>
        /// BuildTreeHierarchy reduces the collection to one Organisation, which is then mapped
        /// recursively. Only what hangs under that node reaches the returned DTO.
        /// </summary>
        public OrganisationDTO CreateOrganisationDTO(System.Collections.Generic.IEnumerable<Organisation> entities)
        {
            var root = entities.BuildTreeHierarchy();
            return CreateOrganisationDTO(root);
        }

        /// <summary>
        /// Each Descendant is mapped by this same overload, so the DTO mirrors the entity tree to
        /// any depth, and every level also carries its project members and resources.
        /// </summary>
        public OrganisationDTO CreateOrganisationDTO(Organisation entity)
        {
            // The cast returns the same OrganisationDTO instance that was passed in, so the
            // collections below can be filled on it directly.
            var dto = UpdateShortOrganisationDTO(entity, new OrganisationDTO()) as OrganisationDTO;
            dto.Descendants.AddRange(entity.Descendants.Select(d => { return CreateOrganisationDTO(d); }));
            dto.ProjectMembers.AddRange(entity.ProjectMembers.Select(m => this.CreateOrganisationProjectMemberDTO(m)));
            dto.Resources.AddRange(entity.Resources.Select(r => { return this.CreateOrganisationResourceDTO(r); }));

            return dto;
        }

        public OrganisationProjectMemberDTO CreateOrganisationProjectMemberDTO(OrganisationProjectMember entity)
        {
            return new OrganisationProjectMemberDTO
                {
                    OrganisationId = entity.OrganisationId, 
                    ProjectMemberId = entity.ProjectMemberId, 
                    Id = entity.Id, 
                    Role = entity.Role, 
                };
        }

        public OrganisationResourceDTO CreateOrganisationResourceDTO(OrganisationResource entity)
        {
            // Label and AssignerFullName use null-conditional navigation. A resource whose
            // Organisation, Assigner or Assigner.Member is not loaded gets null for those fields
            // instead of throwing.
            return new OrganisationResourceDTO
                {
                    OrganisationId = entity.OrganisationId, 
                    ClosingDate = entity.ClosingDate, 
                    CreationDate = entity.CreationDate, 
                    DesiredEndDate = entity.DesiredEndDate, 
                    OpeningDate = entity.OpeningDate, 
                    ResourceId = entity.ResourceId, 
                    Label = entity.Organisation?.Label, 
                    AssignerId = entity.AssignerId, 
                    AssignerFullName = entity.Assigner?.Member?.FullName
                };
        }

        public ShortOrganisationDTO CreateShortOrganisationDTO(Organisation entity)
        {
            return UpdateShortOrganisationDTO(entity, new ShortOrganisationDTO());
        }

        /// <summary>
        /// Count is unwrapped with .Value. Each item is mapped by CreateShortOrganisationDTO, so
        /// the page carries no descendants, members or resources.
        /// </summary>
        public PagingDTO<ShortOrganisationDTO> CreatePagingShortOrganisationDTO(
            Seedwork.DomainModel.Specifications.IPageResult<Organisation> entities)
        {
            return new PagingDTO<ShortOrganisationDTO>
            {
                Count = entities.Count.Value, 
                Items =
                    entities.Items.Select(g => { return CreateShortOrganisationDTO(g); }).ToList()
            };
        }

        /// <summary>
        /// Same pattern as the organisation page: Count is unwrapped with .Value and each link is
        /// mapped by CreateOrganisationProjectMemberDTO.
        /// </summary>
        public PagingDTO<OrganisationProjectMemberDTO> CreatePagingProjectMemberOrganisationDTO(
            Seedwork.DomainModel.Specifications.IPageResult<OrganisationProjectMember> entities)
        {
            return new PagingDTO<OrganisationProjectMemberDTO>
                       {
                           Count = entities.Count.Value, 
                           Items =
                               entities.Items.Select(g => { return CreateOrganisationProjectMemberDTO(g); }).ToList()
                       };
        }

        /// <summary>
        /// Builds a three-level DTO tree without ids: the organization, its business units, and
        /// each unit's departments, all given the same projectId. At this top level the O value
        /// serves as both ExternalId and Label.
        /// </summary>
        public OrganisationDTO CreateOrganisationDTO(LDAPOrganization entity, int projectId)
        {
            var dto = new OrganisationDTO { ProjectId = projectId, ExternalId = entity.O, Label = entity.O };
            dto.Descendants.AddRange(entity.BusinessUnits.Select(bu => { return this.CreateOrganisationDTO(bu, projectId); }));
            return dto;
        }

        public OrganisationDTO CreateOrganisationDTO(LDAPBusinessUnit entity, int projectId)
        {
            // For a business unit, Dn becomes ExternalId and Name becomes Label.
            var dto = new OrganisationDTO { ProjectId = projectId, ExternalId = entity.Dn, Label = entity.Name };
            dto.Descendants.AddRange(entity.Departments.Select(dept => { return CreateOrganisationDTO(dept, projectId); }));
            return dto;
        }

        public OrganisationDTO CreateOrganisationDTO(LDAPDepartment dept, int projectId)
        {
            // Departments are leaves of the LDAP tree. Their Dn is the ExternalId and their
            // DepartmentNumber is the Label.
            return new OrganisationDTO { ProjectId = projectId, ExternalId = dept.Dn, Label = dept.DepartmentNumber };
        }

        public Organisation CreateSubOrganisation(ShortOrganisationDTO dto)
        {
            // ProjectId and CreationDate are set only in this creation path. UpdateOrganisation
            // then copies the remaining editable fields and the ancestor link.
            var organisation = this._organisationRepository.CreateOrganisation();
            organisation.CreationDate = DateTime.Now;
            organisation.Disabled = false;
            organisation.ProjectId = dto.ProjectId;
            return UpdateOrganisation(dto, organisation); // Le reste
        }

        public Organisation CreateSubOrganisation(ShortOrganisationDTO dto, int projectMemberId)
        {
            return CreateSubOrganisation(dto);
        }

        public Organisation CreateOrganisation(ShortOrganisationDTO dto)
        {
            var organisation = CreateSubOrganisation(dto);
            // Sort 1 is applied after the shared creation, so it replaces whatever Sort the new
            // entity had. Organisations created through CreateSubOrganisation directly do not get
            // this step.
            organisation.Sort = 1;
            return organisation;
        }
        public Organisation CreateOrganisation(ShortOrganisationDTO dto, int projectMemberId)
        {
            var organisation = CreateSubOrganisation(dto,projectMemberId);
            organisation.Sort = 1;
            return organisation;
        }

        public OrganisationSearch CreateOrganisationSearch(OrganisationSearchDTO dto)
        {
            // Without an OrganisationId, the id filter is an empty list. Otherwise the single id
            // is wrapped in a list and passed, with AllOrganisationBelow, to SearchOrganisation,
            // and the result becomes the filter. Label, ExternalId and SortingPropertyName are
            // trimmed; Disabled and ResourceId are passed through.
            return new OrganisationSearch
                       {
                           ProjectId = dto.ProjectId,
                           ProjectMemberId = dto.ProjectMemberId,
                           OrganisationIds = dto.OrganisationId == null ? new System.Collections.Generic.List<int>() : this._organisationDomainService.SearchOrganisation(
                                        new System.Collections.Generic.List<int> { dto.OrganisationId.Value },
                                        dto.AllOrganisationBelow),
                           ExternalId = dto.ExternalId.TrimOrNull(),
                           RootId = dto.RootId,
                           Match = dto.Match,
                           Ascending = dto.Ascending,
                           PageIndex = dto.PageIndex,
                           PageSize = dto.PageSize,
                           SortingPropertyName = dto.SortingPropertyName.TrimOrNull(),
                           Label = dto.Label.TrimOrNull(), 
                           Disabled = dto.Disabled,
                           ResourceId = dto.ResourceId, 
                       };
        }

        public OrganisationResourceSearch CreateResourceOrganisationSearch(OrganisationResourceSearchDTO dto)
        {
            // Only SortingPropertyName is trimmed; the organisation, member and resource ids and
            // the paging values are copied unchanged.
            return new OrganisationResourceSearch
                       {
                           OrganisationId = dto.OrganisationId, 
                           ProjectMemberId = dto.ProjectMemberId, 
                           ResourceId = dto.ResourceId, 
                           Ascending = dto.Ascending, 
                           PageIndex = dto.PageIndex, 
                           PageSize = dto.PageSize, 
                           SortingPropertyName = dto.SortingPropertyName.TrimOrNull()
                       };
        }

        public LDAPSearch CreateLDAPSearch(LDAPSearchDTO dto)
        {
            // AuthType, IsSslACtive, LoadDepartments, Port, ProjectId and ProtocolVersion are
            // unwrapped with .Value. A DTO missing any of them therefore fails here, before a
            // directory search object exists. Account, path and name strings are copied untrimmed.
            return new LDAPSearch
            {
                AccountOu = dto.AccountOu,
                AccountPwd = dto.AccountPwd, 
                AccountUid = dto.AccountUid, 
                AuthType = dto.AuthType.Value, 
                BusinessUnitName = dto.BusinessUnitName, 
                IsSslACtive = dto.IsSslACtive.Value, 
                LoadDepartments = dto.LoadDepartments.Value, 
                OrganisationName = dto.OrganisationName, 
                Path = dto.Path, 
                Port = dto.Port.Value, 
                ProjectId = dto.ProjectId.Value, 
                ProtocolVersion = dto.ProtocolVersion.Value, 
                DepartmentNumber = dto.DepartmentNumber
            };
        }

        public OrganisationProjectMemberSearch CreateProjectMemberOrganisationSearch(OrganisationProjectMemberSearchDTO dto)
        {
            // Unlike CreateOrganisationSearch, there is no empty-id shortcut. OrganizationIds and
            // AllMemberBelow go straight to SearchOrganisation, and its result becomes the id
            // filter.
            return new OrganisationProjectMemberSearch
                       {
                           OrganisationIds =
                               this._organisationDomainService.SearchOrganisation(
                                   dto.OrganizationIds, 
                                   dto.AllMemberBelow),
                           ProjectMemberId = dto.ProjectMemberId, 
                           Ascending = dto.Ascending, 
                           PageIndex = dto.PageIndex, 
                           PageSize = dto.PageSize, 
                           SortingPropertyName = dto.SortingPropertyName.TrimOrNull()
                       };
        }

        public ShortOrganisationDTO UpdateShortOrganisationDTO(Organisation entity, ShortOrganisationDTO dto)
        {
            // The entity's ListId is exposed as DestinationId. AncestorId and RootId are copied so
            // the DTO keeps the node's place in the tree.
            dto.Address = entity.Address;
            dto.CreationDate = entity.CreationDate;
            dto.Description = entity.Description;
            dto.Disabled = entity.Disabled;
            dto.DisabledDate = entity.DisabledDate;
            dto.ExternalId = entity.ExternalId;
            dto.Illustration = entity.Illustration;
            dto.Label = entity.Label;
            dto.DestinationId = entity.ListId;
            dto.Id = entity.Id;
            dto.ProjectId = entity.ProjectId;
            dto.Sort = entity.Sort;
            dto.AncestorId = entity.AncestorId;
            dto.RootId = entity.RootId;
            return dto;
        }

        public Organisation UpdateOrganisation(ShortOrganisationDTO dto, Organisation entity)
        {
            // Writing AncestorId from the DTO moves the node under whatever ancestor the DTO
            // names, including none. RootId, Sort, ProjectId and ListId are left unchanged.
            entity.Address = dto.Address.TrimOrNull();
            entity.Description = dto.Description.TrimOrNull();
            entity.ExternalId = dto.ExternalId.TrimOrNull();
            entity.Illustration = dto.Illustration.TrimOrNull();
            entity.Label = dto.Label.TrimOrNull();
            entity.AncestorId = dto.AncestorId;
            entity.Disabled = dto.Disabled;
            return entity;
        }

        public Organisation UpdateOrganisationWithoutAncestor(ShortOrganisationDTO dto, Organisation entity)
        {
            // Copies the same fields as UpdateOrganisation except AncestorId, so the node stays
            // where it is in the hierarchy.
            entity.Address = dto.Address.TrimOrNull();
            entity.Description = dto.Description.TrimOrNull();
            entity.ExternalId = dto.ExternalId.TrimOrNull();
            entity.Illustration = dto.Illustration.TrimOrNull();
            entity.Label = dto.Label.TrimOrNull();
            entity.Disabled = dto.Disabled;
            return entity;
        }
        #endregion
    }
}
