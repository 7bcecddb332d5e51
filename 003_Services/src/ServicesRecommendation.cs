/*
 * Creates recommendations from one project member to another about an object, and reads them back
 * as EntityRecommendation lists filtered by receiver, sender and object. Every read in
 * ServicesRecommendationLib maps its DataSet with Mapper and then runs MapDelegates. That step
 * lets each recommendation load its sender and receiver members through ServicesPMember.Get.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dal.Recommandation;
using Entities;
using kernel.Enums;

namespace Services
{
    /// <summary>
    /// Holds recommendation fields as plain properties; its only behaviour is the static Create,
    /// which ignores these properties and takes every value as an argument.
    /// </summary>
    public class ServicesRecommendation
    {
        public int RecommendationId { get; set; }
        public int PMemberIdFrom { get; set; }
        public int PMemberIdTo { get; set; }
        public string ObjectType { get; set; }
        public int ObjectId { get; set; }
        public bool Read { get; set; }
        public string Message { get; set; }
        public DateTime CDate { get; set; }

        public static int Create(int pPMIdFrom, int pPMIdTo, string pObjectType, int pObjectId, string pMessage, bool pRead, DateTime pCDate)
        {
            return DalRecommandation.Create(pPMIdFrom, pPMIdTo, pObjectType, pObjectId, pMessage, pRead, pCDate);
        }
    }

    public static class ServicesRecommendationLib
    {
        /// <summary>
        /// The using block disposes the DataSet once the list is mapped; the entities themselves
        /// stay valid.
        /// </summary>
        public static List<EntityRecommendation> Get(int pPMIdTo, int pObjectId, string pObjectType = "idea")
        {
            using (var db = DalRecommandation.RecommendationGet(pPMIdTo, pObjectId, pObjectType))
            {
                var mapper = new Mapper<EntityRecommendation>();
                return MapDelegates(mapper.MapList(db));
            }
        }

        public static List<EntityRecommendation> GetResourcesForDelegate(int resourceId)
        {
            // With no current member the receiver id falls back to 0.
            var presenter = Common.CurrentPMember;
            using (var db = DalRecommandation.RecommendationGet(presenter?.PMemberId ?? 0, resourceId, "idea"))
            {
                var mapper = new Mapper<EntityRecommendation>();
                // Keeps one recommendation per sender. For example, two recommendations from
                // member 5 and one from member 9 give a list of two, each being the first row for
                // that sender.
                return MapDelegates(mapper.MapList(db)).Distinct().GroupBy(x => x.FromProjectMemberId).Select(x => x.FirstOrDefault()).ToList();
            }
        }

        public static List<EntityRecommendation> RecommendationReceivedBy(int pPMIdTo)
        {
            var mapper = new Mapper<EntityRecommendation>();
            var ds = DalRecommandation.RecommendationReceivedBy(pPMIdTo);
            return MapDelegates(mapper.MapList(ds));
        }

        public static List<EntityRecommendation> RecommendationBy(int pPMIdFrom, int pObjectId, string pObjectType = "idea")
        {
            var mapper = new Mapper<EntityRecommendation>();
            var ds = DalRecommandation.RecommendationBy(pPMIdFrom, pObjectId, pObjectType);
            return MapDelegates(mapper.MapList(ds));
        }

        /// <summary>
        /// Points both GetFrom and GetTo at ServicesPMember.Get, so members load only when asked
        /// for; null passes through unchanged.
        /// </summary>
        public static EntityRecommendation MapDelegates(EntityRecommendation recommendation)
        {
            if (recommendation != null)
            {
                recommendation.GetFrom = ServicesPMember.Get;
                recommendation.GetTo = ServicesPMember.Get;
            }
            return recommendation;
        }

        /// <summary>
        /// Changes each item in place and returns the same list instance.
        /// </summary>
        public static List<EntityRecommendation> MapDelegates(List<EntityRecommendation> recommendations)
        {
            foreach (var recommendation in recommendations)
                MapDelegates(recommendation);

            return recommendations;
        }
    }
}
