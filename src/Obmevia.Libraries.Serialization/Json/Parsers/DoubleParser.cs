using System;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    internal sealed class DoubleParser : IObjectParser
    {
        internal static readonly DoubleParser Default = new DoubleParser();

        public JsonValue ParseObject(object o)
        {
            // Direct unbox: o must be a boxed double, so a boxed float or int throws.
            return JsonValue.Number((double) o);
        }

        public object BuildObject(JsonValue v)
        {
            return Convert.ToDouble(v.DirectValue);
        }
    }
}
