using System;

namespace Obmevia.Libraries.Common
{
    public static class CompareableExtensions
    {
        public static T MaxBetween<T>(T a, T b) where T : IComparable<T>
        {
            // On a tie, a is returned.
            return a.CompareTo(b) >= 0 ? a : b;
        }

        public static T MinBetween<T>(T a, T b) where T : IComparable<T>
        {
            // On a tie, a is returned.
            return a.CompareTo(b) <= 0 ? a : b;
        }

        /// <summary>
        /// Tests whether a value is in [start, end): the start is included, the end is not.
        /// </summary>
        public static bool IsInBetween<T>(this T value, T start, T end) where T : IComparable<T>
        {
            // When start equals end the range is empty and this is always false.
            return value.CompareTo(start) >= 0 && value.CompareTo(end) < 0;
        }
    }
}
