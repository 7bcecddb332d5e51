/*
 * Converts destinations between domain entities and DTOs, where a destination is either a
 * SysDestination or an AudDestination sharing the Destination base fields. Creation picks the
 * subtype from the DTO's runtime type, stamps creation data, then applies the editable fields
 * through UpdateDestination. Outgoing mapping dispatches on the entity's runtime type. The short
 * form carries only the shared fields. The full form also lists project members, built by
 * ProjectAdapter, and for AudDestination its resource assignments. Search DTOs become
 * DestinationSearch or AudDestinationResourceSearch criteria, with strings passed through
 * TrimOrNull.
 */
using Seedwork.CrossCutting.Extensions;
using Seedwork.DomainModel.Specifications;
using Socle.Contract;
using Socle.Contract.DestinationBlock;
using System;
using System.Linq;
using Destination = Socle.DomainModel.Unit.DestinationBlock.Destination;
using AudDestination = Socle.DomainModel.Unit.DestinationBlock.AudDestination;
using SysDestination = Socle.DomainModel.Unit.DestinationBlock.SysDestination;
using Socle.DomainModel.Unit.DestinationBlock;

namespace Socle.Application.Adapters
{
    public class DestinationAdapter
    {
        private readonly IDestinationRepository _destinationRepository;
        /// <summary>
        /// Maps each linked ProjectMember into its short DTO when full destination DTOs are built.
        /// </summary>
        private readonly ProjectAdapter _projectAdapter;


        public DestinationAdapter(IDestinationRepository destinationRepository, ProjectAdapter projectAdapter)
        {
            _destinationRepository = destinationRepository;
            _projectAdapter = projectAdapter;
        }

     

        /// <summary>
        /// Only a ShortAudDestinationDTO, or a type derived from it, yields an AudDestination;
        /// every other DTO, including a plain DestinationDTO, gets a SysDestination.
        /// </summary>
        public Destination CreateDestination(DestinationDTO dto)
        {
           
            Destination entity = null;
            if (dto is Contract.DestinationBlock.ShortAudDestinationDTO)
            {
                entity = _destinationRepository.CreateAudDestination();
            }
            else
            {
                entity = _destinationRepository.CreateSysDestination();
            }

            // CreationDate uses local time from DateTime.Now; AuthorId and ProjectId are set only
            // here because UpdateDestination does not touch them.
            entity.CreationDate = System.DateTime.Now;
            entity.AuthorId = dto.AuthorId;
            entity.ProjectId = dto.ProjectId;
            return UpdateDestination(dto, entity);
        }

        public DestinationSearch CreateDestinationSearch(DestinationSearchDTO dto)
        {
            var result = new DestinationSearch()
            {
                ProjectId = dto.ProjectId,
                ProjectMemberId = dto.ProjectMemberId,
                ResourceId = dto.ResourceId,
                ExternalId = dto.ExternalId.TrimOrNull(),
                AuthorId = dto.AuthorId,
                Match = dto.Match,
                Ascending = dto.Ascending == true,
                PageIndex = dto.PageIndex,
                PageSize = dto.PageSize,
                SortingPropertyName = dto.SortingPropertyName.TrimOrNull(),
            };

            return result;
        }

        public AudDestinationResourceSearch CreateAudDestinationResourceSearch(AudDestinationResourceSearchDTO dto)
        {
            // Unlike CreateDestinationSearch, no Match, ProjectId or ExternalId is copied; the
            // search is scoped by project member, destination and resource.
            var result = new AudDestinationResourceSearch()
            {

                ProjectMemberId = dto.ProjectMemberId,
                AudDestinationId = dto.AudDestinationId,
                ResourceId = dto.ResourceId,

                Ascending = dto.Ascending == true,
                PageIndex = dto.PageIndex,
                PageSize = dto.PageSize,
                SortingPropertyName = dto.SortingPropertyName.TrimOrNull(),
            };

            return result;
        }


        /// <summary>
        /// Shared by creation and edits; it overwrites all three fields from the DTO and returns
        /// the entity it was given.
        /// </summary>
        public Destination UpdateDestination(DestinationDTO dto, Destination entity)
        {
            entity.Description = dto.Description.TrimOrNull();
            entity.ExternalId = dto.ExternalId.TrimOrNull();
            entity.Title = dto.Title.TrimOrNull();
            return entity;
        }

        /// <summary>
        /// Fills the shared fields into a DTO the caller has already created and returns that same
        /// object. The typed callers below can therefore cast the result back to the subtype they
        /// passed in: a new SysDestinationDTO comes back as that same SysDestinationDTO.
        /// </summary>
        public DestinationDTO UpdateDestinationDTO(Destination entity, DestinationDTO dto)
        {
            dto.AuthorId = entity.AuthorId;
            dto.CreationDate = entity.CreationDate;
            dto.Description = entity.Description;
            dto.ExternalId = entity.ExternalId;
            dto.Id = entity.Id;
            dto.ProjectId = entity.ProjectId;
            dto.Title = entity.Title;

            return dto;
        }

        public PagingDTO<DestinationDTO> CreatePagingDestinationDTO(IPageResult<Destination> entities)
        {
            var result = new PagingDTO<DestinationDTO>()
            {
                Count = entities.Count.Value,
                Items = entities.Items.Select(g => CreateShortDestinationDTO(g)).ToList(),
            };

            return result;
        }

        public PagingDTO<ShortSysDestinationDTO> CreatePagingSysDestinationDTO(IPageResult<SysDestination> entities)
        {
            var result = new PagingDTO<ShortSysDestinationDTO>()
            {
                Count = entities.Count.Value,
                Items = entities.Items.Select(g => CreateShortSysDestinationDTO(g)).ToList(),
            };

            return result;
        }

        public PagingDTO<ShortAudDestinationDTO> CreatePagingAudDestinationDTO(IPageResult<AudDestination> entities)
        {
            var result = new PagingDTO<ShortAudDestinationDTO>()
            {
                Count = entities.Count.Value,
                Items = entities.Items.Select(g => CreateShortAudDestinationDTO(g)).ToList(),
            };

            return result;
        }


        public DestinationDTO CreateSysDestinationDTO(SysDestination entitiy)
        {
            var result = UpdateDestinationDTO(entitiy, new SysDestinationDTO()) as SysDestinationDTO;
            // Each entry in ProjectMembers is a link whose ProjectMember is handed to
            // ProjectAdapter for its short DTO.
            result.ProjectMembers.AddRange(entitiy.ProjectMembers.Select(pm=>_projectAdapter.CreateShortProjectMemberDTO(pm.ProjectMember)));
            return result;
        }
        public DestinationDTO CreateAudDestinationDTO(AudDestination entitiy)
        {
            var result = UpdateDestinationDTO(entitiy, new AudDestinationDTO()) as AudDestinationDTO;
            result.ProjectMembers.AddRange(entitiy.ProjectMembers.Select(pm => _projectAdapter.CreateShortProjectMemberDTO(pm.ProjectMember)));
            // Resource assignments are listed only for AudDestination, each one mapped by
            // CreateAudDestinationResourceDTO.
            result.Resources.AddRange(entitiy.Resources.Select(r => CreateAudDestinationResourceDTO(r)));
            return result;
        }
        public ShortSysDestinationDTO CreateShortSysDestinationDTO(SysDestination entitiy)
        {
            return UpdateDestinationDTO(entitiy, new ShortSysDestinationDTO()) as ShortSysDestinationDTO;
        }
        public ShortAudDestinationDTO CreateShortAudDestinationDTO(AudDestination entitiy)
        {
            return UpdateDestinationDTO(entitiy, new ShortAudDestinationDTO()) as ShortAudDestinationDTO;
        }

        /// <summary>
        /// Dispatches on the runtime type; a Destination that is neither SysDestination nor
        /// AudDestination raises ArgumentException.
        /// </summary>
        public DestinationDTO CreateShortDestinationDTO(Destination entity)
        {
            if (entity is SysDestination)
            {
                return CreateShortSysDestinationDTO((SysDestination)entity);
            }
            else if (entity is AudDestination)
            {
                return CreateShortAudDestinationDTO((AudDestination)entity);
            }
            else
            {
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Same dispatch as CreateShortDestinationDTO, but to the full forms that include member
        /// and resource lists.
        /// </summary>
        public DestinationDTO CreateDestinationDTO(Destination entity)
        {
            if (entity is SysDestination)
            {
                return CreateSysDestinationDTO((SysDestination)entity);
            }
            else if (entity is AudDestination)
            {
                return CreateAudDestinationDTO((AudDestination)entity);
            }
            else
            {
                throw new ArgumentException();
            }

        }


        public AudDestinationResourceDTO CreateAudDestinationResourceDTO(AudDestinationResource entity)
        {
            var result = new AudDestinationResourceDTO()
            {
                AudDestinationId = entity.AudDestinationId,
                ClosingDate = entity.ClosingDate,
                CreationDate = entity.CreationDate,
                DesiredEndDate = entity.DesiredEndDate,
                OpeningDate = entity.OpeningDate,
                ResourceId = entity.ResourceId,
                AssignerId = entity.AssignerId,
                AssignerFullName = entity.Assigner?.Member?.FullName,
                Title = entity.AudDestination?.Title
            };

            return result;
        }


    }

}
