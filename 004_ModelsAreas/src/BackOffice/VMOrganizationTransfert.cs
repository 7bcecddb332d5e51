/*
 * Pairs a project member with a target organization and the current one.
 */
using Entities;

namespace Models.Areas.BackOffice
{
    public class VMOrganizationTransfert
    {
        public EntityPMember ProjectMember { get; set; }
        public EntityOrganization Organization { get; set; }
        public EntityOrganization CurrentOrganization { get; set; }
    }

}
