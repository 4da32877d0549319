/*
 * Builds a reflection-based description of a type for serialization, made of three parts. The
 * first is a map from serialized name to property accessor. The second is an optional static
 * substitute method that hands back another object to serialize in place of the original. The
 * third is an optional creation delegate with its serialized parameter names. FromType collects
 * each part through a Populate helper and passes the results to the private constructor, which
 * wraps the chosen methods as delegates. Members that are not marked leave their delegate or
 * parameter map null, so callers must check before invoking them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Obmevia.Libraries.Common.Collections;

namespace Obmevia.Libraries.Common.Serialization
{
    /// <summary>
    /// 可序列化的类型
    /// </summary>
    public sealed class SerializeType : ISerializeType
    {
        /// <summary>
        /// Public instance properties of base types are returned even without FlattenHierarchy,
        /// which only changes how static members are looked up.
        /// </summary>
        private const BindingFlags PropertyBindingFlags = BindingFlags.Instance
            | BindingFlags.Public
            | BindingFlags.FlattenHierarchy;

        /// <summary>
        /// Without FlattenHierarchy, only static methods declared on the type itself are searched,
        /// so a creation method inherited from a base class is not found.
        /// </summary>
        private const BindingFlags CreateMethodBindingFlags = BindingFlags.Static
            | BindingFlags.Public
            | BindingFlags.NonPublic;

        /// <summary>
        /// FlattenHierarchy also brings in public and protected static methods of base types, which
        /// is why PopulateObjectFakeMethod has to choose among several candidates by declaring
        /// type.
        /// </summary>
        private const BindingFlags ObjectFakeMethodBindingFlags = BindingFlags.Static
            | BindingFlags.Public
            | BindingFlags.NonPublic
            | BindingFlags.FlattenHierarchy;

        /// <summary>
        /// Only static methods declared directly on the given type are searched, and
        /// PopulateProperties calls this once for each declaring type.
        /// </summary>
        private const BindingFlags PropertyFakeMethodBindingFlags = BindingFlags.Static
            | BindingFlags.Public
            | BindingFlags.NonPublic;

        /// <summary>
        /// NonPublic is included so that a private or protected constructor can be marked as the
        /// serialization constructor.
        /// </summary>
        private const BindingFlags ConstructorBindingFlags = BindingFlags.Instance
            | BindingFlags.Public
            | BindingFlags.NonPublic;

        private readonly Dictionary<string, ISerializeProperty> _properties;
        /// <summary>
        /// Null when the type has neither a marked constructor nor a marked static creation method.
        /// </summary>
        private readonly OrderedDictionary<string, ParameterInfo> _createParameters;

        /// <summary>
        /// Invoked with arguments supplied in the same order as CreateParameters, because both come
        /// from the same method.
        /// </summary>
        private readonly Func<object[], object> _createInstance;
        private readonly Func<object, object> _getSerializeObject;

        /// <summary>
        /// 序列化的属性
        /// </summary>
        public Dictionary<string, ISerializeProperty> Properties { get { return _properties; } }

        /// <summary>
        /// 获取序列化实例函数
        /// </summary>
        public Func<object, object> GetSerializeObject { get { return _getSerializeObject; } }
        /// <summary>
        /// 创建实例函数
        /// </summary>
        public Func<object[], object> CreateInstance { get { return _createInstance; } }
        /// <summary>
        /// 创建实例的参数（当使用类型的构造函数时）
        /// </summary>
        public OrderedDictionary<string, ParameterInfo> CreateParameters { get { return _createParameters; } }

        /// <summary>
        /// FromType looks for a creation method only when no constructor is marked, so at most one
        /// of constructor and createMethod is non-null here.
        /// </summary>
        private SerializeType(Dictionary<string, ISerializeProperty> properties,
            MethodInfo objectFakeMethod, ConstructorInfo constructor, MethodInfo createMethod,
            OrderedDictionary<string, ParameterInfo> createParameters)
        {
            _properties = properties;
            _createParameters = createParameters;

            if (objectFakeMethod != null)
            {
                // The target is null because the method is static, and the object to be replaced
                // is its only argument.
                _getSerializeObject = o => objectFakeMethod.Invoke(null, new[] { o });
            }

            if (constructor != null)
            {
                // The ConstructorInfo.Invoke(object[]) method group fits Func<object[], object>
                // directly.
                _createInstance = constructor.Invoke;
            }
            else if (createMethod != null)
            {
                _createInstance = parameters => createMethod.Invoke(null, parameters);
            }
        }

        /// <summary>
        /// 从一个类型构建序列化类型
        /// </summary>
        /// <param name="type">要序列化的类型</param>
        /// <returns>序列化类型</returns>
        public static ISerializeType FromType(Type type)
        {
            var objectFakeMethod = PopulateObjectFakeMethod(type);
            var constructor = PopulateConstructor(type);
            // A marked constructor takes precedence, and the static creation method is looked up
            // only when no constructor is marked.
            var createMethod = constructor == null ? PopulateCreateMethod(type) : null;
            MethodBase method = constructor ?? (MethodBase)createMethod;
            // Parameters come from whichever creation member was found, and the result is null
            // when neither was found.
            var parameters = PopulateParameters(method);
            var properties = PopulateProperties(type);

            return new SerializeType(properties, objectFakeMethod, constructor, createMethod, parameters);
        }

        private static MethodInfo PopulateObjectFakeMethod(Type type)
        {
            // Marked methods are ordered by the InheritDepth of their declaring type, highest
            // first, and the first one is taken; the result is null when no method is marked.
            return type.GetMethods(ObjectFakeMethodBindingFlags)
                .Select(x => new
                                 {
                                     method = x,
                                     attribute = x.GetCustomAttributes(typeof(SerializeFakeAttribute), false)
                                         .Cast<SerializeFakeAttribute>()
                                         .SingleOrDefault()
                                 })
                .Where(x => x.attribute != null)
                .Select(x => x.method)
                .OrderByDescending(x => x.DeclaringType.InheritDepth())
                .FirstOrDefault();
        }

        private static ConstructorInfo PopulateConstructor(Type type)
        {
            // SingleOrDefault throws InvalidOperationException when more than one constructor
            // carries the attribute.
            return type.GetConstructors(ConstructorBindingFlags)
                .Select(x => new
                                 {
                                     method = x,
                                     attribute = x.GetCustomAttributes(typeof(SerializeConstructorAttribute), false)
                                         .Cast<SerializeConstructorAttribute>()
                                         .SingleOrDefault()
                                 })
                .Where(x => x.attribute != null)
                .Select(x => x.method)
                .SingleOrDefault();
        }

        private static MethodInfo PopulateCreateMethod(Type type)
        {
            // As with constructors, two marked static methods make SingleOrDefault throw, and a
            // marked instance method is never seen here.
            return type.GetMethods(CreateMethodBindingFlags)
                .Select(x => new
                                 {
                                     method = x,
                                     attribute = x.GetCustomAttributes(typeof(SerializeConstructorAttribute), false)
                                         .Cast<SerializeConstructorAttribute>()
                                         .SingleOrDefault()
                                 })
                .Where(x => x.attribute != null)
                .Select(x => x.method)
                .SingleOrDefault();
        }

        private static OrderedDictionary<string, ParameterInfo> PopulateParameters(MethodBase method)
        {
            if (method == null) return null;
            // Each key is the parameter name passed through its SerializeName attribute if one is
            // present; for example, parameter "UserName" marked [SerializeName(true)] is stored
            // under "userName".
            return method.GetParameters()
                .Select(x => new
                                 {
                                     parameter = x,
                                     attribute = x.GetCustomAttributes(typeof(SerializeNameAttribute), false)
                                         .Cast<SerializeNameAttribute>()
                                         .SingleOrDefault()
                                 })
                .Select(x => new
                                 {
                                     parameter = x.parameter,
                                     name = x.attribute == null ? x.parameter.Name : x.attribute.GetSerializeName(x.parameter.Name)
                                 })
                .ToOrderedDictionary(x => x.name, x => x.parameter);
        }

        private static Dictionary<string, ISerializeProperty> PopulateProperties(Type type)
        {
            //属性
            var properties = type.GetProperties(PropertyBindingFlags)
                .Where(x => x.CanWrite || x.CanRead)
                .Where(x => x.GetIndexParameters().Length == 0);

            var result = new Dictionary<string, ISerializeProperty>();
            // Caches the static property-converter lookup per declaring type, so each declaring
            // type is scanned only once, even when it declares many properties.
            var pfakeMethodsMap = new Dictionary<Type, MethodInfo>();
            foreach (var property in properties)
            {
                var declaringType = property.DeclaringType;
                // The type-level attribute is read from the property's declaring type, so a marked
                // base class affects only the properties it declares.
                bool hasTypeAttr = declaringType.IsDefined(typeof(SerializePropertyAttribute), false);
                MethodInfo pFakeMethod;
                if (!pfakeMethodsMap.TryGetValue(declaringType, out pFakeMethod))
                {
                    pFakeMethod = PopulatePropertyFakeMethod(declaringType);
                    pfakeMethodsMap[declaringType] = pFakeMethod;
                }
                // A custom converter is used only when the declaring type has one and either that
                // type or the property carries SerializePropertyAttribute; otherwise the property
                // falls through to the SerializeName path below.
                if (pFakeMethod != null && (hasTypeAttr || property.IsDefined(typeof(SerializePropertyAttribute))))
                {
                    var serProperty = (ISerializeProperty)pFakeMethod.Invoke(null, new object[] { property });
                    // A null result from the converter leaves the property out entirely.
                    if (serProperty == null) continue;
                    // The indexer assignment lets a later property with the same serialized name
                    // overwrite an earlier one instead of throwing.
                    result[serProperty.Name] = serProperty;
                    continue;
                }
                //获取序列化字段属性                
                var nameAttr = property.GetCustomAttributes(typeof(SerializeNameAttribute), true)
                    .Cast<SerializeNameAttribute>()
                    .SingleOrDefault();
                // Inherited SerializeName attributes count here, unlike on constructor parameters,
                // where inherit is false.
                var serializeName = nameAttr == null ? property.Name : nameAttr.GetSerializeName(property.Name);
                result[serializeName] = new SerializeProperty(serializeName, property);
            }
            return result;
        }

        private static MethodInfo PopulatePropertyFakeMethod(Type type)
        {
            return type.GetMethods(PropertyFakeMethodBindingFlags)
                .Select(x => new
                         {
                             method = x,
                             attribute = x.GetCustomAttributes(typeof(SerializePropertyAttribute), false)
                                        .Cast<SerializePropertyAttribute>()
                                        .SingleOrDefault()
                         })
                .Where(x => x.attribute != null)
                .Select(x => x.method)
                .SingleOrDefault();
        }
    }
}
