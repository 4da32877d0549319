/*
 * Writes a boxed int as a JSON number. Reading uses Convert.ToInt32, which throws
 * OverflowException for values outside the int range.
 */
using System;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    internal sealed class Int32Parser : IObjectParser
    {
        internal static readonly Int32Parser Default = new Int32Parser();

        public JsonValue ParseObject(object o)
        {
            return JsonValue.Number((int) o);
        }

        public object BuildObject(JsonValue v)
        {
            return Convert.ToInt32(v.DirectValue);
        }
    }
}
