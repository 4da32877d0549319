/*
 * Writes a Guid in its default hyphenated form and parses it back with the Guid string
 * constructor, which throws FormatException on malformed text.
 */
using System;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    internal sealed class GuidParser : IObjectParser
    {
        internal static readonly GuidParser Default = new GuidParser();

        #region IObjectParser Members

        public JsonValue ParseObject(object o)
        {
            return JsonValue.String(((Guid) o).ToString());
        }

        public object BuildObject(JsonValue v)
        {
            string value = Convert.ToString(v.DirectValue);
            return new Guid(value);
        }

        #endregion
    }
}
