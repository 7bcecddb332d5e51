/*
 * Turns DataSet rows into new T objects by reflection. MapRow(DataRow) first sets each writable
 * property whose name equals a column name, then Map reruns attribute-driven mapping through
 * PropertyMapHelper, so the attribute mapping runs last on any property both touch.
 * MapRow(DataSet) and MapList pick the first table and call the row mapper once per row. The
 * static helpers read and write single properties or public fields by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Data;
using Entities;
using galrovex;

namespace kernel.Mapping
{
    /// <summary>
    /// Maps DataSet rows onto T by matching each column name to a public property of the same name;
    /// columns with no matching property are ignored. Properties carrying DataNamesAttribute are then
    /// also read from the columns the attribute names.
    /// </summary>
    public class Mapper<T> where T : new()
    {
        public T MapRow(DataSet ds)
        {
            T retour=new T ();
            // Only the first row of the first table is used. A null DataSet, no tables or an empty
            // first table yields default(T), which is null for a class.
            if (ds!=null && ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    retour = MapRow(ds.Tables[0].Rows[0]);
                }
                else
                {
                    retour = default(T);
                }
            }
            else
            {
                retour = default(T);
            }
            return retour;
        }

        public T MapRow(DataRow dr)
        {
            T retour = new T();
            foreach (DataColumn c in dr.Table.Columns)
            {
                // setProperty returns the object it was given. For a reference type the
                // reassignment keeps the same object; for a value type it takes back the updated
                // boxed copy.
                retour=(T)setProperty(retour, c.ColumnName.ToString(), dr[c.ColumnName.ToString()]);
            }
            return Map(dr, retour);
        }

        protected T Map(DataRow row, T entity)
        {
            // Only properties carrying DataNamesAttribute are mapped here, from the columns the
            // attribute names; all others keep what the column names gave them.
            var properties = typeof(T).GetProperties().Where(x => x.GetCustomAttributes(typeof(DataNamesAttribute), true).Any()).ToList();
            foreach (var propertyInfo in properties)
            {
                PropertyMapHelper.Map(typeof(T), row, propertyInfo, entity);
            }
            return entity;
        }

        public List<T> MapList(DataSet ds)
        {
            List<T> retour = new List<T>();
            // Only the first table is read, and each row becomes a fresh T in row order.
            if (ds.Tables.Count>0)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    T objTemp = MapRow(dr);
                    retour.Add(objTemp);
                }   
            }
            return retour;
        }

        public bool IsPropertyExist(T o, string PropertyName)
        {

            // Name comparison is exact and case-sensitive, and inherited public properties count
            // too.
            foreach (PropertyInfo info in o.GetType().GetProperties())
            {
                if (info.Name == PropertyName)
                {
                    return true;
                }
            }

            return false;
        }

        #region propriete
        static private Object setProperty(object obj, String propertyName, object data)
        {
            object objectTest =new object();
            Type mytype = obj.GetType();
            objectTest = obj;
            try
            {
                PropertyInfo fi = mytype.GetProperty(propertyName);
                // A property is written only when it exists and has a setter, whatever its
                // current value.
                if (fi != null && fi.CanWrite)
                { 
                    // An enum property is parsed by name when the value's text exactly matches one
                    // of its names, case-sensitively (e.g. "PENDING"). A numeric value such as 2
                    // is not a name, so it goes to Utils.ChangeType instead.
                    if (fi.PropertyType.IsEnum && Enum.GetNames(fi.PropertyType).Contains(data.ToString()))
                    {
                        fi.SetValue(objectTest, Enum.Parse(fi.PropertyType, data.ToString()), null);
                    } else {
                        fi.SetValue(objectTest, Utils.ChangeType(data, fi.PropertyType), null);
                    }
                }
                return objectTest;
            }
            catch (Exception ex)
            {
                // Any failure, including a type conversion, is rethrown as a plain Exception
                // carrying the property name and the original message.
                throw new Exception("Error set property " + propertyName + " ERROR:" + ex.Message);
            }
        }

        static private object getProperty(object obj, String propertyName)
        {
            Type mytype = obj.GetType();
            object objectTest = obj;

            try
            {
                PropertyInfo fi = mytype.GetProperty(propertyName);
                return fi.GetValue(objectTest,null);
            }
            catch (Exception ex)
            {
                throw new Exception("Error get property " + propertyName + " ERROR:" + ex.Message);
            }
        }

        static public void setFieldValue(object obj, String fieldName, object data)
        {
            Type mytype = obj.GetType();
            object objectTest;
            objectTest = obj;
            // Type.GetField(string) searches public fields only.
            FieldInfo fi = mytype.GetField(fieldName);
            fi.SetValue(objectTest, data);
        }

        static public object getFieldValue(object obj, String fieldName)
        {
            Type mytype = obj.GetType();
            object objectTest;
            objectTest = obj;
            FieldInfo fi = mytype.GetField(fieldName);
            return fi.GetValue(objectTest);
        }
        #endregion
    }
}
