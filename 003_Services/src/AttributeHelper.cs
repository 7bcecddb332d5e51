/*
 * Turns ADO.NET query results into entity objects by reflection. Mapper<TEntity> picks the public
 * properties of TEntity that carry DataNamesAttribute and hands each one, with the row and a fresh
 * instance, to PropertyMapHelper.Map. MapRow uses only the first row of the first table, and
 * MapList uses every row of that table. AttributeHelper separately reads the value names listed on
 * a single property's DataNamesAttribute.
 */
using System;
using System.Data;
using System.Reflection;
using Entities;
using galrovex;
using kernel.Mapping;

namespace Services
{
    using System.Collections.Generic;
    using System.Linq;

    public static class AttributeHelper
    {
        public static List<string> GetDataNames(Type type, string propertyName)
        {
            // Matches the attribute by its type name rather than by type, and passes inherit
            // false, so an attribute declared only on an overridden base property is not seen
            // here, unlike in Mapper. propertyName must name a public property, because
            // GetProperty returns null otherwise.
            var attribute = type.GetProperty(propertyName).GetCustomAttributes(false).Where(x => x.GetType().Name == "DataNamesAttribute").FirstOrDefault();
            if (attribute != null) return ((DataNamesAttribute)attribute).ValueNames;
            // A property without the attribute yields an empty list, not null.
            return new List<string>();
        }
    }

    public class Mapper<TEntity>
    where TEntity : class, new()
    {
        public TEntity MapRow(DataSet ds)
        {
            // Returns null when the DataSet fails Utils.IsDataSetValid; any rows after the first
            // are ignored.
            if (Utils.IsDataSetValid(ds))
                return Map(ds.Tables[0].Rows[0]);
            return null;
        }

        public TEntity Map(DataRow row)
        {
            var entity = new TEntity();

            // The new() constraint lets an empty entity be built before it is filled; properties
            // without DataNamesAttribute keep their default values.
            foreach (PropertyInfo propInfo in typeof(TEntity).GetProperties().Where(x => x.GetCustomAttributes(typeof(DataNamesAttribute), true).Any()))
            {
                PropertyMapHelper.Map(typeof(TEntity), row, propInfo, entity);
            }
            return entity;
        }

        public List<TEntity> MapList(DataSet ds)
        {
            if (Utils.IsDataSetValid(ds))
            {
                var dt = ds.Tables[0];
                List<TEntity> list = new List<TEntity>();

                // props is a deferred LINQ query, so the attribute scan runs again for every row.
                IEnumerable<System.Reflection.PropertyInfo> props = typeof(TEntity).GetProperties().Where(x => x.GetCustomAttributes(typeof(DataNamesAttribute), true).Any());
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    var res = new TEntity();
                    foreach (PropertyInfo propInfo in props)
                    {
                        PropertyMapHelper.Map(typeof(TEntity), row, propInfo, res);
                    }
                    list.Add(res);
                }
                return list;
            }
            // An invalid DataSet gives an empty list, so callers can iterate without checking for
            // null.
            return new List<TEntity>();
        }
    }

}
