/*
 * Places are equal when their Name strings match exactly, case-sensitive, and the hash comes from
 * Name.
 */
using System.Collections.Generic;

namespace Entities
{
    public class EntityPlaceComparer : IEqualityComparer<EntityPlace>
    {
        public bool Equals(EntityPlace x, EntityPlace y)
        {
            return x.Name == y.Name;
        }

        public int GetHashCode(EntityPlace obj)
        {
            return obj.Name.GetHashCode();
        }
    }
}
