/*
 * Writes a char as a one-character JSON string. Reading requires a JsonString and takes its first
 * character, so an empty string throws IndexOutOfRangeException.
 */
namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    internal sealed class CharParser : IObjectParser
    {
        internal static readonly CharParser Default = new CharParser();

        public JsonValue ParseObject(object o)
        {
            return JsonValue.String(new string((char) o, 1));
        }

        public object BuildObject(JsonValue v)
        {
            var js = (JsonString)v;
            return js.Value[0];
        }
    }
}
