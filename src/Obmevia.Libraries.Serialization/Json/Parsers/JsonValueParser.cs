/*
 * Passes JSON values through unchanged in both directions, so members typed as JsonValue or its
 * subclasses keep their raw JSON.
 */
namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    internal sealed class JsonValueParser : IObjectParser
    {
        internal static readonly JsonValueParser Default = new JsonValueParser();

        public JsonValue ParseObject(object o)
        {
            return (JsonValue) o;
        }

        public object BuildObject(JsonValue v)
        {
            return v;
        }
    }
}
