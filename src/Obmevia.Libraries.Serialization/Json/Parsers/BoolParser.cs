/*
 * Maps bool to the JSON literals true and false. Reading uses Convert.ToBoolean on DirectValue, so
 * JSON strings such as "True" also convert.
 */
using System;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    internal sealed class BoolParser : IObjectParser
    {
        internal static readonly BoolParser Default = new BoolParser();

        public JsonValue ParseObject(object o)
        {
            if (!(bool) o)
                return JsonValue.False();
            return JsonValue.True();
        }

        public object BuildObject(JsonValue v)
        {
            return Convert.ToBoolean(v.DirectValue);
        }
    }
}
