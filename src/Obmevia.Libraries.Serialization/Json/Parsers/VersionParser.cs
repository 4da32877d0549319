/*
 * Stores a Version by its ToString text and rebuilds it with the Version string constructor. Null
 * becomes an empty string and is read back as null.
 */
using System;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    internal sealed class VersionParser : IObjectParser
    {
        internal static readonly VersionParser Default = new VersionParser();

        #region IObjectParser Members

        public JsonValue ParseObject(object o)
        {
            return JsonValue.String(o == null ? string.Empty : o.ToString());
        }

        public object BuildObject(JsonValue v)
        {
            // The cast throws InvalidCastException unless the value is a JsonString.
            var value = (JsonString) v;
            if (value.Value.Length > 0)
                return new Version(value.Value);
            return null;
        }

        #endregion
    }
}
