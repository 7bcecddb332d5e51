/*
 * Reads SPOC session sections from DalSpoc: the raw table, ids in a date range, a single section,
 * and the events attached to a section.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Dal.Spoc;
using Entities;
using kernel;
using galrovex;

namespace Services
{
    public class ServicesSpocSessionSection : EntitySpocSessionSection
    {
        public static DataSet GetAllSpocSessionSection()
        {
            return DalSpoc.GetAllSpocSessionSection();
        }
        /// <summary>
        /// Reads the sessionId column of the first table. Int32.Parse throws if a value is empty or
        /// not numeric. The ids keep the row order from the data layer.
        /// </summary>
        public static List<int> GetByDate(DateTime startDate, DateTime endDate)
        {
            var ds = DalSpoc.GetSessionSectionByDate(startDate, endDate);
            var answer = new List<int>();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                answer.Add(Int32.Parse(row["sessionId"].ToString()));
            }

            return answer;
        }
        public static EntitySpocSessionSection Get(int spocSessionSectionId)
        {
            var ds = DalSpoc.GetSpocSessionSection(spocSessionSectionId);
            var mapper = new Mapper<EntitySpocSessionSection>();
            return mapper.MapRow(ds);
        }
        /// <summary>
        /// Maps the section's events into EntityEvent objects; these events serve as the section's
        /// modules.
        /// </summary>
        public static List<EntityEvent> GetAllModules(int spocSessionSectionId)
        {
            var ds = DalSpoc.GetEventsBySpocSessionSection(spocSessionSectionId);
            var mapper = new Mapper<EntityEvent>();
            return mapper.MapList(ds);
        }
    }
}
