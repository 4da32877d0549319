/*
 * Writes a boxed float as a JSON number. Reading narrows DirectValue to float with
 * Convert.ToSingle.
 */
using System;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    internal sealed class SingleParser : IObjectParser
    {
        internal static readonly SingleParser Default = new SingleParser();

        public JsonValue ParseObject(object o)
        {
            return JsonValue.Number((float) o);
        }

        public object BuildObject(JsonValue v)
        {
            return Convert.ToSingle(v.DirectValue);
        }
    }
}
