/*
 * Treats organizations as equal when OrganizationId matches and hashes by that id, letting
 * Distinct in EntityMessage.Organizations drop repeats.
 */
using System.Collections.Generic;

namespace Entities
{
    public class EntityOrganizationItemComparer : IEqualityComparer<EntityOrganization>
    {
        public bool Equals(EntityOrganization x, EntityOrganization y)
        {
            return x.OrganizationId == y.OrganizationId;
        }

        public int GetHashCode(EntityOrganization obj)
        {
            return obj.OrganizationId;
        }
    }
}
