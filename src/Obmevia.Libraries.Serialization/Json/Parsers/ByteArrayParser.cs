/*
 * Stores byte arrays as Base64 JSON strings. A null array is written as an empty string and read
 * back as an empty array, so null does not survive a round trip.
 */
using System;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    internal sealed class ByteArrayParser : IObjectParser
    {
        internal static readonly ByteArrayParser Default = new ByteArrayParser();

        #region IObjectParser Members

        public JsonValue ParseObject(object o)
        {
            var a = o as byte[];
            return JsonValue.String(a == null ? string.Empty : Convert.ToBase64String(a));
        }

        public object BuildObject(JsonValue v)
        {
            // The cast throws InvalidCastException unless the value is a JsonString.
            var value = (JsonString) v;
            if (value.Value.Length > 0)
                return Convert.FromBase64String(value.Value);
            return new byte[0];
        }

        #endregion
    }
}
