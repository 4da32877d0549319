using System;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    internal sealed class DecimalParser : IObjectParser
    {
        internal static readonly DecimalParser Default = new DecimalParser();

        public JsonValue ParseObject(object o)
        {
            // Decimal is written as a double, so digits beyond double precision are lost on round
            // trip.
            return JsonValue.Number(Convert.ToDouble(o));
        }

        public object BuildObject(JsonValue v)
        {
            return Convert.ToDecimal(v.DirectValue);
        }
    }
}
