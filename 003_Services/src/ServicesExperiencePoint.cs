/*
 * Service layer for experience points: entities are loaded through DalExperiencePoint and mapped
 * with Mapper, updates and deletes are forwarded, and translations of the label and the
 * description are read and written per language code.
 */
using Dal.Badge;
using Entities;
using galrovex;
using Newtonsoft.Json;
using System.Data;
using System.Web;

namespace Services
{
    public static class ServicesExperiencePoint
    {
        public static EntityExperiencePoint Get(int experiencePointId)
        {
            DataSet ds = DalExperiencePoint.Load(experiencePointId);
            Mapper<EntityExperiencePoint> mapper = new Mapper<EntityExperiencePoint>();
            return mapper.MapRow(ds);
        }

        public static EntityExperiencePoint GetByExtId(string extId)
        {
            DataSet ds = DalExperiencePoint.LoadByExtId(extId);
            Mapper<EntityExperiencePoint> mapper = new Mapper<EntityExperiencePoint>();
            return mapper.MapRow(ds);
        }

        public static EntityExperiencePoint Create(string pVerb, string pLabel, string pObjectType)
        {
            // Reloads the new row by the id that DalExperiencePoint.Create returns.
            return Get(DalExperiencePoint.Create(pVerb, pLabel, pObjectType,0));
        }

   


        /// <summary>
        /// Returns the DAL's raw int, while ServicesBadge.Update turns its result into a bool.
        /// </summary>
        public static int Update(EntityExperiencePoint obj)
        {
            return DalExperiencePoint.Update(obj.Label, obj.ImageSrc, obj.Verb,obj.ObjectType, obj.TagId, obj.ConsumerId, obj.Description, obj.Points, obj.ExperiencePointId, obj.ExtId);

        }
        public static bool Delete(int experiencePointId)
        {
            return DalExperiencePoint.Delete(experiencePointId);
        }



        public static string GetTranslatedLabel(string lng, int experiencePointId)
        {
            DataSet ds = DalExperiencePoint.GetTranslatedLabel(lng, experiencePointId);


            string label = "";
            // The result is an empty string unless Utils.IsDataSetValid accepts the set; otherwise
            // it is the first cell of the table named "result".
            if (Utils.IsDataSetValid(ds))
            {
                label = ds.Tables["result"].Rows[0][0].ToString();
            }
            return label;
        }


        public static string GetTranslatedDescr(string pLng, int experiencePointId)
        {
            DataSet ds = DalExperiencePoint.GetTranslatedDescr(pLng, experiencePointId);


            string label = "";
            // Uses the same rule as GetTranslatedLabel: the first cell of "result", or an empty
            // string.
            if (Utils.IsDataSetValid(ds))
            {
                label = ds.Tables["result"].Rows[0][0].ToString();
            }
            return label;
        }

        public static int AddTranslation(string pLng, string pTranslation, int experiencePointId)
        {
            // Passes language, text and id in that order and returns the raw DAL int.
            return DalExperiencePoint.AddTranslation(pLng, pTranslation, experiencePointId);
        }

        public static int AddDescrTranslation(string pLng, string pTranslation, int experiencePointId)
        {
            return DalExperiencePoint.AddDescrTranslation(pLng, pTranslation, experiencePointId);
        }

    }
}
