/*
 * Event entity built on EntityMessage. EventId, Type and Capacity are aliases over inherited
 * message members, so writing either name changes the same value. EntityEventComparer makes events
 * equal when their ids match, for use with Distinct, HashSet or dictionaries.
 */
using kernel;
using kernel.Enums;
using galrovex;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Entities
{
    public class EntityEvent : EntityMessage
    {
        /// <summary>
        /// alias de <MessageId></MessageId>
        /// </summary>
        public int EventId { get { return MessageId; } }

        /// <summary>
        /// Tagged "session_id"; the only tagged member declared in this class, since the aliases
        /// below read inherited values.
        /// </summary>
        [DataNames(new string[] { "session_id" })]
        public int SessionId { get; set; }


        /// <summary>
        /// Forwards both get and set to the inherited EventType, so Type and EventType always show
        /// the same string.
        /// </summary>
        public string Type {
            get
            {
                return EventType;
            }
            set
            {
                EventType = value;
            }
        }
        /// <summary>
        /// Forwards to the inherited EventCapacity in both directions, the same way Type forwards
        /// to EventType.
        /// </summary>
        public int Capacity
        {
            get
            {
                return EventCapacity;
            }
            set
            {
                EventCapacity = value;
            }
        }

        /// <summary>
        /// Untagged, so only code that sets it directly fills it.
        /// </summary>
        public bool HasLinkedSessions { get; set; }
    }

    /// <summary>
    /// Equality and hash both depend only on EventId, and the id itself is the hash code. Events
    /// with id 5 but different titles count as one.
    /// </summary>
    public class EntityEventComparer : IEqualityComparer<EntityEvent>
    {
        public bool Equals(EntityEvent x, EntityEvent y)
        {
            return x.EventId == y.EventId;
        }

        public int GetHashCode(EntityEvent obj)
        {
            return obj.EventId;
        }
    }
}
