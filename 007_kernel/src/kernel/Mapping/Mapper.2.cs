using System.Collections.Generic;
using System.Data;
using System.Linq;
using Entities;

namespace kernel.Mapping
{
    public class Mapper<TEntity> where TEntity : class, new()
    {
        public TEntity MapRow(DataSet ds)
        {
            var entity = new TEntity();

            if (galrovex.Utils.IsDataSetValid(ds))
            {
                // Reads the first table by index, unlike the badge mappers, which use "Result";
                // extra rows are ignored.
                return Map(ds.Tables[0].Rows[0], entity);
            }
            // Returns null, not an empty entity, when the data set is not valid.
            return null;
        }

        protected TEntity Map(DataRow row, TEntity entity)
        {
            // Only properties carrying DataNamesAttribute are mapped; all others keep their
            // constructor defaults.
            var properties = typeof(TEntity).GetProperties().Where(x => x.GetCustomAttributes(typeof(DataNamesAttribute), true).Any()).ToList();
            foreach (var propertyInfo in properties)
            {
                PropertyMapHelper.Map(typeof(TEntity), row, propertyInfo, entity);
            }
            return entity;
        }

        public List<TEntity> MapList(DataSet ds)
        {
            if (galrovex.Utils.IsDataSetValid(ds))
            {
                var table = ds.Tables[0];
                var returnObj = new List<TEntity>();
                // The property list is built once and reused for every row.
                var entityProperties = typeof(TEntity).GetProperties().Where(x => x.GetCustomAttributes(typeof(DataNamesAttribute), true).Any()).ToList();

                foreach (DataRow row in table.Rows)
                {
                    var entity = new TEntity();
                    foreach (var prop in entityProperties)
                    {
                        PropertyMapHelper.Map(typeof(TEntity), row, prop, entity);
                    }
                    returnObj.Add(entity);
                }
                return returnObj.ToList();
            }
            return new List<TEntity>();
        }
    }
}
