/*
 * Writes a ushort as a JSON number and reads it back with Convert.ToUInt16, which throws
 * OverflowException outside 0 to 65535.
 */
using System;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    internal sealed class Uint16Parser : IObjectParser
    {
        internal static readonly Uint16Parser Default = new Uint16Parser();

        #region IObjectParser Members

        public JsonValue ParseObject(object o)
        {
            // Unboxing needs a boxed ushort exactly; any other boxed type throws
            // InvalidCastException.
            return JsonValue.Number((ushort) o);
        }

        public object BuildObject(JsonValue v)
        {
            return Convert.ToUInt16(v.DirectValue);
        }

        #endregion
    }
}
