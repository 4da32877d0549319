/*
 * Writes a boxed uint as a JSON number. Reading uses Convert.ToUInt32, which throws
 * OverflowException for negative or too-large values.
 */
using System;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    internal sealed class Uint32Parser : IObjectParser
    {
        internal static readonly Uint32Parser Default = new Uint32Parser();

        public JsonValue ParseObject(object o)
        {
            return JsonValue.Number((uint) o);
        }

        public object BuildObject(JsonValue v)
        {
            return Convert.ToUInt32(v.DirectValue);
        }
    }
}
