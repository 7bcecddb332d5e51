/*
 * Service for simple pages and their extended properties, with every call going to
 * Dal.DalSimplePage. Reads come back as DataSets and a Mapper created per call turns them into
 * entities. Single lookups, by id or by external id within a project, use MapRow, while listings
 * use MapList. Save returns the stored page by reading it back through Get with the id the DAL
 * returns. The key/value extended-property calls go straight to the DAL.
 */
using System.Collections.Generic;
using System.Data;
using Entities;
using log4net;

namespace Services
{
    public static class ServiceSimplePage
    {
        public static IEnumerable<EntitySimplePage> GetAll(int projectId)
        {
            var dataSet = Dal.DalSimplePage.GetAll(projectId);

            Mapper<EntitySimplePage> simplePageMapper = new Mapper<EntitySimplePage>();

            return simplePageMapper.MapList(dataSet);
        }

        public static EntitySimplePage Get(int id)
        {
            var dataSet = Dal.DalSimplePage.Get(id);

            Mapper<EntitySimplePage> simplePageMapper = new Mapper<EntitySimplePage>();

            return simplePageMapper.MapRow(dataSet);
        }

        /// <summary>
        /// Both the external id and the project id go to the DAL, so the external id is resolved
        /// within that project.
        /// </summary>
        public static EntitySimplePage Get(string externalId, int projectId)
        {
            var dataSet = Dal.DalSimplePage.Get(externalId, projectId);

            Mapper<EntitySimplePage> simplePageMapper = new Mapper<EntitySimplePage>();

            return simplePageMapper.MapRow(dataSet);
        }

        public static EntitySimplePage Save(EntitySimplePage simplePage)
        {
            // The DAL returns the page id. Reading the page back through Get gives the caller the
            // stored row rather than the object it passed in.
            int simplePageId = Dal.DalSimplePage.Save(simplePage);

            return Get(simplePageId);
        }

        public static bool Delete(int id)
        {
            return Dal.DalSimplePage.Delete(id);
        }
        #region "private"
        

        private static List<EntitySimplePage> MapDelegates(List<EntitySimplePage> simplePages)
        {
            foreach (EntitySimplePage simplePage in simplePages)
            {
                MapDelegate(simplePage);
            }

            return simplePages;
        }

        private static EntitySimplePage MapDelegate(EntitySimplePage simplePage)
        {
            if (simplePage != null)
            {
                simplePage.GetExtProps = GetAllExtendedProperties;
            }

            return simplePage;
        }
        #endregion
        #region "Extended properties"
        /// <summary>
        /// Returns every extended property of the page with this id as a list, one entity per
        /// DataSet row.
        /// </summary>
        public static List<Entities.EntityExtentedProperty> GetAllExtendedProperties(int id)
        {
            DataSet dataSet = Dal.DalSimplePage.GetAllExtendedProperties(id);

            Mapper<Entities.EntityExtentedProperty> mapper = new Mapper<Entities.EntityExtentedProperty>();
            return mapper.MapList(dataSet);
        }

        public static string GetExtProp(int id, string key)
        {
            return Dal.DalSimplePage.GetExtProp(id,key);
        }

        /// <summary>
        /// The argument order here is key, value, then page id, whereas GetExtProp takes the id
        /// first and then the key.
        /// </summary>
        public static void SetExtProp(string key, string value, int id)
        {
            Dal.DalSimplePage.SetExtProp(key, value, id);
        }

        public static void DropExtProp(string key, int id)
        {
            Dal.DalSimplePage.DropExtProp(key, id);
        }

        #endregion
    }
}
