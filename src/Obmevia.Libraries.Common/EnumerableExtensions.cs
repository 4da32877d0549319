/*
 * Small LINQ-style helpers over sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obmevia.Libraries.Common
{
    public static class EnumerableExtensions
    {
        public static string JoinAsString<T>(this IEnumerable<T> source, string separator)
        {
            return string.Join(separator, source);
        }

        public static List<T> AsList<T>(this IEnumerable<T> source)
        {
            // Returns the same instance when the source is already a List<T>, so changes to the
            // result change the source; any other source is copied.
            return source as List<T> ?? source.ToList();
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }

        /// <summary>
        /// Tests whether both sequences hold the same items, whatever their order.
        /// </summary>
        public static bool SetEquals<T>(this IEnumerable<T> source, IEnumerable<T> other)
        {
            // Duplicates don't matter: {1, 1, 2} equals {2, 1}.
            return new HashSet<T>(source).SetEquals(other);
        }

        /// <summary>
        /// Not an extension method, so it is called through the class. Returns the caller's default
        /// when no item matches.
        /// </summary>
        public static T FirstOrDefault<T>(IEnumerable<T> source, Func<T, bool> predicate, T defaultValue)
        {
            foreach (var item in source)
            {
                if (predicate(item))
                    return item;
            }
            return defaultValue;
        }
    }
}
