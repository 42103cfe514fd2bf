/*
 * Null-aware emptiness tests, deduplication by key that keeps the first item, and helpers that add
 * and remove items one at a time on an ObservableCollection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DalriRa.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Any stops at the first element, so a long sequence is not walked in full.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source) => source is null || !source.Any();

        public static bool Contains<T>(this IEnumerable<T> source, Func<T, bool> predicate) => source.Any(predicate);

        /// <summary>
        /// Keeps the first item for each key, in order: keys 1, 2, 1 yield only the first two
        /// items.
        /// </summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            // Each enumeration starts with its own set, so a query can be run more than once.
            var seen = new HashSet<TKey>();
            foreach (var item in source)
            {
                if (seen.Add(keySelector(item)))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Adds items one by one, so the collection raises one change notification per item.
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        public static void DeleteIfExists<T>(this ObservableCollection<T> collection, T item)
        {
            if (collection.Contains(item))
            {
                collection.Remove(item);
            }
        }
    }
}
