/*
 * Pairs each removal on an Event with a repository delete: it takes the child entity that the
 * Event hands back and passes it to IEventRepository, so storage follows the aggregate.
 */
namespace Socle.DomainModel.Course.EventBlock
{
    public class EventDomainService
    {
        private readonly IEventRepository _eventRepository;


        public EventDomainService(
            IEventRepository eventRepository)
        {
            _eventRepository = eventRepository;
        }


        public void DeleteExtProp(Event @event, string key)
        {
            var extProp = @event.DeleteExtProp(key);
            _eventRepository.DeleteEventExtProp(extProp);
        }


        public void RemoveResource(Event @event)
        {
            var ideaResource = @event.RemoveResource();
            _eventRepository.DeleteEventResource(ideaResource);
        }
    }
}
