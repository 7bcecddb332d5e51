/*
 * Copies one DataRow value into one entity property by reflection. Map asks AttributeHelper for
 * the property's candidate column names and walks them in order. The first present, non-null
 * column is handed to ParsePrimitive, which picks a conversion from the property's declared type
 * and sets it. ParseBoolean turns common yes/no text into a bool and is also public for other
 * callers.
 */
using System;
using System.Data;
using System.Globalization;
using System.Reflection;

namespace kernel.Mapping
{
    public static class PropertyMapHelper
    {
        public static void Map(Type type, DataRow row, PropertyInfo prop, object entity )
        {
            var dataNames = AttributeHelper.GetDataNames(type, prop.Name);
            // Names are tried in attribute order, so the first listed alias has priority.
            foreach (var dataName in dataNames)
            {
                // Empty names and names with no matching column in the row's table are skipped,
                // not treated as errors.
                if (!string.IsNullOrEmpty(dataName) && row.Table.Columns.Contains(dataName))
                {
                    // A DBNull value falls through to the next alias. With names first_name then
                    // fname, a null first_name lets fname be used.
                    if (row[dataName] != DBNull.Value)
                    {
                        ParsePrimitive(prop, entity, row[dataName]);
                        // Stops after the first assignment so later aliases cannot overwrite it.
                        break;
                    }
                }
            }
        }

        private static void ParsePrimitive(PropertyInfo prop, object entity, object value)
        {
            if (prop.PropertyType == typeof(string))
            {
                // String values are trimmed of surrounding whitespace.
                prop.SetValue(entity, value.ToString().Trim(), null);
            }
            else if (prop.PropertyType == typeof(bool) || prop.PropertyType == typeof(bool?))
            {
                if (value == null)
                {
                    prop.SetValue(entity, null, null);
                    return;
                }
                // Any text that ParseBoolean does not recognise becomes false rather than an
                // error.
                prop.SetValue(entity, ParseBoolean(value.ToString()), null);
            }
            else if (prop.PropertyType == typeof(long))
            {
                // long, int and decimal use Parse with the current culture, so non-numeric text
                // throws instead of being skipped.
                prop.SetValue(entity, long.Parse(value.ToString()), null);
            }
            else if (prop.PropertyType == typeof(int) || prop.PropertyType == typeof(int?))
            {
                if (value == null)
                {
                    prop.SetValue(entity, null, null);
                    return;
                }
                prop.SetValue(entity, int.Parse(value.ToString()), null);
            }
            else if (prop.PropertyType == typeof(decimal))
            {
                prop.SetValue(entity, decimal.Parse(value.ToString()), null);
            }
            else if (prop.PropertyType == typeof(double) || prop.PropertyType == typeof(double?))
            {
                double dVal;
                // Text that is not a valid double leaves the property at its existing value.
                if (double.TryParse(value.ToString(), out dVal))
                {
                    prop.SetValue(entity, double.Parse(value.ToString()), null);
                }
            }
            else
                if (prop.PropertyType == typeof(DateTime) || prop.PropertyType == typeof(DateTime?))
                {

                    DateTime dt;
                    // Culture-based parsing is tried first. Only if that fails is the text read as
                    // eight digits in month, day, year order.
                    if (DateTime.TryParse(value.ToString(), out dt))
                    {
                        prop.SetValue(entity, dt, null);
                    }
                    else if (DateTime.TryParseExact(value.ToString(), "MMddyyyy", new CultureInfo("en-US"),
                        DateTimeStyles.AssumeLocal, out dt))
                    {
                        prop.SetValue(entity, dt, null);
                    }
                }
                else
                    if (prop.PropertyType == typeof(Guid))
                    {
                        Guid d;
                        // A value that fails both Guid parses leaves the property unchanged.
                        if (Guid.TryParse(value.ToString(), out d))
                        {
                            prop.SetValue(entity, d, null);
                        }
                        else if (Guid.TryParseExact(value.ToString(), "B", out d))
                        {
                            prop.SetValue(entity, d, null);
                        }
                    }
                    else if (prop.PropertyType.FullName.ToLower().Contains("enums"))
                    {
                        prop.SetValue(entity, Enum.ToObject(prop.PropertyType, (int)value), null);
                    }

        }

        /// <summary>
        /// null and DBNull give false. Other values are lower-cased invariantly, so "YES" and "Y"
        /// give true, while "2" or "maybe" fall to the default and give false.
        /// </summary>
        public static bool ParseBoolean(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return false;
            }

            switch (value.ToString().ToLowerInvariant())
            {
                case "1":
                case "true":
                case "y":
                case "yes":
                    {
                        return true;
                    }
                case "0":
                case "false":
                case "n":
                case "no":
                    {
                        return false;
                    }
                default:
                    {
                        return false;
                    }
            }
        }
    }
}
