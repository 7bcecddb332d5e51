/*
 * Converts events between domain entities and DTOs and builds EventSearch criteria. A new event
 * comes from the repository factory and gets its creation date, project and author once. It then
 * goes through UpdateEvent, which every edit also uses and which stores the notification target as
 * an id plus a one-letter type. UpdateShortEventDTO reads that pair back and fills the shared
 * fields. CreateEventDTO adds extended properties, registrations and the first linked resource,
 * then hands the DTO to UpdateShortEventDTO.
 */
using Seedwork.CrossCutting.Extensions;
using Socle.Contract.EventBlock;
using Socle.DomainModel.Course.EventBlock;
using System.Linq;

namespace Socle.Application.Adapters
{
    public class EventAdapter
    {
        /// <summary>
        /// A ResourceAdapter, used to map the event's first linked resource.
        /// </summary>
        private readonly ResourceAdapter _ideaAdapter;
        private readonly IEventRepository _eventRepository;

        public EventAdapter(ResourceAdapter ideaAdapter, IEventRepository eventRepository)
        {
            _ideaAdapter = ideaAdapter;
            _eventRepository = eventRepository;
        }



        /// <summary>
        /// Null Ascending becomes false; paging values pass through unchanged.
        /// </summary>
        public EventSearch CreateEventSearch(EventSearchDTO dto)
        {
            var result = new EventSearch()
            {
                ProjectId = dto.ProjectId,
                NotificationDestinationId = dto.NotificationDestinationId,
                NotificationProjectMemberId = dto.NotificationProjectMemberId,
                Match = dto.Match,
                Ascending = dto.Ascending == true,
                PageIndex = dto.PageIndex,
                PageSize = dto.PageSize,
                SortingPropertyName = dto.SortingPropertyName.TrimOrNull(),
            };

            return result;
        }


        public Event CreateEvent(ShortEventDTO dto)
        {
            var entity = _eventRepository.CreateEvent();
            // CreationDate here and UpdateDate in UpdateEvent come from separate DateTime.Now
            // calls, so a new event's two timestamps can differ slightly.
            entity.CreationDate = System.DateTime.Now;
            entity.ProjectId = dto.ProjectId;
            entity.AuthorId = dto.AuthorId;
            return UpdateEvent(dto, entity);
        }

        public Event UpdateEvent(ShortEventDTO dto, Event entity)
        {
            entity.Illustration = dto.Illustration.TrimOrNull();
            entity.Title = dto.Title.TrimOrNull();
            entity.Content = dto.Content.TrimOrNull();
            // Every update, including the one at creation, refreshes UpdateDate with local time.
            entity.UpdateDate = System.DateTime.Now;
            entity.HighlightedFrom = dto.HighlightedFrom;
            entity.HighlightedTo = dto.HighlightedTo;
            entity.IsHighlighted = dto.IsHighlighted;
            // A destination id takes precedence: if both ids are given, the project member id is
            // not stored and the type becomes L. With neither id, NotificationId is cleared and
            // the type is E.
            if (dto.NotificationDestinationId != null)
            {
                entity.NotificationId = dto.NotificationDestinationId;
                entity.NotificationType = "L";
            }
            else if (dto.NotificationProjectMemberId != null)
            {
                entity.NotificationId = dto.NotificationProjectMemberId;
                entity.NotificationType =  "M";
            }
            else
            {
                entity.NotificationId = null;
                entity.NotificationType = "E";
            }
            entity.Illustration = dto.Illustration.TrimOrNull();
            entity.Location = dto.Location.TrimOrNull();
            entity.ReminderOn = dto.ReminderOn;
            entity.ReminderUnit = dto.ReminderUnit.TrimOrNull();
            entity.ReminderValue = dto.ReminderValue;
            entity.MessageType = dto.MessageType;
            entity.SpocSessionSectionId = dto.SpocSessionSectionId;
            entity.IsMission = dto.IsMission;
            entity.StartDate = dto.StartDate;
            entity.EndDate = dto.EndDate;
            entity.EventType = dto.EventType;      
            entity.EventCapacity = dto.EventCapacity;

            return entity;
        }



        public EventDTO CreateEventDTO(Event entity)
        {
            var dto = new EventDTO();


            entity.ExtProps.ForEach((propExt) =>
            {
               // The Value entry is preferred; LongValue is used only when Value is null.
               dto.ExtProps.Add(propExt.Key, propExt.Value ?? propExt.LongValue);
            });


            dto.Registrations.AddRange(entity.Registrations.Select(r => CreateEventRegistrationDTO(r)));

            // Only the first EventResource is mapped and any others are not exposed; with none,
            // Resource keeps its default.
            if (entity.EventResources.Any())
            {
                dto.Resource = _ideaAdapter.CreateShortResourceDTO(entity.EventResources.ElementAt(0).Resource);
            }

            // UpdateShortEventDTO returns the instance it received, so the cast gives back this
            // same EventDTO.
            return UpdateShortEventDTO(entity, dto) as EventDTO;
        }


        public ShortEventDTO CreateShortEventDTO(Event entity)
        {
            return UpdateShortEventDTO(entity, new ShortEventDTO());
        }

        public EventRegistrationDTO CreateEventRegistrationDTO(EventRegistration entity)
        {
            return new EventRegistrationDTO()
            {
                Id = entity.Id,
                CreationDate = entity.CreationDate,
                Attendance = entity.Attendance,
                EventId = entity.EventId,
                ProjectMemberId = entity.ProjectMemberId,
                Status = entity.Status,
                StatusDate = entity.StatusDate,
            };
        }


        public ShortEventDTO UpdateShortEventDTO(Event entity, ShortEventDTO dto)
        {
            dto.StartDate = entity.StartDate;
            dto.EndDate = entity.EndDate;
            dto.EventType = entity.EventType;
            dto.EventCapacity = entity.EventCapacity;
            dto.CreationDate = entity.CreationDate;
            dto.Illustration = entity.Illustration;
            dto.Id = entity.Id;
            dto.ProjectId = entity.ProjectId;
            dto.AuthorId = entity.AuthorId;
            dto.Content = entity.Content;
            // Reverses the encoding in UpdateEvent. M and P both map to the project member id,
            // while E or any other type leaves both notification ids at their defaults. A stored P
            // therefore becomes M once this DTO goes back through UpdateEvent.
            if (entity.NotificationType == "L") {
                dto.NotificationDestinationId = entity.NotificationId;
            }
            else if (entity.NotificationType =="M" || entity.NotificationType == "P")
            {
                dto.NotificationProjectMemberId = entity.NotificationId;
            }
           



            dto.HighlightedFrom = entity.HighlightedFrom;
            dto.HighlightedTo = entity.HighlightedTo;
            dto.Illustration = entity.Illustration;
            dto.IsHighlighted = entity.IsHighlighted;
            dto.IsMission = entity.IsMission;
            dto.Location = entity.Location;
            dto.MessageType = entity.MessageType;
            // ParentId is read out here, but neither CreateEvent nor UpdateEvent writes it.
            dto.ParentId = entity.ParentId;
            dto.ReminderOn = entity.ReminderOn;
            dto.ReminderUnit = entity.ReminderUnit;
            dto.ReminderValue = entity.ReminderValue;
            dto.SpocSessionSectionId = entity.SpocSessionSectionId;
            dto.Title = entity.Title;
            dto.UpdateDate = entity.UpdateDate;

            return dto;
        }





    }
}
