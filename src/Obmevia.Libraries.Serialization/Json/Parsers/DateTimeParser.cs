/*
 * Writes DateTime values as strings in one fixed format and parses them back with the same format.
 * Unless NoUniversalConversion is set, values are converted to UTC before formatting and read back
 * as universal times; with it set, the value is formatted as it is and read as local. The default
 * format has no fractional seconds, so milliseconds are lost on a round trip.
 */
using System;
using System.Globalization;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    public sealed class DateTimeParser : IObjectParser
    {
        /// <summary>
        /// DefaultFormat is a const, so it already holds its value when this static field is set.
        /// </summary>
        internal static readonly DateTimeParser Default = new DateTimeParser(DefaultFormat, false);
        private const string DefaultFormat = "yyyy-MM-dd HH:mm:ss";
        private readonly string _format;
        private readonly bool _noUniversalConversion;

        public DateTimeParser(string format, bool noUniversalConversion = false)
        {
            _format = format;
            _noUniversalConversion = noUniversalConversion;
        }

        public string Format
        {
            get { return _format; }
        }

        public bool NoUniversalConversion
        {
            get { return _noUniversalConversion; }
        }

        #region IObjectParser Members

        public JsonValue ParseObject(object o)
        {
            var value = (DateTime) o;
            // Converting to UTC here pairs with AssumeUniversal in BuildObject; changing one
            // without the other shifts times by the local offset.
            if (!_noUniversalConversion)
                value = value.ToUniversalTime();
            return JsonValue.String(value.ToString(Format));
        }

        public object BuildObject(JsonValue v)
        {
            string s = Convert.ToString(v.DirectValue);
            DateTimeStyles style = _noUniversalConversion
                ? DateTimeStyles.AssumeLocal
                : DateTimeStyles.AssumeUniversal;
            // With AssumeUniversal and no AdjustToUniversal, ParseExact returns the instant
            // converted to local time, with Kind Local. A string that does not match Format throws
            // FormatException.
            return DateTime.ParseExact(s, Format, null, style);
        }

        #endregion
    }
}
