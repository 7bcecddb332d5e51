/*
 * Pass-through to DalSpocKnowledge that records a knowledge id for a member and session, returning
 * the DAL result.
 */
using Dal.Spoc;
using kernel;
using galrovex;
using System.Web;


namespace Services
{
    public static class ServicesSpocKnowledge
    {
        public static int SetPMKnowledge(int pPmId, int pSessionId, int knowledgeId)
        {
            return DalSpocKnowledge.SetPMKnowledge(pPmId, pSessionId, knowledgeId);
        }
    }
}
