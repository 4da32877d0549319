/*
 * Stores an Encoding by its WebName and looks it up again with Encoding.GetEncoding. Null is
 * written as an empty string and read back as null.
 */
using System;
using System.Text;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    internal sealed class EncodingParser : IObjectParser
    {
        internal static readonly EncodingParser Default = new EncodingParser();

        #region IObjectParser Members

        public JsonValue ParseObject(object o)
        {
            return JsonValue.String(o == null ? string.Empty : ((Encoding) o).WebName);
        }

        public object BuildObject(JsonValue v)
        {
            var value = (JsonString) v;
            // GetEncoding throws ArgumentException for a name it does not recognize.
            if (value.Value.Length > 0)
                return Encoding.GetEncoding(value.Value);
            return null;
        }

        #endregion
    }
}
