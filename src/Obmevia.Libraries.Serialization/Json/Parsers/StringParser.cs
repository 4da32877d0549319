/*
 * Writes a string as a JSON string. Reading applies Convert.ToString to DirectValue, so numbers
 * and other scalars come back as text.
 */
using System;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    internal sealed class StringParser : IObjectParser
    {
        internal static readonly StringParser Default = new StringParser();

        public JsonValue ParseObject(object o)
        {
            return JsonValue.String((string) o);
        }

        public object BuildObject(JsonValue v)
        {
            return Convert.ToString(v.DirectValue);
        }
    }
}
