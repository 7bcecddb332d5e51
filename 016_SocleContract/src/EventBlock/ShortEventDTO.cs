/*
 * Summary form of an event or message within a project. It groups content (title, content,
 * illustration, message type), scheduling (start and end dates, capacity, location, event type),
 * reminder settings, a highlighting window, and links to a parent item and to notification
 * targets. The KnownType entry lets a member typed ShortEventDTO also carry an EventDTO.
 */
using Socle.Contract.EventBlock;
using System;
using System.Runtime.Serialization;

namespace Socle.Contract.EventBlock
{
    [DataContract]
    [KnownType(typeof(EventDTO))]
    public class ShortEventDTO
    {
        [DataMember]
        public Nullable<int> Id { get; set; }

        [DataMember]
        public Nullable<int> ProjectId { get; set; }
        
        [DataMember]
        public Nullable<int> AuthorId { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Content { get; set; }

        [DataMember]
        public Nullable<System.DateTime> CreationDate { get; set; }

        [DataMember]
        public Nullable<System.DateTime> UpdateDate { get; set; }

        /// <summary>
        /// Both notification targets are separate nullable ids, so either, both or neither may be
        /// set.
        /// </summary>
        [DataMember]
        public Nullable<int> NotificationDestinationId { get; set; }

        [DataMember]
        public Nullable<int> NotificationProjectMemberId { get; set; }

        [DataMember]
        public string Illustration { get; set; }

        [DataMember]
        public Nullable<int> MessageType { get; set; }

        [DataMember]
        public Nullable<bool> IsMission { get; set; }

        /// <summary>
        /// ParentId refers to another item only by id, so items can form a hierarchy without
        /// nesting objects in the payload.
        /// </summary>
        [DataMember]
        public Nullable<int> ParentId { get; set; }

        [DataMember]
        public Nullable<DateTime> StartDate { get; set; }

        [DataMember]
        public Nullable<DateTime> EndDate { get; set; }

        [DataMember]
        public string EventType { get; set; }

        [DataMember]
        public Nullable<int> EventCapacity { get; set; }

        [DataMember]
        public string Location { get; set; }

        /// <summary>
        /// ReminderOn, ReminderUnit and ReminderValue together describe one reminder. The unit is
        /// free text, and this class does not keep the three consistent.
        /// </summary>
        [DataMember]
        public Nullable<bool> ReminderOn { get; set; }

        [DataMember]
        public string ReminderUnit { get; set; }

        [DataMember]
        public Nullable<int> ReminderValue { get; set; }

        /// <summary>
        /// HighlightedFrom and HighlightedTo bound a time window that sits alongside the separate
        /// IsHighlighted flag. Nothing in this class ties the flag to the dates.
        /// </summary>
        [DataMember]
        public Nullable<DateTime> HighlightedFrom { get; set; }

        [DataMember]
        public Nullable<DateTime> HighlightedTo { get; set; }

        [DataMember]
        public Nullable<bool> IsHighlighted { get; set; }

        [DataMember]
        public Nullable<int> SpocSessionSectionId { get; set; }
    }
}
