/*
 * Converts resource-training assignments between contract DTOs and domain entities in both
 * directions. On the way in, a search DTO becomes search criteria, and a short DTO becomes a
 * repository-created entity. CreateResourceTraining sets the fields fixed at creation, then hands
 * off to UpdateResourceTraining for the editable ones. On the way out,
 * UpdateShortResourceTrainingDTO is the shared field copier behind both the short and full DTO
 * builders, and the full DTO also gets nested resource, member, assigner and event DTOs from the
 * injected adapters.
 */
using Seedwork.CrossCutting.Extensions;
using Socle.Contract.ResourceBlock;
using Socle.Contract.ResourceTrainingBlock;
using Socle.DomainModel.Course.ResourceTrainingBlock;
using System;
using System.Collections.Generic;

namespace Socle.Application.Adapters
{
    public class ResourceTrainingAdapter
    {
        private readonly ResourceAdapter _resourceAdapter;
        private readonly ProjectAdapter _projectAdapter;
        private readonly EventAdapter _eventAdapter;

        private readonly IResourceTrainingRepository _resourceTrainingRepository;

        public ResourceTrainingAdapter(ResourceAdapter resourceAdapter, ProjectAdapter projectAdapter, EventAdapter eventAdapter, IResourceTrainingRepository resourceTrainingRepository)
        {
            _resourceAdapter = resourceAdapter;
            _resourceTrainingRepository = resourceTrainingRepository;
            _projectAdapter = projectAdapter;
            _eventAdapter = eventAdapter;
        }

        /// <summary>
        /// Status and SortingPropertyName go through TrimOrNull, so blank text becomes null in the
        /// criteria; paging, sorting and match values are copied as given.
        /// </summary>
        public ResourceTrainingSearch CreateResourceTrainingSearch(ResourceTrainingSearchDTO dto)
        {
            return new ResourceTrainingSearch()
            {
                ProjectMemberId = dto.ProjectMemberId,
                ResourceId = dto.ResourceId,
                IsExcluded = dto.IsExcluded,
                Status = dto.Status.TrimOrNull(),
                Match = dto.Match,
                Ascending = dto.Ascending,
                PageIndex = dto.PageIndex,
                PageSize = dto.PageSize,
                SortingPropertyName = dto.SortingPropertyName.TrimOrNull(),
                EventId = dto.EventId,
                MatchStatus = dto.MatchStatus,
                RowLimit = dto.RowLimit
            };
        }

        /// <summary>
        /// Owner fields (member, resource, assigner, assigner kind, mandatory flag, creation date)
        /// are set only here, because UpdateResourceTraining leaves them alone, so editing an
        /// existing assignment cannot move it to another member or resource.
        /// </summary>
        public ResourceTraining CreateResourceTraining(ShortResourceTrainingDTO dto)
        {
            var resourceTraining = _resourceTrainingRepository.CreateResourceTraining();
            // A creation date sent by the caller is kept; otherwise the local current time is
            // used.
            resourceTraining.CreationDate = dto.CreationDate.HasValue ? dto.CreationDate : DateTime.Now;
            resourceTraining.ProjectMemberId = dto.ProjectMemberId;
            resourceTraining.ResourceId = dto.ResourceId;
            resourceTraining.AssignerId = dto.AssignerId;
            resourceTraining.Mandatory = dto.Mandatory;
            resourceTraining.AssignerKind = dto.AssignerKind;
            
            return UpdateResourceTraining(dto, resourceTraining);
        }

        /// <summary>
        /// Writes only the editable progress fields onto an existing entity and returns the same
        /// instance, so it serves both creation and later edits.
        /// </summary>
        public ResourceTraining UpdateResourceTraining(ShortResourceTrainingDTO dto, ResourceTraining entity)
        {
            entity.ExpirationDate = dto.ExpirationDate;
            entity.ElapsedTime = dto.ElapsedTime;
            entity.Habilitation = dto.Habilitation;
            entity.IsExcluded = dto.IsExcluded;
            entity.Periodicity = dto.Periodicity;
            entity.Score = dto.Score;
            entity.ScoreDate = dto.ScoreDate;
            entity.Status = dto.Status.TrimOrNull();
            entity.StatusDate = dto.StatusDate;
            entity.TargetDate = dto.TargetDate;
            entity.EventId = dto.EventId;

            return entity;
        }

        /// <summary>
        /// The resource and project member are passed to their adapters as they are, so this
        /// expects them to be loaded on the entity.
        /// </summary>
        public ResourceTrainingDTO CreateResourceTrainingDTO(ResourceTraining entity)
        {
            var resourceTrainingDTO = new ResourceTrainingDTO();
            resourceTrainingDTO.Resource = _resourceAdapter.CreateShortResourceDTO(entity.Resource);
            resourceTrainingDTO.ProjectMember = _projectAdapter.CreateShortProjectMemberDTO(entity.ProjectMember);
            resourceTrainingDTO.Assigner = entity.Assigner != null ? _projectAdapter.CreateShortProjectMemberDTO(entity.Assigner) : null;

            // The event and assigner are optional and map to null when missing, while the resource
            // and member objects are passed to their adapters as they are.
            resourceTrainingDTO.Event = entity.Event != null ? _eventAdapter.CreateShortEventDTO(entity.Event) : null;

            // The cast succeeds because UpdateShortResourceTrainingDTO fills and returns the very
            // object it was given, which here is a ResourceTrainingDTO.
            return (ResourceTrainingDTO)UpdateShortResourceTrainingDTO(entity, resourceTrainingDTO);
        }

        /// <summary>
        /// Gives only the flat field copy, without the nested resource, member, assigner or event
        /// objects.
        /// </summary>
        public ShortResourceTrainingDTO CreateShortResourceTrainingDTO(ResourceTraining entity)
        {
            return UpdateShortResourceTrainingDTO(entity, new ShortResourceTrainingDTO());
        }

        /// <summary>
        /// Describes an assignment that has no stored entity yet: Assigned is false and Id stays
        /// unset, unlike entity-based DTOs, where UpdateShortResourceTrainingDTO sets Assigned to
        /// true.
        /// </summary>
        public ShortResourceTrainingDTO CreateNotAssignedResourceTrainingDTO(int resourceId, int projectMemberId, int? assignerId, DateTime? creationDate, int? sourceAssignId)
        {
            return new ShortResourceTrainingDTO()
            {
                ResourceId = resourceId,
                Assigned = false,
                ProjectMemberId = projectMemberId,
                AssignerId = assignerId,
                CreationDate = creationDate,
                SourceAssignId = sourceAssignId,
            };
        }

        /// <summary>
        /// ProjectMember and its Member are dereferenced directly and must be loaded, while a
        /// missing assigner yields a null name and an AssignerId of 0. AssignDate and CreationDate
        /// both come from the entity's CreationDate.
        /// </summary>
        public ShortResourceTrainingForProjectMemberDTO CreateShortProjectMemberForAssignDTO(ResourceTraining resourceTraining)
        {
            return new ShortResourceTrainingForProjectMemberDTO()
            {
                ProjectMemberId = resourceTraining.ProjectMemberId,
                FullName = resourceTraining.ProjectMember.Member.FullName,
                CreationDate = resourceTraining.CreationDate,
                AssignerFullName = resourceTraining.Assigner?.Member?.FullName,
                AssignerId = resourceTraining.AssignerId.GetValueOrDefault(),
                AssignDate = resourceTraining.CreationDate,
                StatusDate = resourceTraining.StatusDate,
                Status = resourceTraining.Status,
                ElapsedTime = resourceTraining.ElapsedTime,
                Score = resourceTraining.Score,
                AssignerKind = resourceTraining.AssignerKind
            };
        }

        /// <summary>
        /// Shared by CreateShortResourceTrainingDTO and CreateResourceTrainingDTO, so a field added
        /// here appears in both outputs.
        /// </summary>
        public ShortResourceTrainingDTO UpdateShortResourceTrainingDTO(ResourceTraining entity, ShortResourceTrainingDTO dto)
        {
            dto.AssignerId = entity.AssignerId;
            dto.CreationDate = entity.CreationDate;
            dto.ElapsedTime = entity.ElapsedTime;
            dto.ExpirationDate = entity.ExpirationDate;
            dto.Habilitation = entity.Habilitation;
            dto.Id = entity.Id;
            dto.Periodicity = entity.Periodicity;
            dto.ProjectMemberId = entity.ProjectMemberId;
            dto.ResourceId = entity.ResourceId;
            dto.Score = entity.Score;
            dto.ScoreDate = entity.ScoreDate;
            dto.Status = entity.Status;
            dto.StatusDate = entity.StatusDate;
            dto.TargetDate = entity.TargetDate;
            // Marks the DTO as backed by a stored assignment, which is how callers tell it apart
            // from the placeholders of CreateNotAssignedResourceTrainingDTO.
            dto.Assigned = true;
            dto.IsExcluded = entity.IsExcluded;
            dto.EventId = entity.EventId;
            dto.Mandatory = entity.Mandatory;
            dto.ExternalId = entity.ExternalId;

            return dto;
        }
    }
}
