using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Obmevia.Libraries.Common
{
    /// <summary>
    /// Extension methods for enum values
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Holds the parsed default value for each enum type, guarded by locking on the dictionary
        /// itself.
        /// </summary>
        private static readonly Dictionary<Type, object> _cachedDefaultValues = new Dictionary<Type, object>();

        private static Dictionary<Type, object> CachedDefaultValues
        {
            get { return _cachedDefaultValues; }
        }

        /// <summary>
        /// Gets all enum values of the specified <see cref="System.Enum"/> type
        /// </summary>
        /// <typeparam name="T">An <see cref="System.Enum"/> type</typeparam>
        /// <returns>An array containing all enum values</returns>
        public static T[] GetValues<T>() where T : struct, IConvertible
        {
            return (T[])Enum.GetValues(typeof(T));
        }

        /// <summary>
        /// Gets the default value specified by <see cref="DefaultValueAttribute"/> on an enum type.
        /// </summary>
        /// <typeparam name="T">An <see cref="System.Enum"/> type</typeparam>
        /// <returns>The default value</returns>
        /// <exception cref="ArgumentException">
        /// if <paramref name="T"/> is not an enum,
        /// or it is not decorated with <see cref="DefaultValueAttribute"/>,
        /// or the specified value is invalid for the enum type.
        /// </exception>
        /// <exception cref="ArgumentNullException">If the value is <c>null</c>.</exception>
        /// <exception cref="InvalidCastException">If the value is not an valid enum value</exception>
        public static T GetDefaultValue<T>() where T : struct, IConvertible
        {
            var type = typeof (T);
            // The whole lookup runs under the lock, so each type is parsed and added at most once.
            lock (CachedDefaultValues)
            {
                // Only successful results are cached, so a failing type throws again on every
                // call.
                if (CachedDefaultValues.ContainsKey(type))
                {
                    return (T)CachedDefaultValues[type];
                }
                if (!type.IsEnum)
                {
                    throw new ArgumentException("{0} must be an Enum".FormatWith(type));
                }
                var attributes = (DefaultValueAttribute[])type.GetCustomAttributes(typeof(DefaultValueAttribute), false);
                if (attributes.Length == 0)
                {
                    throw new ArgumentException("{0} does not defines a default value.".FormatWith(type));
                }
                var attribute = attributes[0];
                if (attribute.Value == null)
                {
                    throw new ArgumentNullException(null, "The value (<null>) specified by the EnumDefaultValueAttribute on {0} could not be parsed".FormatWith(type));
                }
                // A string is parsed as an enum name, for example "Red" or "Red, Blue"; an unknown
                // name becomes InvalidCastException.
                if (attribute.Value is string)
                {
                    try
                    {
                        var value = (T)Enum.Parse(type, (string)attribute.Value);
                        CachedDefaultValues.Add(type, value);
                        return value;
                    }
                    catch (ArgumentException ex)
                    {
                        throw new InvalidCastException("The value ({0}) specified by the EnumDefaultValueAttribute on {1} could not be parsed".FormatWith(attribute.Value, type), ex);
                    }
                }
                try
                {
                    // Other values are converted to the underlying type first, so an int 2 on a
                    // byte-based enum becomes (byte)2. An out-of-range value such as 300 throws
                    // OverflowException, which is rethrown as InvalidCastException.
                    var value =
                        (T)Convert.ChangeType(
                            attribute.Value,
                            Enum.GetUnderlyingType(type));
                    CachedDefaultValues.Add(type, value);
                    return value;
                }
                catch (OverflowException ex)
                {
                    throw new InvalidCastException(
                        "The value ({0}) specified by the EnumDefaultValueAttribute on {1} cannot be converted to {2}".FormatWith(attribute.Value, type, Enum.GetUnderlyingType(type)), ex);
                }
                catch (InvalidCastException ex)
                {
                    throw new InvalidCastException(
                        "The value ({0}) specified by the EnumDefaultValueAttribute on {1} cannot be converted to {2}".FormatWith(attribute.Value, type, Enum.GetUnderlyingType(type)), ex);
                }
            }
        }

        /// <summary>
        /// Determines whether a value has the specified flag.
        /// </summary>
        /// <typeparam name="T">An <see cref="System.Enum"/> type.</typeparam>
        /// <param name="value">This value.</param>
        /// <param name="flag">The flag to be tested. A flag of 0 is always considered set.</param>
        /// <returns>
        /// True when all bits of the specified flag are set; otherwise False.
        /// </returns>
        public static bool HasFlag<T>(this T value, T flag) where T : struct, IConvertible
        {
            // A zero flag counts as set for any value, including zero.
            if (flag.Equals(default(T))) return true;
            // Zero has no bits, so it holds no non-zero flag.
            if (value.Equals(default(T))) return false;
            if (value.Equals(flag)) return true;

            var lvalue = Convert.ToInt64(value);
            var lflag = Convert.ToInt64(flag);

            // Every bit of flag must be set: value 6 (binary 110) has flag 2 but not flag 3.
            return (lvalue & lflag) == lflag;
        }

        /// <summary>
        /// Identifies which flags a flag exresses contains.
        /// </summary>
        /// <typeparam name="T">An <see cref="System.Enum"/> type.</typeparam>
        /// <param name="value">This value.</param>
        /// <returns>An array of flags.</returns>
        public static T[] SplitFlags<T>(this T value) where T : struct, IConvertible
        {
            // Includes any zero-valued member and any combined member whose bits are all set. For
            // value 6 with members 0, 2, 4 and 6, all four are returned.
            return GetValues<T>().Where(flag => value.HasFlag(flag)).ToArray();
        }

        /// <summary>
        /// Tests whether a value is defined in the enum type
        /// </summary>
        /// <typeparam name="T">An <see cref="System.Enum"/> type.</typeparam>
        /// <param name="value">This value.</param>
        /// <returns>True if the value is defined in the enum type</returns>
        public static bool IsDefined<T>(this T value) where T : struct, IConvertible
        {
            // A combined flag value that is not itself a member gives false.
            return Enum.IsDefined(typeof(T), value);
        }
    }
}
