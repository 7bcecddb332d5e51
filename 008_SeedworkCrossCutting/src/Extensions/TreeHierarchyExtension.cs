/*
 * Extension methods for tree nodes that carry an AncestorId key and Ancestor/Descendants links:
 * they measure depth, walk ancestors or descendants recursively, and rebuild a linked tree from a
 * flat list by matching AncestorId to Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seedwork.CrossCutting.Interfaces;

namespace Seedwork.CrossCutting.Extensions
{
    public static class TreeHierarchyExtension
    {

        public static int GetDepth<T>(this T source) where T : ITreeHierarchy<T>
        {
            // Recurses up the Ancestor chain, so a root gives 0 and its child gives 1.
            return source.Ancestor == null ? 0 : source.Ancestor.GetDepth() + 1;
        }

        public static IEnumerable<T> Ancestors<T>(this T source) where T : ITreeHierarchy<T>
        {
            // Yields the nearest ancestor first and ends at the root; a root yields nothing.
            return source.Ancestor == null ? new T[] { } : new[] { source.Ancestor }.Concat(source.Ancestor.Ancestors());
        }

        public static void Traverse<T>(this T source, Action<T> action) where T : ITreeHierarchy<T>
        {
            action.Invoke(source);
            foreach (var child in source.Descendants)
            {
                child.Traverse(action);
            }
        }

        public static IEnumerable<T> Flatten<T>(this T source, bool includeHimself = true) where T : ITreeHierarchy<T>
        {
            // Pre-order walk; includeHimself drops only the starting node, because every
            // descendant is flattened with itself included.
            return includeHimself
                ? new[] { source }.Concat(source.Descendants.SelectMany(x => x.Flatten()))
                : source.Descendants.SelectMany(x => x.Flatten());
        }

        private static void BuildTreeHierarchy<T>(this T source, List<T> copies) where T : ITreeHierarchy<T>
        {
            if (!copies.Any())
            {
                return;
            }
            // Moves this node's direct children out of the pending list and links both directions,
            // then recurses so each item is attached once.
            source.Descendants.AddRange(copies.Where(s => s.AncestorId == source.Id));
            source.Descendants.ForEach(d => d.Ancestor = source);
            copies.RemoveAll(s => s.AncestorId == source.Id);
            foreach (var child in source.Descendants)
            {
                child.BuildTreeHierarchy(copies);
            }
        }

        public static T BuildTreeHierarchy<T>(this IEnumerable<T> source) where T : ITreeHierarchy<T>
        {
            if (!source.Any())
            {
                return default(T);
            }
            var copy = source.ToList();
            // SingleOrDefault also throws when more than one item lacks an AncestorId.
            var root = source.SingleOrDefault(s => !s.AncestorId.HasValue);
            if (root == null)
            {
                throw new Exception("Single root mandatory");
            }
            copy.Remove(root);
            BuildTreeHierarchy(root, copy);
            // Leftovers never reached the root, e.g. for {1:null, 2:1, 3:9} item 3 remains.
            if (copy.Any())
            {
                throw new Exception("Orphan item");
            }
            return root;
        }
    }
}
