/*
 * Wraps an ISerializeType description to decide how its objects are written and rebuilt.
 * TryGetSerializeFake lets the type supply a substitute object to serialize. TryBuildInstance
 * calls the type's CreateInstance with arguments that the caller's build callback makes from JSON.
 * When the JSON is an object, arguments are matched to parameters by name, unless the only
 * parameter is a dictionary; in that case the whole value goes to that one parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Obmevia.Libraries.Common;
using Obmevia.Libraries.Common.Collections;
using Obmevia.Libraries.Common.Serialization;

namespace Obmevia.Libraries.Serialization.Json
{
    public class TypeHandler
    {
        private readonly ISerializeType _type;
        /// <summary>
        /// Set once in the constructor. It is true when creation takes exactly one dictionary
        /// parameter, so a JSON object is passed whole instead of being split into named arguments.
        /// </summary>
        private readonly bool _singleDictionaryParameter;

        public TypeHandler(ISerializeType type)
        {
            _type = type;
            _singleDictionaryParameter = IsSingleDictionary();
        }

        public Dictionary<string, ISerializeProperty> Properties
        {
            get { return _type.Properties; }
        }

        /// <summary>
        /// Returns false when the type has no GetSerializeObject hook; otherwise result holds
        /// whatever the hook returns.
        /// </summary>
        public bool TryGetSerializeFake(object obj, out object result)
        {
            result = null;
            if (_type.GetSerializeObject == null)
                return false;
            result = _type.GetSerializeObject(obj);
            return true;
        }

        /// <summary>
        /// Returns false without calling build when there is no CreateInstance.
        /// </summary>
        public bool TryBuildInstance(JsonValue value, Func<JsonValue, Type, object> build, out object result)
        {
            result = null;

            if (_type.CreateInstance == null)
                return false;

            object[] arguments = MakeArguments(value, build);
            result = _type.CreateInstance(arguments);

            return true;
        }

        private object[] MakeArguments(JsonValue value, Func<JsonValue, Type, object> build)
        {
            var parameters = _type.CreateParameters;
            // A creator with no parameters gets an empty argument array, whatever the JSON holds.
            if (parameters == null || parameters.Count == 0)
                return new object[0];

            var asObject = value as JsonObject;

            if (asObject != null && !_singleDictionaryParameter)
                return MakeArguments(asObject, build);

            // A non-object value, or an object meant for a single dictionary parameter, can fill
            // only one parameter; more parameters throw InvalidOperationException.
            if (parameters.Count != 1)
                throw new InvalidOperationException("Not enough arguments.");

            return new[] {build(value, parameters[0].ParameterType)};
        }

        private object[] MakeArguments(JsonObject obj, Func<JsonValue, Type, object> build)
        {
            OrderedDictionary<string, ParameterInfo> parameters = _type.CreateParameters;
            var args = new object[parameters.Count];
            int index = 0;
            // Arguments follow the parameters' declared order, and JSON members with no matching
            // parameter are ignored.
            foreach (var name in parameters.Keys)
            {
                // Keys match case-insensitively, and SingleOrDefault throws if two members differ
                // only by case. Example: parameters (id, name) with {"ID":1} give build(1, id's
                // type) and the GetDefaultValue result for name's type.
                JsonPair pair = obj.Members.SingleOrDefault(x =>
                    x.Key.Equals(name, StringComparison.OrdinalIgnoreCase));
                if (pair == null)
                    args[index++] = parameters[name].ParameterType.GetDefaultValue();
                else
                    args[index++] = build(pair.Value, parameters[name].ParameterType);
            }
            return args;
        }

        private bool IsSingleDictionary()
        {
            var parameters = _type.CreateParameters;
            return parameters != null &&
                   parameters.Count == 1 &&
                   IsDictionary(parameters[0].ParameterType);
        }

        private static bool IsDictionary(Type type)
        {
            // Matches the generic or non-generic IDictionary interface itself, or any type
            // implementing either, by name only.
            return type.Name == "IDictionary`2" || type.Name == "IDictionary" ||
                   type.GetInterface("IDictionary`2") != null ||
                   type.GetInterface("IDictionary") != null;
        }
    }
}
