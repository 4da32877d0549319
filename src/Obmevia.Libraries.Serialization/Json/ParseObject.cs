/*
 * Delegate shape for turning an arbitrary object into a JsonValue.
 */
namespace Obmevia.Libraries.Serialization.Json
{
    public delegate JsonValue ParseObject(object obj);
}
