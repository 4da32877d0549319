/*
 * Delegate shape for building an object of a given type from a JSON value.
 */
using System;

namespace Obmevia.Libraries.Serialization.Json
{
    public delegate object BuildObject(JsonValue data, Type type);
}
