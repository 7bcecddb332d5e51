using System.Collections.Generic;
using System.Linq;
using Socle.DomainModel.Course.EventBlock;
using Seedwork.Infrastructure.EF;
using Seedwork.DomainModel.Specifications;

namespace Socle.Infrastructure.Data.Repositories.Course
{
    /// <summary>
    /// Represents the Event repository implements interface IEventRepository
    /// </summary>
    public class EventRepository : EFRepositoryBase<JaltaRelDbContext>, IEventRepository
    {       
        public EventRepository(JaltaRelDbContext context) : base(context)
        {
        }

        /// <summary>
        /// Get a Event by id
        /// </summary>
        public Event GetEventById(int eventId)
        {
            return this._context.Events.Find(eventId);
        }

        /// <summary>
        /// Get a Event by externalId
        /// </summary>
        public Event GetEventByExternalId(string externalId, int projectId)
        {
            // External ids are only matched within one project, so the same externalId may exist
            // in several projects. It returns null if none matches, and the first match if several
            // do.
            return this._context.Events.FirstOrDefault(m => m.ProjectId == projectId && m.ExternalId == externalId);
        }

        /// <summary>
        /// Get a collection of Event considering a specification
        /// </summary>
        public IEnumerable<Event> SearchEvent(ISpecification<Event> specification)
        {
            // AsEnumerable keeps the specification's filter in SQL; the result runs when it is
            // enumerated, so the context must still be alive then.
            return _context.Events.Where(specification.SatisfiedBy()).AsEnumerable();
        }

        /// <summary>
        /// Create a Event
        /// </summary>
        public Event CreateEvent()
        {
            var evt = this._context.Events.Create();
            // Add returns the same instance, now tracked as Added and saved with the context.
            return this._context.Events.Add(evt);
        }

        /// <summary>
        /// Delete delete an eventResource from an Event
        /// </summary>
        public void DeleteEventResource(EventResource eventResource)
        {
            // Event resources are stored in the IdeaEvents set, so they are removed from there.
            this._context.IdeaEvents.Remove(eventResource);
        }

        /// <summary>
        /// Delete delete an eventExtProp from an Event
        /// </summary>
        public void DeleteEventExtProp(EventExtProp eventExtProp)
        {
            this._context.EventExtProps.Remove(eventExtProp);
        }
    }
}
