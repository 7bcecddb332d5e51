/*
 * Treats two ideas as equal when their IdeaId values match, and hashes by IdeaId. Both arguments
 * must be non-null.
 */
using System.Collections.Generic;

namespace Entities
{
    public class EntityIdeaComparer : IEqualityComparer<EntityIdea>
    {
        public bool Equals(EntityIdea x, EntityIdea y)
        {
            return x.IdeaId == y.IdeaId;
        }

        public int GetHashCode(EntityIdea obj)
        {
            return obj.IdeaId;
        }
    }
}
