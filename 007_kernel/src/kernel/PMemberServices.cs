/*
 * Static pass-throughs that read a project member's competencies and event registrations from the
 * data layer, then map each data set into a typed entity list with Mapper.
 */
using System.Collections.Generic;
using Dal.Competencies;
using Entities;
using kernel.Mapping;
using Dal.Member;

namespace kernel
{
    
    public static class PMemberServices
    {
        public static List<EntityCompetency> GetCompetencies(int pmId)
        {
            var dsCompts = DalCompetencies.GetCompetenciesByPMember(pmId, "");
            var oMapper = new Mapper<EntityCompetency>();
            return oMapper.MapList(dsCompts);
        }

        public static List<EntityMessage> GetEventReg(int pMemberId, int pEventId = -1)
        {
            // The event id is passed first and the member id second, the reverse of this method's
            // parameter order. When no event is given, -1 is passed on as is.
            var oMessagesDs = DalPMember.GetEventReg(pEventId, pMemberId);
            var oMapper = new Mapper<EntityMessage>();
            return oMapper.MapList(oMessagesDs);
        }
    }
}
