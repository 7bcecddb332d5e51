/*
 * Static pass-throughs that return the data layer's DataSets of recommendations by recipient, by
 * sender and for one object; the queries filtered by object default the object type to "idea".
 */
using System.Data;

namespace kernel
{
    public static class RecommendationLib
    {
        public static DataSet RecommendationGet(int pPMIdTo, int pObjectId, string pObjectType = "idea")
        {
            return Dal.Recommandation.DalRecommandation.RecommendationGet(pPMIdTo, pObjectId, pObjectType);
        }

        public static DataSet RecommendationReceivedBy(int pPMIdTo)
        {
            return Dal.Recommandation.DalRecommandation.RecommendationReceivedBy(pPMIdTo);
        }

        public static DataSet RecommendationBy(int pPMIdFrom, int pObjectId, string pObjectType = "idea")
        {
            return Dal.Recommandation.DalRecommandation.RecommendationBy(pPMIdFrom, pObjectId, pObjectType);
        }

        public static DataSet RecommendationSentBy(int pPMIdFrom)
        {
            return Dal.Recommandation.DalRecommandation.RecommendationSentBy(pPMIdFrom);
        }

        /// <summary>
        /// Filters by recipient only, like RecommendationReceivedBy, but goes through the data
        /// layer's separate notification query.
        /// </summary>
        public static DataSet RecommendationNotif(int pPMIdTo)
        {
            return Dal.Recommandation.DalRecommandation.RecommendationNotif(pPMIdTo);
        }
    }
}
