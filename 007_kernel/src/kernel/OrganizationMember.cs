/*
 * Holds one member's role and status within one organisation. The two-id constructor loads the
 * stored link through DalOrganizationMember. Add, UpdateRole and UpdateStatus each send a DTO
 * built from OrganizationId and MemberId. UpdateRole and UpdateStatus change the local properties
 * only when the data layer reports success.
 */
using Dal;
using Dal.Project;
using Entities;
using kernel.Enums;
using galrovex;
using System;
using System.Data;

namespace kernel
{
    public class OrganizationMember
    {
        public int OrganizationId { get; set; }
        public int MemberId { get; set; }
        public OrganizationMemberRole RoleId { get; set; }
        public OrganizationMemberStatus Status { get; set; }

        public DateTime CreationDate { get; set; }

        public OrganizationMember()
        {
           RoleId = OrganizationMemberRole.DEFAULT;
           Status = OrganizationMemberStatus.PENDING;
        }

        public OrganizationMember(int organizationId, int memberId)
        {
            OrganizationId = organizationId;
            MemberId = memberId;
            DataSet ds =  DalOrganizationMember.Load(new DTOOrganizationMember
            {
                OrganizationId = organizationId,
                MemberId = memberId
            });

            // If the query gives no valid data, RoleId, Status and CreationDate keep their type
            // defaults, not the DEFAULT/PENDING set by the parameterless constructor.
            Load(ds);
        }

        private void Load(DataSet ds)
        {
            if (Utils.IsDataSetValid(ds))
            {
                // NULL ids fall back to 0 and are cast to the enums with no range check, so an
                // unknown id becomes an unnamed enum value.
                this.RoleId = (OrganizationMemberRole)(int)Utils.Nvl(ds.Tables["Result"].Rows[0]["org_role_id"], 0);
                this.Status = (OrganizationMemberStatus)(int)Utils.Nvl(ds.Tables["Result"].Rows[0]["org_status_id"], 0);
                // A NULL date falls back to the current time.
                this.CreationDate = DateTime.Parse(Utils.Nvl(ds.Tables["Result"].Rows[0]["org_cdate"], DateTime.Now).ToString());
            }
        }


        public bool Add(OrganizationMemberRole role)
        {
            // Only the role is sent; the local RoleId and Status are not changed here.
            return DalOrganizationMember.Create(new DTOOrganizationMember
            {
                OrganizationId = OrganizationId,
                MemberId = MemberId,
                RoleId = role
            });
        }

        public bool UpdateRole(OrganizationMemberRole role)
        {
            // Changing the role turns a REFUSED status back into PENDING; any other status is sent
            // unchanged.
            bool res= DalOrganizationMember.Update(new DTOOrganizationMember
            {
                OrganizationId = OrganizationId,
                MemberId = MemberId,
                RoleId = role,
                Status = (Status == OrganizationMemberStatus.REFUSED) ? OrganizationMemberStatus.PENDING : Status
            });

            if (res)
            {
                RoleId = role;
                Status = (Status == OrganizationMemberStatus.REFUSED) ? OrganizationMemberStatus.PENDING : Status;
            }
            return res;
        }

        public bool UpdateStatus(OrganizationMemberStatus status)
        {
            // The current RoleId is sent again, so only the status changes.
            bool res = DalOrganizationMember.Update(new DTOOrganizationMember
            {
                OrganizationId = OrganizationId,
                MemberId = MemberId,
                RoleId = RoleId,
                Status = status
            });

            if (res)
            {
                Status = status;
            }
            return res;
        }
    }
}
