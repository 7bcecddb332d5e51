/*
 * Loads, creates and updates member badge records through DalMemberBadge, mapping loaded rows to
 * EntityMemberBadge.
 */
using System;
using System.Data;
using Dal.Member;
using Entities;

namespace Services
{
    public static class ServicesMemberBadge
    {
        public static EntityMemberBadge Get(int pMemberBadgeId)
        {
            var mapper = new Mapper<EntityMemberBadge>();
            DataSet ds = DalMemberBadge.Load(pMemberBadgeId);
            // Null when no badge row is found.
            return mapper.MapRow(ds);
        }

        public static int Create(int pMemberId, int pProjectId, int pBadgeId, int pValue, int pBadgeScaleId, DateTime pCDate, DateTime pMDate)
        {
            return DalMemberBadge.Create(pMemberId, pProjectId, pBadgeId, pValue, pBadgeScaleId, pCDate, pMDate);
        }

        public static int Update(EntityMemberBadge memberBadge)
        {
            // Only the value, scale id and modification date are written for the given id; member,
            // project and badge stay as they were created.
            return DalMemberBadge.Update(
                memberBadge.Value,
                memberBadge.BadgeScaleId,
                memberBadge.Mdate,
                memberBadge.MemberBadgeId
                );
        }
    }
}
