/*
 * Treats two messages as equal when their MessageId values match and uses the id itself as the
 * hash, so equal messages always hash alike.
 */
using System.Collections.Generic;

namespace Entities
{
    public class EntityMessageComparer : IEqualityComparer<EntityMessage>
    {
        public bool Equals(EntityMessage x, EntityMessage y)
        {
            return x.MessageId == y.MessageId;
        }

        public int GetHashCode(EntityMessage obj)
        {
            return obj.MessageId;
        }
    }
}
