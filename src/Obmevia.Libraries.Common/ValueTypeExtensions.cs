/*
 * Treats a struct's default value as empty, and also a null nullable, with helpers that return a
 * fallback when a value is missing or empty.
 */
using System;

namespace Obmevia.Libraries.Common
{
    public static class ValueTypeExtensions
    {
        public static T GetValueOrDefault<T>(this T? value, T defaultValue) where T : struct
        {
            return value ?? defaultValue;
        }

        public static bool IsNullOrEmpty<T>(this T? value) where T : struct
        {
            // Comparing with default(T) means that, for example, 0 for int and false for bool
            // count as empty.
            return value == null || value.Value.Equals(default(T));
        }

        public static bool IsEmpty<T>(this T value) where T : struct
        {
            return value.Equals(default(T));
        }

        public static bool NotEmpty<T>(this T value) where T : struct
        {
            return !IsEmpty(value);
        }

        public static T IfEmptyThen<T>(this T value, T altValue) where T : struct
        {
            return IsEmpty(value) ? altValue : value;
        }
    }
}
