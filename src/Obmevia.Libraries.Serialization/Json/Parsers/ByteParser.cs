/*
 * Writes a byte as a JSON number and reads it back through Convert.ToByte, which throws
 * OverflowException outside 0 to 255.
 */
using System;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    internal sealed class ByteParser : IObjectParser
    {
        internal static readonly ByteParser Default = new ByteParser();

        #region IObjectParser Members

        public JsonValue ParseObject(object o)
        {
            // Unboxing needs a boxed byte exactly; a boxed int throws InvalidCastException.
            return JsonValue.Number((byte) o);
        }

        public object BuildObject(JsonValue v)
        {
            return Convert.ToByte(v.DirectValue);
        }

        #endregion
    }
}
