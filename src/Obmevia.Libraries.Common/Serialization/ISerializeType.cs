/*
 * Describes a type for serialization: its properties by name, a function that produces the object
 * to serialize, and a constructor delegate whose parameters are kept in order. A factory builds
 * one description per Type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Obmevia.Libraries.Common.Collections;

namespace Obmevia.Libraries.Common.Serialization
{
    public interface ISerializeType
    {
        Dictionary<string, ISerializeProperty> Properties { get; }
        Func<object, object> GetSerializeObject { get; }
        Func<object[], object> CreateInstance { get; }
        OrderedDictionary<string, ParameterInfo> CreateParameters { get; }
    }

    public interface ISerializeTypeFactory
    {
        ISerializeType Create(Type type);
    }

    internal enum SerializeNameMode
    {
        Original,
        Specified,
        CamelCase,
    }
}
