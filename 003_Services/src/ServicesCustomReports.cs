/*
 * Passes custom report reads and writes through to DalCustomReports, turning single rows into
 * EntityCustomReports with Mapper.MapRow and result sets with MapList. Create inserts and then
 * reloads the new report through Get, so the caller receives it as read back from the store.
 */
using System.Collections.Generic;
using Dal;
using Entities;

namespace Services
{
    public class ServicesCustomReports
    {
        public static List<EntityCustomReports> GetAll(string lng, int projectId)
        {
            var data = DalCustomReports.GetAll(lng, projectId);
            var mapper = new Mapper<EntityCustomReports>();
            return mapper.MapList(data);
        }
        /// <summary>
        /// Lookups by Id, by file name within a project, or by ExtId within a project each map one
        /// row.
        /// </summary>
        public static EntityCustomReports Get(int Id)
        {
            var data = DalCustomReports.Get(Id);
            var mapper = new Mapper<EntityCustomReports>();
            return mapper.MapRow(data);
        }

        public static EntityCustomReports GetByFileName(string fileName, int projectId)
        {
            var data = DalCustomReports.GetByFileName(fileName, projectId);
            var mapper = new Mapper<EntityCustomReports>();
            return mapper.MapRow(data);
        }

        public static EntityCustomReports GetByExtId(int projectId, string ExtId)
        {
            var data = DalCustomReports.GetByExtId(projectId, ExtId);
            var mapper = new Mapper<EntityCustomReports>();
            return mapper.MapRow(data);
        }
        public static EntityCustomReports Create(string title, string fileName, string description, string extId, int projectId)
        {
            // The value returned by DalCustomReports.Create is used as the Id for the reload.
            return Get(DalCustomReports.Create(title, fileName, description, extId, projectId));
        }
        /// <summary>
        /// Returns the DAL's integer result unchanged.
        /// </summary>
        public static int Update(EntityCustomReports report)
        {
            return DalCustomReports.Update(report);
        }
        public static string GetTranslatedTitle(int Id, string Lng)
        {
            return DalCustomReports.GetTranslatedTitle(Id, Lng);
        }
        /// <summary>
        /// Title and description translations are stored per Id and language code through separate
        /// DAL calls.
        /// </summary>
        public static int AddTranslationTitle(int id, string lng, string translation)
        {
            return DalCustomReports.AddTranslationTitle(id, lng, translation);
        }

        public static string GetTranslatedDescr(int Id, string Lng)
        {
            return DalCustomReports.GetTranslatedDescr(Id, Lng);
        }
        public static int AddDescrTranslation(int id, string lng, string translation)
        {
            return DalCustomReports.AddDescrTranslation(id, lng, translation);
        }
    }
}
