/*
 * Pairs turning an object into a JsonValue with building it back.
 */
namespace Obmevia.Libraries.Serialization.Json
{
    public interface IObjectParser
    {
        JsonValue ParseObject(object o);
        object BuildObject(JsonValue v);
    }
}
