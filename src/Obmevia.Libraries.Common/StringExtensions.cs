/*
 * Extension shortcuts over string.Format and string.IsNullOrEmpty. FormatWith throws
 * FormatException, as string.Format does, when a placeholder exceeds the arguments.
 */
namespace Obmevia.Libraries.Common
{
    public static class StringExtensions
    {
        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool NotNullNorEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }
    }
}
