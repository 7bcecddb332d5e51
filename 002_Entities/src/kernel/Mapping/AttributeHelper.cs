/*
 * Returns the column names listed in a property's DataNamesAttribute, or an empty list when it has
 * none, so callers can loop without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entities;

namespace kernel.Mapping
{
    public static class AttributeHelper
    {
        public static List<string> GetDataNames(Type type, string propertyName)
        {
            // The attribute is matched by simple type name, not type identity, and the named
            // property must exist on the type.
            var dataNames = type
                .GetProperty(propertyName)
                .GetCustomAttributes(false)
                .Where(x => x.GetType().Name == typeof(DataNamesAttribute).Name)
                .FirstOrDefault();

            return dataNames != null ? ((DataNamesAttribute)dataNames).ValueNames : new List<string>();
        }
    }
}
