/*
 * Fluent helpers for Entity Framework code-first models. Includes chains eager-load paths onto a
 * query. IsUnique and HasIndex attach an IndexAnnotation to a property's column, unique or not,
 * optionally named and ordered. Properties that share an index name are combined into one index.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.ModelConfiguration.Configuration;

namespace Seedwork.Infrastructure.EF.Extensions
{
    public static class EntityFrameworkExtension
    {
        #region fields and constants
        /// <summary>
        /// This is the column annotation name Entity Framework uses for index annotations.
        /// </summary>
        private const string _indexName = "Index";
        #endregion fields and constants

        public static DbQuery<T> Includes<T>(this DbQuery<T> source, params string[] dependancies) where T : class
        {
            // A null array is treated as empty, so the query comes back unchanged.
            foreach (var dependancy in dependancies ?? new string[] { })
            {
                // Include returns a new query rather than changing the source, so the result must
                // be reassigned for the paths to accumulate.
                source = source.Include(dependancy);
            }
            return source;
        }

        public static PrimitivePropertyConfiguration IsUnique(this PrimitivePropertyConfiguration property)
        {
            // Without a name, the index covers this column alone.
            return property.HasColumnAnnotation(_indexName, new IndexAnnotation(new IndexAttribute() { IsUnique = true }));
        }

        public static PrimitivePropertyConfiguration IsUnique(this PrimitivePropertyConfiguration property, string indexName)
        {
            return property.HasColumnAnnotation(_indexName, new IndexAnnotation(new IndexAttribute(indexName) { IsUnique = true }));
        }

        public static PrimitivePropertyConfiguration IsUnique(this PrimitivePropertyConfiguration property, string indexName, int order)
        {
            // For example, IsUnique("IX_A", 1) on one property and IsUnique("IX_A", 2) on another
            // give a single unique index over both columns, with the first property's column
            // placed first.
            return property.HasColumnAnnotation(_indexName, new IndexAnnotation(new IndexAttribute(indexName) { IsUnique = true, Order = order }));
        }

        public static PrimitivePropertyConfiguration HasIndex(this PrimitivePropertyConfiguration property)
        {
            return property.HasColumnAnnotation(_indexName, new IndexAnnotation(new IndexAttribute()));
        }

        public static PrimitivePropertyConfiguration HasIndex(this PrimitivePropertyConfiguration property, string indexName)
        {
            return property.HasColumnAnnotation(_indexName, new IndexAnnotation(new IndexAttribute(indexName)));
        }

        public static PrimitivePropertyConfiguration HasIndex(this PrimitivePropertyConfiguration property, string indexName, int order)
        {
            // This is the non-unique counterpart, using the constructor that takes both the name
            // and the order.
            return property.HasColumnAnnotation(_indexName, new IndexAnnotation(new IndexAttribute(indexName, order)));
        }
    }
}
