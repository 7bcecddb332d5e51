/*
 * Records one experience point log entry through DalMemberExperiencePointLog.
 */
using System;
using Dal.Member;

namespace Services
{
    public static class ServicesMemberExperiencePointLog
    {
        public static int Create(int pProjectId, int pMemberId, int pConsumerId, string pObjectType, int pObjectId, string Verb, int pTagId, int pPoints, string pTagLabel, string pObjectLabel)
        {
            // The entry is stamped with DateTime.Now, the local server time at the moment of the
            // call.
            return DalMemberExperiencePointLog.Create(pProjectId, pMemberId, pConsumerId, pObjectType, pObjectId, Verb, pTagId, pPoints, pTagLabel, pObjectLabel, DateTime.Now);
        }
    }
}
