/*
 * Stores a Color as a "#AARRGGBB" hex string, alpha first, and rebuilds it from the packed ARGB
 * integer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    internal sealed class ColorParser : IObjectParser
    {
        internal static readonly ColorParser Default = new ColorParser();

        #region IObjectParser Members

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider",
            MessageId = "System.String.Format(System.String,System.Object[])")]
        public JsonValue ParseObject(object o)
        {
            var c = (Color) o;
            // Example: opaque red (A 255, R 255, G 0, B 0) gives "#FFFF0000".
            string s = string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", c.A, c.R, c.G, c.B);
            return JsonValue.String(s);
        }

        public object BuildObject(JsonValue v)
        {
            string value = Convert.ToString(v.DirectValue);
            // Substring(1) drops the leading character without checking that it is "#". HexNumber
            // then reads eight digits as the raw 32-bit ARGB pattern, so "FFFF0000" becomes a
            // negative int, which FromArgb accepts.
            string s = value.Substring(1);
            return Color.FromArgb(int.Parse(s, NumberStyles.HexNumber));
        }

        #endregion
    }
}
