/*
 * Round-trips a TimeSpan through the invariant constant "c" format, [-][d.]hh:mm:ss[.fffffff], and
 * parses it back with exactly that format.
 */
using System;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    public sealed class TimeSpanParser : IObjectParser
    {
        internal static readonly TimeSpanParser Default = new TimeSpanParser();

        #region IObjectParser Members

        public JsonValue ParseObject(object o)
        {
            var value = (TimeSpan) o;
            // Example: 1 day, 2 hours and 3 minutes gives "1.02:03:00".
            return JsonValue.String(value.ToString("c"));
        }

        public object BuildObject(JsonValue v)
        {
            string s = Convert.ToString(v.DirectValue);
            return TimeSpan.ParseExact(s, "c", null);
        }

        #endregion
    }
}
