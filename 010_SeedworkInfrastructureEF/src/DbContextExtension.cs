/*
 * Extension methods that reach through a DbContext to its underlying ObjectContext to read tracked
 * state. They report relationship entries added or deleted in the object graph, map entities to
 * their EntityKeys and back, and resolve proxy types to entity types. The relationship queries run
 * change detection first, so relationships changed through navigation properties are included. The
 * key lookups return null, rather than failing, when the input is null or not found.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace Seedwork.Infrastructure.EF
{
    public static class DbContextExtension 
    {
        /// <summary>
        /// This function will determine if the property type is a complex type
        /// </summary>
        public static bool IsComplexTypeProperty(this DbPropertyValues source, string propertyName)
        {
            // The check splits the value's string form on dots and compares the last segment, so a
            // value whose string ends in ".DbPropertyValues" counts as complex. A null value, or a
            // missing string, yields false.
            return (source[propertyName]?.ToString()?.Split('.')?.Last() == "DbPropertyValues");
        }

        public static IEnumerable<Tuple<EntityKey, EntityKey>> GetAddedRelationshipsAsEntityKeys(this DbContext context)
        {
            // Added relationships are read from their current values, where both ends are present.
            return GetRelationshipsAsEntityKeys(context, EntityState.Added, (e, i) => e.CurrentValues[i]);
        }

        public static IEnumerable<Tuple<EntityKey, EntityKey>> GetDeletedRelationshipsAsEntityKeys(this DbContext context)
        {
            // Deleted relationships are read from OriginalValues, which hold the two keys the
            // relationship linked before deletion.
            return GetRelationshipsAsEntityKeys(context, EntityState.Deleted, (e, i) => e.OriginalValues[i]);
        }

        private static IEnumerable<Tuple<EntityKey, EntityKey>> GetRelationshipsAsEntityKeys(this DbContext context, EntityState relationshipState,
                                                                       Func<ObjectStateEntry, int, object> getValue)
        {
            // Without this, changes made only to navigation properties of plain entities would not
            // yet exist as relationship entries.
            context.ChangeTracker.DetectChanges();

            var objectContext = ((IObjectContextAdapter)context).ObjectContext;

            // The query is lazy, so entries are read when the caller enumerates it. Index 0 and 1
            // are the two ends of the relationship, and 'as' turns any value that is not an
            // EntityKey into null.
            return
                objectContext.ObjectStateManager.GetObjectStateEntries(relationshipState)
                             .Where(e => e.IsRelationship)
                             .Select(
                                 e =>
                                     Tuple.Create(getValue(e, 0) as EntityKey,
                                                  getValue(e, 1) as EntityKey));
        }

        public static object GetEntityByKey(this DbContext context, EntityKey key)
        {
            if (key == null)
                return null;
            var objectContext = ((IObjectContextAdapter)context).ObjectContext;
            object result = null;
            // When no object matches the key, the method returns null instead of throwing.
            if (!objectContext.TryGetObjectByKey(key, out result))
                return null;
            return result;
        }

        public static EntityKey GetEntityKey<T>(this DbContext context, T entity) where T : class
        {
            if (entity == null)
                return null;
            var objectContext = ((IObjectContextAdapter)context).ObjectContext;
            ObjectStateEntry objectStateEntry;
            // Only entities tracked by this context have a state entry, so untracked entities
            // yield null.
            if (!objectContext.ObjectStateManager.TryGetObjectStateEntry(entity, out objectStateEntry))
                return null;
            return objectStateEntry.EntityKey;
        }

        public static EntityKey GetEntityKey<T>(this DbContext context, DbEntityEntry<T> dbEntityEntry) where T : class
        {
            if (dbEntityEntry == null)
                return null;
            return (GetEntityKey(context, dbEntityEntry.Entity));
        }

        public static Type GetObjectType(this DbContext context, object entity)
        {
            // Proxy types are mapped back to the entity type, so callers get the same type for
            // proxies and plain instances. The entity must not be null.
            return ObjectContext.GetObjectType(entity.GetType());
        }
    }
}
