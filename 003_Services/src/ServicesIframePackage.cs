/*
 * Loads one iframe package or all of them from Dal.Scorm.DalIframePackage, mapping DataSet rows to
 * EntityIframePackage, and saves an entity through the DAL.
 */
using System.Collections.Generic;
using System.Data;
using Entities;
using log4net;


namespace Services
{
    public static class ServicesIframePackage
    {
        public static EntityIframePackage Get(int id)
        {
            DataSet dataSet = Dal.Scorm.DalIframePackage.Get(id);

            Mapper<EntityIframePackage> mapper = new Mapper<EntityIframePackage>();
            return mapper.MapRow(dataSet);
        }
        public static IEnumerable<EntityIframePackage> GetAll()
        {
            var dataSet = Dal.Scorm.DalIframePackage.GetAll();

            Mapper<EntityIframePackage> mapper = new Mapper<EntityIframePackage>();
            return mapper.MapList(dataSet);
        }

        /// <summary>
        /// Returns the DAL's integer as-is, without reloading the package.
        /// </summary>
        public static int Save(EntityIframePackage entity)
        {
            return Dal.Scorm.DalIframePackage.Save(entity);
        }

    }
}
