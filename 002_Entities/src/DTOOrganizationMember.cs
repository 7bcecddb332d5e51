using kernel.Enums;

namespace Entities
{
    /// <summary>
    /// A member's link to an organisation, as DalOrganizationMember reads and writes it.
    /// </summary>
    public class DTOOrganizationMember
    {
        public int OrganizationId { get; set; }
        public int MemberId { get; set; }
        public OrganizationMemberRole RoleId { get; set; }
        public OrganizationMemberStatus Status { get; set; }
    }
}
