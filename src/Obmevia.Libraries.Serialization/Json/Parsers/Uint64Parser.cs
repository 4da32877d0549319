/*
 * Writes a boxed ulong as a JSON number. Reading uses Convert.ToUInt64, which throws
 * OverflowException for negative or too-large values.
 */
using System;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    internal sealed class Uint64Parser : IObjectParser
    {
        internal static readonly Uint64Parser Default = new Uint64Parser();

        public JsonValue ParseObject(object o)
        {
            return JsonValue.Number((ulong) o);
        }

        public object BuildObject(JsonValue v)
        {
            return Convert.ToUInt64(v.DirectValue);
        }
    }
}
