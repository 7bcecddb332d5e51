/*
 * Application-layer service for events: it reads events by id, by external id within a project, or
 * by search specification and maps them to DTOs through EventAdapter, and it creates and updates
 * events, manages their extended properties and links them to resources. Writes share one order:
 * check arguments, load the event and any resource, validate on the entity, change it directly or
 * through EventDomainService, then call IUnitOfWork.Commit. Fields are injected once and
 * read-only, so calls share no state beyond the unit of work.
 */
using System.Collections.Generic;
using System.Linq;
using Seedwork.CrossCutting.Extensions;
using Seedwork.DomainModel.Business;
using Seedwork.Infrastructure.Data;
using Socle.Application.Adapters;
using Socle.Contract.EventBlock;
using Socle.DomainModel.Content.ResourceBlock;
using Socle.DomainModel.Course.EventBlock;

namespace Socle.Application.Services
{
    public class EventApplicationService : IEventService
    {
        /// <summary>
        /// Despite its name, this holds the resource repository; AddResource and
        /// AddResourceByExternalId load resources through it.
        /// </summary>
        private readonly IResourceRepository _ideaRepository;
        private readonly IEventRepository _eventRepository;
        private readonly EventDomainService _eventDomainService;
        private readonly EventAdapter _eventAdapter;
        private readonly IUnitOfWork _unitOfWork;

        public EventApplicationService(IResourceRepository ideaRepository
            , IEventRepository eventRepository
            , EventDomainService eventDomainService
            , EventAdapter eventAdapter
            , IUnitOfWork unitOfWork)
        {
            _ideaRepository = ideaRepository;
            _eventRepository = eventRepository;
            _eventDomainService = eventDomainService;
            _eventAdapter = eventAdapter;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Gets the event by id.
        /// </summary>
        /// <param name="eventId">The event id.</param>
        /// <returns></returns>
        public EventDTO GetEventById(int eventId)
        {
            var eve = _eventRepository.GetEventById(eventId);
            eve.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Event", eventId);

            return _eventAdapter.CreateEventDTO(eve);
        }

        /// <summary>
        /// Gets an event
        /// </summary>
        /// <param name="externalId">Identifiant externe de l'évènement</param>
        /// <param name="projectId">Identifiant du projet</param>
        /// <returns>EventDTO</returns>
        public EventDTO GetEventByExternalId(string externalId, int projectId)
        {
            // The id is trimmed first, so the null check and the lookup both use the trimmed
            // value; the lookup is scoped to projectId.
            externalId = externalId.TrimOrNull();
            externalId.ThrowArgumentExceptionIfNull("externalId");

            var eve = _eventRepository.GetEventByExternalId(externalId.TrimOrNull(), projectId);

            eve.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Event", externalId, projectId);

            return _eventAdapter.CreateEventDTO(eve);
        }

        /// <summary>
        /// Search events
        /// </summary>
        /// <param name="searchDTO"></param>
        /// <returns></returns>
        public List<ShortEventDTO> SearchEvent(EventSearchDTO searchDTO)
        {
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");
            var spec = EventSpecification.SearchEvent(_eventAdapter.CreateEventSearch(searchDTO));

            var events = _eventRepository.SearchEvent(spec).Select(m =>
            {
                return _eventAdapter.CreateShortEventDTO(m);
            }).ToList();

            return events;
        }

        public EventDTO CreateEvent(ShortEventDTO eventDTO)
        {
            eventDTO.ThrowArgumentExceptionIfNull("eventDTO");
            // A new event must arrive without an Id, and ProjectId is required before the adapter
            // builds the entity.
            eventDTO.Id.ThrowArgumentExceptionIfNotNull("Id");
            eventDTO.ProjectId.ThrowArgumentExceptionIfNull("ProjectId");

            Event eve = _eventAdapter.CreateEvent(eventDTO);

            eve.Validate().ThrowBusinessExceptionIfError();

            // The DTO is mapped only after Commit, so it shows the event as it stands once the
            // commit has run.
            _unitOfWork.Commit();

            var res = _eventAdapter.CreateEventDTO(eve);

            return res;
        }

        public void UpdateEvent(ShortEventDTO eventDTO)
        {
            eventDTO.ThrowArgumentExceptionIfNull("eventDTO");
            eventDTO.Id.ThrowArgumentExceptionIfNull("Id");

            Event eve = _eventRepository.GetEventById(eventDTO.Id.Value);
            eve.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Event", eventDTO.Id);

            // The adapter copies the DTO onto the loaded event before validation, so a failed
            // check leaves the tracked entity changed in memory but skips Commit.
            _eventAdapter.UpdateEvent(eventDTO, eve);

            eve.Validate().ThrowBusinessExceptionIfError();

            _unitOfWork.Commit();
        }

        public void CreateOrUpdateExtProp(int messageId, string key, string value)
        {
            key.ThrowArgumentExceptionIfNull("key");
            value.ThrowArgumentExceptionIfNull("value");
            // messageId is used as the event id for this lookup.
            Event eve = _eventRepository.GetEventById(messageId);
            eve.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Event", messageId);

            // No validation step precedes this call, unlike DeleteExtProp.
            eve.CreateOrUpdateExtProp(key, value);

            _unitOfWork.Commit();
        }

        public void DeleteExtProp(int eventId, string key)
        {
            key.ThrowArgumentExceptionIfNull("key");
            Event eve = _eventRepository.GetEventById(eventId);
            eve.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Event", eventId);

            eve.ValidateDeleteExtProp(key).ThrowBusinessExceptionIfError();

            _eventDomainService.DeleteExtProp(eve, key);

            _unitOfWork.Commit();
        }

        public void AddResource(int eventId, int ideaId)
        {
            Event eve = _eventRepository.GetEventById(eventId);
            eve.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Event", eventId);

            Resource idea = _ideaRepository.GetResourceById(ideaId);
            idea.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Resource", ideaId);

            // Validation precedes AddResource, so a rejected resource leaves the event unchanged
            // and nothing is committed.
            eve.ValidateAddResource(idea).ThrowBusinessExceptionIfError();

            eve.AddResource(idea);

            _unitOfWork.Commit();
        }

        public void AddResourceByExternalId(int eventId, string ideaExternalId)
        {
            Event eve = _eventRepository.GetEventById(eventId);
            eve.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Event", eventId);

            // The external id is resolved inside the event's own project; ProjectId is read with
            // .Value, so an event without a project throws InvalidOperationException here.
            Resource idea = _ideaRepository.GetresourceByExternalId(ideaExternalId, eve.ProjectId.Value);

            idea.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Resource", ideaExternalId, eve.ProjectId.Value);

            eve.ValidateAddResource(idea).ThrowBusinessExceptionIfError();

            eve.AddResource(idea);

            _unitOfWork.Commit();
        }

        /// <summary>
        /// Only the event id is taken; which resource is detached is left to ValidateRemoveResource
        /// and the domain service.
        /// </summary>
        public void RemoveResource(int eventId)
        {
            Event eve = _eventRepository.GetEventById(eventId);
            eve.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Event", eventId);

            eve.ValidateRemoveResource().ThrowBusinessExceptionIfError();

            _eventDomainService.RemoveResource(eve);

            _unitOfWork.Commit();
        }
    }
}
