/*
 * Turns an EventSearch into a query specification over Event; the same search object also carries
 * the paging and sorting options.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Course.EventBlock
{
    public static class EventSpecification
    {
        /// <summary>
        /// Starts from a specification that matches every event and ANDs in one condition per
        /// filter that is set, so an empty search matches all events. CheckProperties runs first so
        /// a sort column is always present.
        /// </summary>
        public static ISpecification<Event> SearchEvent(EventSearch search)
        {
            search.CheckProperties();
            Specification<Event> specification = new TrueSpecification<Event>(search);
            if (search.ProjectId.HasValue) specification &= new DirectSpecification<Event>(m => m.ProjectId == search.ProjectId.Value);
            // NotificationType tells what NotificationId refers to: "L" pairs it with a
            // destination id and "M" with a project member id. Setting both filters matches
            // nothing, since an event has only one type.
            if (search.NotificationDestinationId.HasValue) specification &= new DirectSpecification<Event>(m => m.NotificationType == "L" && m.NotificationId == search.NotificationDestinationId.Value);
            if (search.NotificationProjectMemberId.HasValue) specification &= new DirectSpecification<Event>(m => m.NotificationType == "M" && m.NotificationId == search.NotificationProjectMemberId.Value);
            // An empty Match list adds no filter, so it does not match nothing.
            if (search.Match.Any()) specification &= new DirectSpecification<Event>(m => search.Match.Contains(m.Id));

            return specification;
        }
    }


    public class EventSearch : IPagingOption, ISortingOption
    {
        public int? ProjectId { get; set; }
        public string ExternalId { get; set; }
        public int? NotificationProjectMemberId { get; set; }
        public int? NotificationDestinationId { get; set; }
        public List<int> Match { get; set; }

        public int? PageIndex { get; set; }
        public int? PageSize { get; set; }
        public string SortingPropertyName { get; set; }
        public bool? Ascending { get; set; }

        public EventSearch()
        {
            Match = new List<int>();
        }

        /// <summary>
        /// Fills in "message_id" as the sort column only when none is given, and returns the same
        /// instance for chaining.
        /// </summary>
        public EventSearch CheckProperties()
        {
            SortingPropertyName = SortingPropertyName ?? "message_id";
            return this;
        }
    }
}
