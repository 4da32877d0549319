/*
 * Writes a boxed short as a JSON number. Reading uses Convert.ToInt16, which throws
 * OverflowException for values outside the short range.
 */
using System;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    internal sealed class Int16Parser : IObjectParser
    {
        internal static readonly Int16Parser Default = new Int16Parser();

        public JsonValue ParseObject(object o)
        {
            return JsonValue.Number((short) o);
        }

        public object BuildObject(JsonValue v)
        {
            return Convert.ToInt16(v.DirectValue);
        }
    }
}
