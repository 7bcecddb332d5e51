/*
 * Reads and creates badge scale rows through DalBadgeScale and maps the results with Mapper.
 */
using Dal.Badge;
using Entities;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Web;

namespace Services
{
    public static class ServicesBadgeScale
    {
        public static EntityBadgeScale Get(int badgeScaleId)
        {
            DataSet ds = DalBadgeScale.Load(badgeScaleId);
            Mapper<EntityBadgeScale> mapper = new Mapper<EntityBadgeScale>();
            return mapper.MapRow(ds);
        }


        public static bool Create(EntityBadgeScale badgeScale)
        {
            bool isSuccess = false;
            // DateTime.Now is read separately for each timestamp, so the two can differ slightly;
            // a positive DAL result counts as success.
            if (DalBadgeScale.Create(badgeScale.BadgeId, badgeScale.Scale_Value_Min, badgeScale.Scale_Value_Max, badgeScale.Scale_Label, badgeScale.CssClass, DateTime.Now, DateTime.Now) > 0)
            {
                isSuccess = true;
            }
            return isSuccess;
        }

    }
}
