using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Mapping;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Linq.Expressions;

namespace Seedwork.DomainModel.Specifications
{
    public static class QueryableExtension
    {
        /// <summary>
        /// Sorts by the search's sorting option (the paging option must be one too, as every search
        /// is), then counts all the matches and loads the requested page.
        /// </summary>
        public static IPageResult<T> Page<T>(this IQueryable<T> query, IPagingOption paging)
        {
            var sorting = (ISortingOption)paging;
            var parameter = Expression.Parameter(typeof(T), "x");
            var property = Expression.Property(parameter, query.GetPropertyName(sorting.SortingPropertyName));
            // Entity Framework needs an order before Skip and Take.
            var ordered = query.Provider.CreateQuery<T>(Expression.Call(typeof(Queryable), sorting.Ascending == false ? "OrderByDescending" : "OrderBy",
                new[] { typeof(T), property.Type }, query.Expression, Expression.Quote(Expression.Lambda(property, parameter))));
            var items = paging.PageSize.HasValue ? ordered.Skip(paging.PageIndex.GetValueOrDefault() * paging.PageSize.Value).Take(paging.PageSize.Value) : ordered;
            return new PageResult<T> { Count = query.Count(), Items = items.ToList() };
        }

        /// <summary>
        /// The searches name their default sort by its database column (member_id, tag_id...): a
        /// column name is turned into the property mapped to it, read from the mapping of the
        /// context the query comes from. Any other name is taken as a property name.
        /// </summary>
        private static string GetPropertyName<T>(this IQueryable<T> query, string name)
        {
            var source = new ObjectQueryFinder().Find(query.Expression);
            if (source == null)
            {
                return name;
            }
            var types = new HashSet<string>();
            for (var type = typeof(T); type != null; type = type.BaseType)
            {
                types.Add(type.Name);
            }
            // The mappings of T and of its base types, since a derived type gets its inherited
            // columns from the mapping of its base.
            var mapping = source.Context.MetadataWorkspace.GetItems<EntityContainerMapping>(DataSpace.CSSpace)
                .SelectMany(c => c.EntitySetMappings).SelectMany(s => s.EntityTypeMappings)
                .Where(m => m.EntityTypes.Concat(m.IsOfEntityTypes).Any(e => types.Contains(e.Name)))
                .SelectMany(m => m.Fragments).SelectMany(f => f.PropertyMappings).OfType<ScalarPropertyMapping>()
                .FirstOrDefault(p => string.Equals(p.Column.Name, name, StringComparison.OrdinalIgnoreCase));
            return mapping == null ? name : mapping.Property.Name;
        }

        /// <summary>
        /// Finds the Entity Framework root query a query was built on.
        /// </summary>
        private class ObjectQueryFinder : ExpressionVisitor
        {
            private ObjectQuery _source;

            public ObjectQuery Find(Expression expression)
            {
                Visit(expression);
                return _source;
            }

            protected override Expression VisitConstant(ConstantExpression node)
            {
                _source = _source ?? node.Value as ObjectQuery;
                return node;
            }
        }
    }
}
