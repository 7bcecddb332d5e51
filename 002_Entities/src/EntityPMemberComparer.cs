/*
 * Equality comparer that treats two project members as the same when their PMemberId values match,
 * using that id as the hash code, so Distinct or a HashSet keep one object per project member.
 */
using kernel;
using kernel.Enums;
using galrovex;
using System.Collections;
using System.Collections.Generic;

namespace Entities
{
    public class EntityPMemberComparer : IEqualityComparer<EntityPMember>
    {
        public bool Equals(EntityPMember x, EntityPMember y)
        {
            return x.PMemberId == y.PMemberId;
        }

        public int GetHashCode(EntityPMember obj)
        {
            return obj.PMemberId;
        }
    }
}
