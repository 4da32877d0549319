/*
 * Writes a boxed long as a JSON number. Reading uses Convert.ToInt64, which throws
 * OverflowException for values outside the long range.
 */
using System;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    internal sealed class Int64Parser : IObjectParser
    {
        internal static readonly Int64Parser Default = new Int64Parser();

        public JsonValue ParseObject(object o)
        {
            return JsonValue.Number((long) o);
        }

        public object BuildObject(JsonValue v)
        {
            return Convert.ToInt64(v.DirectValue);
        }
    }
}
