/*
 * Holds one recommendation record and moves it to and from the data layer. Load copies the first
 * row of the "Result" table into the properties, and Update writes those properties back, keyed by
 * RecommendationId. Create inserts a row from its arguments alone and leaves this instance's
 * properties untouched.
 */
using System;
using System.Data;
using galrovex;

namespace kernel
{
    public class Recommendation
    {
        public int RecommendationId { get; set; }
        public int PMemberIdFrom { get; set; }
        public int PMemberIdTo { get; set; }
        public string ObjectType { get; set; }
        public int ObjectId { get; set; }
        public bool Read { get; set; }
        public string Message { get; set; }
        public DateTime CDate { get; set; }

        public Recommendation()
        {
        }

        public Recommendation(int pRecommendation_id)
        {
            Load(pRecommendation_id);
        }

        public int Load(int pRecommendation_id)
        {
            // Set before the query, so the id is kept even when no valid row comes back; a
            // non-null Recommendation_id column then overwrites it.
            RecommendationId = pRecommendation_id;

            DataSet ds = Dal.Recommandation.DalRecommandation.Load(pRecommendation_id);
            if (Utils.IsDataSetValid(ds))
            {
                // Each nullable column is copied only when it is not DBNull, so a null leaves the
                // property at its previous or default value.
                if (ds.Tables["Result"].Rows[0]["Recommendation_id"]!=DBNull.Value)
                    RecommendationId = int.Parse(ds.Tables["Result"].Rows[0]["Recommendation_id"].ToString());

                if (ds.Tables["Result"].Rows[0]["PMemberIdFrom"]!=DBNull.Value)
                    PMemberIdFrom = int.Parse(ds.Tables["Result"].Rows[0]["PMemberIdFrom"].ToString());

                if (ds.Tables["Result"].Rows[0]["PMemberIdTo"]!=DBNull.Value)
                    PMemberIdTo = int.Parse(ds.Tables["Result"].Rows[0]["PMemberIdTo"].ToString());

                ObjectType = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["object_type"], string.Empty);

                if (ds.Tables["Result"].Rows[0]["object_id"]!=DBNull.Value)
                    ObjectId = int.Parse(ds.Tables["Result"].Rows[0]["object_id"].ToString());

                // bool.Parse accepts only "True" or "False" text, ignoring case, so the column's
                // string form must be one of these.
                if (ds.Tables["Result"].Rows[0]["read"]!=DBNull.Value)
                    Read = bool.Parse(ds.Tables["Result"].Rows[0]["read"].ToString());

                Message = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["Message"], string.Empty);

                if (ds.Tables["Result"].Rows[0]["Cdate"]!=DBNull.Value)
                    CDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["Cdate"].ToString());
            }
            // Returns 1 whether or not a row was found.
            return 1;
        }

        public int Create(int pPMIdFrom, int pPMIdTo, string pObjectType, int pObjectId, string pMessage, bool pRead, DateTime pCDate)
        {
            // Returns whatever the data layer returns; the new row is not loaded into this
            // instance.
            return Dal.Recommandation.DalRecommandation.Create(pPMIdFrom, pPMIdTo, pObjectType, pObjectId, pMessage, pRead, pCDate);
        }

        public int Update()
        {
            return Dal.Recommandation.DalRecommandation.Update(PMemberIdFrom,
                PMemberIdTo, ObjectType, ObjectId, Message, Read, RecommendationId);
        }
    }
}
