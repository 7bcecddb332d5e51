/*
 * Creates and updates a member's experience point totals per project and consumer through
 * DalMemberExperiencePoint.
 */
using System;
using Dal.Member;
using Entities;

namespace Services
{
    public static class ServicesMemberExperiencePoint
    {
        public static int Create(int pMemberId, int pProjectId, int pConsumerId, int pPointsTotal, DateTime pCDate, DateTime pMDate)
        {
            return DalMemberExperiencePoint.Create(pMemberId,pProjectId,pConsumerId,pPointsTotal,pCDate,pMDate);
        }

        public static int Update(EntityMemberExperiencePoint obj)
        {
            // The identifying fields and the total are written along with the modification date;
            // the creation date is not sent.
            return DalMemberExperiencePoint.Update(
                obj.MemberId,
                obj.ProjectId,
                obj.ConsumerId,
                obj.PointsTotal,
                obj.Mdate,
                obj.MemberExperiencePointId
                );
        }
    }
}
