/*
 * Runs an action on each item of a sequence, or adds each item to a collection, in enumeration
 * order.
 */
using System;
using System.Collections.Generic;

namespace Seedwork.CrossCutting.Extensions
{
    public static class CollectionExtension
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        public static void AddRange<T>(this ICollection<T> source, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                // An exception leaves earlier items already added.
                source.Add(item);
            }
        }
    }
}
