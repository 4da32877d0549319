/*
 * Converts .NET objects to JsonValue trees and back. It uses a per-instance registry of
 * IObjectParser entries for leaf types and cached TypeHandler metadata for everything else.
 * ParseObject hands each object to a short-lived Extractor, which tries a fixed chain of
 * strategies and recurses through ParseObject for every nested member or element. BuildObject<T>
 * does the reverse through a Builder, whose steps reach nested runtime types by calling back into
 * BuildObject<T> through BuildObjectOfType. Both directions read the same Registry, null-skipping
 * flag and metadata cache, so a parser added to Registry affects both.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Obmevia.Libraries.Common.Serialization;
using System.Reflection;
using Obmevia.Libraries.Serialization.Json.Parsers;
using System.Linq;
using Obmevia.Libraries.Common.Reflection;
using System.Linq.Expressions;

namespace Obmevia.Libraries.Serialization.Json
{
    /// <summary>
    /// 用于将对象和JSON格式进行相互转换的类
    /// </summary>
    public class ObjectJsonTransformer
    {
        /// <summary>
        /// Maps each type to its TypeHandler. It may be shared with other transformers, so
        /// GetTypeDescription writes to it under a lock unless it is a ConcurrentDictionary.
        /// </summary>
        private readonly IDictionary<Type, TypeHandler> _cache;

        /// <summary>
        /// When true, null property values and null dictionary values are left out while
        /// serializing; null items of arrays, lists and other enumerables are still written as JSON
        /// null.
        /// </summary>
        private readonly bool _ignoreNulls;

        private readonly ISerializeTypeFactory _factory;
        /// <summary>
        /// Public and mutable: entries set after construction replace the defaults from
        /// LoadDefaultTransformers. Serialization looks up the runtime type and then its base
        /// types, while deserialization matches only the exact requested type. It is a plain
        /// Dictionary, so changes made while other threads use the transformer are not
        /// synchronized.
        /// </summary>
        public readonly Dictionary<Type, IObjectParser> Registry;

        /// <summary>
        /// Shared by every transformer that uses the default factory and passes no cache, so
        /// metadata built once is reused across instances.
        /// </summary>
        private static readonly IDictionary<Type, TypeHandler> DefaultCache = new ConcurrentDictionary<Type, TypeHandler>();

        /// <summary>
        /// 如果在序列化对象时允许部分成员返回NULL(IDictionary类型的value null元素一般并不会被省略)
        /// 那么是否忽略这些成员或元素?
        /// </summary>
        /// <param name="ignoreNulls">是否忽略值为null的成员或元素</param>
        /// <param name="factory">可以自定义用于反射获取可序列化元数据的类。如果为<code>null</code>，则使用默认实现</param>
        /// <param name="cache">用于缓存类型元数据的容器。如果为<code>null</code>，则使用默认缓存容器</param>
        public ObjectJsonTransformer(bool ignoreNulls = false, ISerializeTypeFactory factory = null, IDictionary<Type, TypeHandler> cache = null)
        {
            _ignoreNulls = ignoreNulls;
            _factory = factory ?? SerializeTypeFactory.Instance;
            Registry = new Dictionary<Type, IObjectParser>();

            // A transformer with a custom factory and no cache gets its own fresh cache, so
            // handlers built by different factories never land in the shared DefaultCache.
            _cache = cache ?? (_factory == SerializeTypeFactory.Instance ? DefaultCache : new ConcurrentDictionary<Type, TypeHandler>());

            // Runs after Registry exists; entries are assigned by indexer, so repeated types
            // overwrite instead of throwing.
            LoadDefaultTransformers();
        }

        /// <summary>
        /// Fills Registry with leaf types that each become a single JSON value. All eight Json*
        /// types map to one pass-through parser, so JSON trees held in object members are kept as
        /// they are.
        /// </summary>
        private void LoadDefaultTransformers()
        {
            Registry[typeof (string)] = StringParser.Default;
            Registry[typeof (bool)] = BoolParser.Default;
            Registry[typeof (char)] = CharParser.Default;
            Registry[typeof (decimal)] = DecimalParser.Default;

            Registry[typeof (float)] = SingleParser.Default;
            Registry[typeof (double)] = DoubleParser.Default;
            Registry[typeof (long)] = Int64Parser.Default;
            Registry[typeof (ulong)] = Uint64Parser.Default;

            Registry[typeof (int)] = Int32Parser.Default;
            Registry[typeof (uint)] = Uint32Parser.Default;
            Registry[typeof (short)] = Int16Parser.Default;
            Registry[typeof (ushort)] = Uint16Parser.Default;
            Registry[typeof (byte)] = ByteParser.Default;

            Registry[typeof (byte[])] = ByteArrayParser.Default;

            Registry[typeof (DateTime)] = DateTimeParser.Default;
            Registry[typeof (TimeSpan)] = TimeSpanParser.Default;
            Registry[typeof (Guid)] = GuidParser.Default;

            // Runtime encodings are subclasses of the abstract Encoding class, so serialization
            // reaches this entry through the base-type walk in TryRegisteredParsers, while
            // deserialization needs the requested type to be exactly Encoding.
            Registry[typeof (System.Text.Encoding)] = EncodingParser.Default;
            Registry[typeof(Version)] = VersionParser.Default;
            Registry[typeof(System.Drawing.Color)] = ColorParser.Default;

            Registry[typeof (JsonValue)] = JsonValueParser.Default;
            Registry[typeof (JsonObject)] = JsonValueParser.Default;
            Registry[typeof (JsonArray)] = JsonValueParser.Default;
            Registry[typeof (JsonString)] = JsonValueParser.Default;
            Registry[typeof (JsonNumber)] = JsonValueParser.Default;
            Registry[typeof (JsonTrue)] = JsonValueParser.Default;
            Registry[typeof (JsonFalse)] = JsonValueParser.Default;
            Registry[typeof (JsonNull)] = JsonValueParser.Default;
        }

        /// <summary>
        /// Returns the cached TypeHandler for a type, creating it from _factory on first use.
        /// </summary>
        private TypeHandler GetTypeDescription(Type type)
        {
            var cache = _cache as ConcurrentDictionary<Type, TypeHandler>;
            if (cache != null)
                return cache.GetOrAdd(type, t => new TypeHandler(_factory.Create(type)));

            // Any other IDictionary gets check-then-add under a lock on the cache object itself,
            // so every transformer sharing that cache goes through the same lock.
            lock (_cache)
            {
                TypeHandler t;
                if (_cache.TryGetValue(type, out t) == false)
                {
                    t = new TypeHandler(_factory.Create(type));
                    _cache[type] = t;
                }
                return t;
            }
        }

        /// <summary>
        /// Wraps one non-null value being serialized; ParseObject creates a new one for every
        /// value, including each nested member and element.
        /// </summary>
        private class Extractor
        {
            private readonly object _target;
            private readonly ObjectJsonTransformer _transformer;

            public Extractor(object target, ObjectJsonTransformer transformer)
            {
                _target = target;
                _transformer = transformer;
            }

            public JsonValue Extract()
            {
                Type type = _target.GetType();

                // The first non-null result wins. Registered parsers run first so string, byte[]
                // and the Json* types are not treated as enumerables, and IDictionary is tested
                // before IEnumerable so dictionaries do not become plain arrays. ExtractObject is
                // the catch-all and always returns an object.
                return TryRegisteredParsers(type) ??
                       TryFake(type) ??
                       TryEnum(type) ??
                       TryArray() ??
                       TryList() ??
                       TryDictionary() ??
                       TryDictionary_Generic(type) ??
                       TryEnumerable() ??
                       ExtractObject(type);
            }

            private JsonValue TryRegisteredParsers(Type type)
            {
                // A parser registered for a base type, such as Encoding, serves its derived types too.
                IObjectParser parser = null;
                // Walks from the runtime type up through BaseType until a parser is found or the
                // chain ends after object; interfaces are not consulted. Example: an enum value
                // tries its enum type, Enum, ValueType and object, finds nothing and returns null.
                while (type != null && _transformer.Registry.TryGetValue(type, out parser) == false)
                    type = type.BaseType;
                if (parser == null)
                    return null;
                return parser.ParseObject(_target);
            }

            private JsonValue TryFake(Type type)
            {
                object fake;
                // Asks the type metadata for a substitute object. When one is supplied it is
                // serialized in place of the target, and a null substitute gives JSON null instead
                // of falling through to later strategies.
                var td = _transformer.GetTypeDescription(type);
                if (td.TryGetSerializeFake(_target, out fake))
                {
                    if (ReferenceEquals(fake, null))
                        return JsonValue.Null();
                    return _transformer.ParseObject(fake);
                }
                return null;
            }

            private JsonValue TryEnum(Type type)
            {
                // Writes the enum's ToString form: its name, a comma-separated list of flag names,
                // or digits for an undefined value. Builder.TryEnum reads all of these back with
                // Enum.Parse.
                if (type.IsEnum)
                    return JsonValue.String(_target.ToString());
                return null;
            }

            private JsonValue TryArray()
            {
                // Array covariance makes any reference-type array, such as string[], match here.
                // Value-type arrays such as int[] fail this cast and are caught by TryList as
                // IList.
                var list = _target as object[];
                if (list != null)
                {
                    var array = JsonValue.Array();
                    foreach (var item in list)
                    {
                        array.Add(_transformer.ParseObject(item));
                    }
                    return array;
                }
                return null;
            }

            private JsonValue TryList()
            {
                var list = _target as IList;
                if (list != null)
                {
                    var array = JsonValue.Array();
                    foreach (var item in list)
                    {
                        array.Add(_transformer.ParseObject(item));
                    }
                    return array;
                }
                return null;
            }

            private JsonValue TryDictionary()
            {
                var dic = _target as IDictionary;
                if (dic != null)
                {
                    // Pairs are collected first because the output shape is chosen only after
                    // every key has been serialized.
                    var array = new List<KeyValuePair<JsonValue, JsonValue>>();

                    foreach (DictionaryEntry kv in dic)
                    {
                        object value = kv.Value;
                        // Null values are dropped only when _ignoreNulls is set; keys are always
                        // serialized.
                        if (value != null || !_transformer._ignoreNulls)
                        {
                            JsonValue key = _transformer.ParseObject(kv.Key);
                            JsonValue val = _transformer.ParseObject(value);
                            array.Add(new KeyValuePair<JsonValue, JsonValue>(key, val));
                        }
                    }

                    // When every key serializes to a JSON string (strings, chars, enum names), the
                    // result is a JSON object keyed by those strings. An empty dictionary also
                    // takes this path, since All is true for no items, and yields {}.
                    if (array.All(x => x.Key is JsonString))
                    {
                        // If JsonObject.Add throws ArgumentException, the partly filled object is
                        // dropped and the array form below is used.
                        try
                        {
                            var jo = JsonValue.Object();
                            array.ForEach(x => jo.Add((string)x.Key.DirectValue, x.Value));
                            return jo;
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                    // Any other key type gives an array of {"Key":…,"Value":…} objects, the shape
                    // TryArray_Dictionary reads back. Example: a Dictionary<int,string> holding 1
                    // → "a" becomes [{"Key":1,"Value":"a"}].
                    var ja = JsonValue.Array();
                    array.ForEach(x =>
                    {
                        var jo = JsonValue.Object();
                        jo.Add("Key", x.Key);
                        jo.Add("Value", x.Value);
                        ja.Add(jo);
                    });
                    return ja;
                }
                return null;
            }

            /// <summary>
            /// Serves generic types that implement IDictionary&lt;TKey,TValue&gt; but not the
            /// non-generic IDictionary, because those already matched TryDictionary;
            /// Dictionary&lt;,&gt; therefore never reaches this step.
            /// </summary>
            private JsonValue TryDictionary_Generic(Type type)
            {
                if (type.IsGenericType)
                {
                    var @interface = type.GetInterface("IDictionary`2");
                    if (@interface != null && @interface.GetGenericTypeDefinition() == typeof(IDictionary<,>))
                    {
                        var list = new List<KeyValuePair<JsonValue, JsonValue>>();
                        var dic = (IEnumerable) _target;

                        PropertyInfo pkey = null;
                        PropertyInfo pvalue = null;

                        // Entries are enumerated as plain objects and read through reflection. The
                        // Value PropertyInfo is taken from the first entry and reused for the
                        // rest, as is Key from the first entry that is kept, so all entries are
                        // expected to share one runtime type, as KeyValuePair<TKey,TValue> entries
                        // do.
                        foreach (object kv in dic)
                        {
                            if (pvalue == null)
                                pvalue = kv.GetType().GetProperty("Value");
                            object value = pvalue.GetValue(kv, null);

                            if (value != null || !_transformer._ignoreNulls)
                            {
                                if (pkey == null)
                                    pkey = kv.GetType().GetProperty("Key");
                                JsonValue key = _transformer.ParseObject(pkey.GetValue(kv, null));
                                JsonValue val = _transformer.ParseObject(value);
                                list.Add(new KeyValuePair<JsonValue, JsonValue>(key, val));
                            }
                        }

                        // Uses the same object-or-array choice as TryDictionary.
                        if (list.All(x => x.Key is JsonString))
                        {
                            try
                            {
                                var jo = JsonValue.Object();
                                list.ForEach(x => jo.Add((string)x.Key.DirectValue, x.Value));
                                return jo;
                            }
                            catch (ArgumentException)
                            {
                            }
                        }
                        var ja = JsonValue.Array();
                        list.ForEach(x =>
                        {
                            var jo = JsonValue.Object();
                            jo.Add("Key", x.Key);
                            jo.Add("Value", x.Value);
                            ja.Add(jo);
                        });
                        return ja;
                    }
                }
                return null;
            }

            private JsonValue TryEnumerable()
            {
                // Last collection fallback, for any other IEnumerable such as HashSet<T> or a LINQ
                // query; the sequence is enumerated once here.
                var enu = _target as IEnumerable;
                if (enu != null)
                {
                    var array = JsonValue.Array();
                    foreach (var item in enu)
                    {
                        array.Add(_transformer.ParseObject(item));
                    }
                    return array;
                }
                return null;
            }

            private JsonValue ExtractObject(Type type)
            {
                var jo = JsonValue.Object();
                var td = _transformer.GetTypeDescription(type);
                // Writes one member per readable property in the type metadata, using the metadata
                // key as the JSON name. Properties without a getter are skipped, and null values
                // are skipped only when _ignoreNulls is set.
                foreach (var item in td.Properties)
                {
                    var p = item.Value;
                    if (p.CanRead)
                    {
                        object v = p.GetValue(_target);
                        if (v != null || !_transformer._ignoreNulls)
                            jo.Add(item.Key, _transformer.ParseObject(v));
                    }
                }
                return jo;
            }
        }

        /// <summary>
        /// 将一个对象转换为一个JSON不可知对象。通常与自定义IObjectParser.ParseObject配合使用。
        /// </summary>
        public JsonValue ParseObject(object obj)
        {
            // Null is handled here, so every Extractor strategy can assume a non-null target.
            if (ReferenceEquals(obj, null))
                return JsonValue.Null();

            return new Extractor(obj, this).Extract();    //临时类，结束后将被GC
        }

        #region BuildObject

        /// <summary>
        /// Rebuilds one value of a requested type from a JsonValue. Like Extractor, it is created
        /// for each BuildObject call, and nested values go back through BuildObject&lt;T&gt; via
        /// BuildObjectOfType.
        /// </summary>
        private class Builder
        {
            private static readonly object Locker = new object();
            /// <summary>
            /// Open generic definition of BuildObject&lt;T&gt;, shared by all transformers. Locker
            /// guards additions to MethodBuildObjectCache.
            /// </summary>
            private static readonly MethodInfo MethodBuildObjectT;
            private static readonly IDictionary<Type, MethodInfo> MethodBuildObjectCache;

            static Builder()
            {
                var x = Expression.Parameter(typeof(ObjectJsonTransformer), "x");
                // Finds, by signature, the one instance method BuildObject<T>(JsonValue) that
                // returns T. Single throws, failing type initialization, if zero or more than one
                // method matches. The expression x.BuildObject<string>(null) only describes the
                // call and is never compiled or run.
                var body = Expression.Call(x, typeof(ObjectJsonTransformer).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)
                    .Single(m => m.Name == "BuildObject"
                        && m.IsGenericMethodDefinition
                        && !m.IsStatic
                        && m.GetGenericArguments().Length == 1
                        && m.GetParameters().Length == 1
                        && m.ReturnType == m.GetGenericArguments()[0]
                        && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(new Type[] { typeof(JsonValue) })
                    ).MakeGenericMethod(typeof(string)), Expression.Constant(null, typeof(JsonValue)));
                var lambda = Expression.Lambda<Func<ObjectJsonTransformer, string>>(body, x);
                // The closed string method is read from the lambda and turned back into its
                // generic definition, which BuildObjectOfType later closes over each requested
                // type.
                MethodBuildObjectT = Reflect<ObjectJsonTransformer>.GetMethod(lambda).GetGenericMethodDefinition();
                MethodBuildObjectCache = new ConcurrentDictionary<Type, MethodInfo>();
            }

            private readonly JsonValue _data;
            private readonly ObjectJsonTransformer _transformer;

            public Builder(JsonValue data, ObjectJsonTransformer transformer)
            {
                _data = data;
                _transformer = transformer;
            }

            public T Build<T>()
            {
                Type type = typeof(T);

                // JSON null short-circuits to default(T) before any parser sees it: null for
                // reference types and Nullable<T>, zero values for other value types.
                if (_data is JsonNull)
                    return default(T);

                // Steps run in order and the first non-null result wins, so a step that produces
                // null falls through to the next. TryConstructor runs before the array and object
                // steps, so type metadata that can build an instance takes precedence over them.
                object obj = TryParsers(type) ??
                             TryNullable(type) ??
                             TryEnum(type) ??
                             TryConstructor(type) ??
                             TryArray(type) ??
                             TryObject(type);

                // If every step returns null, this cast gives null for reference types and throws
                // NullReferenceException for non-nullable value types.
                return (T)obj;
            }

            private object TryConstructor(Type type)
            {
                var td = _transformer.GetTypeDescription(type);

                object inst;
                // Lets the type metadata build the instance from the whole JSON value, passing
                // BuildObjectOfType so it can convert nested values; a false result moves on to
                // the array and object steps.
                if (td.TryBuildInstance(_data, BuildObjectOfType, out inst))
                    return inst;
                return null;
            }

            private object TryObject(Type type)
            {
                var obj = _data as JsonObject;
                if (obj != null)
                {
                    // KeyValuePair and dictionary shapes are tested before the member-by-member
                    // fill, which is the catch-all for JSON objects.
                    return TryObject_KeyValuePair(obj, type) ??
                           TryObject_Dictionary_Generic(obj, type) ??
                           TryObject_Dictionary(obj, type) ??
                           TryObject_Object(obj, type);
                }
                return null;
            }

            private object TryParsers(Type type)
            {
                IObjectParser parser;
                if (_transformer.Registry.TryGetValue(type, out parser) == false)
                    return null;
                return parser.BuildObject(_data);
            }

            private object TryNullable(Type type)
            {
                // Nullable<T> is built as its underlying type. The boxed result, for example a
                // boxed int for int?, unboxes into Nullable<T> in Build's final cast.
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    Type t = type.GetGenericArguments()[0];
                    return BuildObjectOfType(_data, t);
                }
                return null;
            }

            private object TryEnum(Type type)
            {
                // Enum.Parse accepts names, comma-separated flag names and numeric strings, so
                // both a JSON string name and a JSON number such as 2 (converted to "2") work. A
                // name that is not defined throws ArgumentException.
                if (type.IsEnum)
                    return Enum.Parse(type, Convert.ToString(_data.DirectValue));
                return null;
            }

            private object TryArray(Type type)
            {
                var array = _data as JsonArray;
                if (array != null)
                {
                    // Tried in order: CLR arrays, dictionaries in key/value-array form, generic
                    // collections with an Add method, then an ArrayList for any other IEnumerable
                    // target.
                    var target = TryArray_Array(array, type) ??
                                 TryArray_Dictionary(array, type) ??
                                 TryArray_Array_List(array, type) ??
                                 TryArray_Array_ArrayList(array, type);
                    if (target != null)
                        return target;
                    // A JSON array requested as a type that none of these accepts throws instead
                    // of falling through to TryObject.
                    throw new InvalidOperationException();
                }
                return null;
            }

            private object TryArray_Array(JsonArray array, Type type)
            {
                if (type.IsArray)
                {
                    // The array is sized from the JSON element count, and each element is built as
                    // the element type; for example, [1,2] requested as long[] gives two slots
                    // filled through Int64Parser.
                    var target = Array.CreateInstance(type.GetElementType(), array.Count);
                    var elements = array.Elements;
                    var elementType = type.GetElementType();

                    for (int i = 0; i < elements.Count; i++)
                    {
                        object o = BuildObjectOfType(elements[i], elementType);
                        target.SetValue(o, i);
                    }

                    return target;
                }
                return null;
            }

            private object TryArray_Dictionary(JsonArray array, Type type)
            {
                // GetInterface does not return the type itself, so a request for
                // IDictionary<TKey,TValue> directly is matched by name first.
                var @interface = (type.Name == "IDictionary`2" ? type : type.GetInterface("IDictionary`2"));
                if (@interface != null && @interface.IsGenericType && @interface.GetGenericTypeDefinition() == typeof(IDictionary<,>))
                {
                    Type[] genericArguments = @interface.GetGenericArguments();

                    var ttype = type;
                    // Interface targets are created as Dictionary<TKey,TValue>; concrete targets
                    // need a public parameterless constructor for CreateInstance.
                    if (ttype.IsInterface)
                        ttype = typeof(Dictionary<,>).MakeGenericType(genericArguments);

                    var target = CreateInstance(ttype);
                    // Add is looked up on the requested type using the exact key and value types.
                    var addMethodInfo = type.GetMethod("Add", genericArguments);

                    // Each element must be a JSON object; any other element fails this foreach
                    // cast with InvalidCastException.
                    foreach (JsonObject item in array.Elements)
                    {
                        object key = null, val = null;
                        // Members are sorted by name so "Key" comes before "Value" whatever order
                        // they were written in; {"Value":1,"Key":"a"} sorts to Key, then Value.
                        // The first sorted member becomes the key only if it is named Key, and
                        // otherwise becomes the value.
                        var pair1 = item.Members.OrderBy(x => x.Key).First();
                        if (pair1.Key == "Key")
                        {
                            key = BuildObjectOfType(pair1.Value, genericArguments[0]);
                        }
                        else
                        {
                            val = BuildObjectOfType(pair1.Value, genericArguments[1]);
                        }

                        // The second sorted member becomes the value only if it is named Value,
                        // and otherwise becomes the key. An element with fewer than two members
                        // makes First throw InvalidOperationException.
                        var pair2 = item.Members.OrderBy(x => x.Key).Skip(1).First();
                        if (pair2.Key == "Value")
                        {
                            val = BuildObjectOfType(pair2.Value, genericArguments[1]);
                        }
                        else
                        {
                            key = BuildObjectOfType(pair2.Value, genericArguments[0]);
                        }

                        addMethodInfo.Invoke(target, new[] { key, val });
                    }
                    return target;
                }
                return null;
            }

            private object TryArray_Array_List(JsonArray array, Type type)
            {
                // Only generic targets qualify. A request for IEnumerable<T> itself is used
                // directly, because GetInterface would not return it.
                if (type.IsGenericType)
                {
                    var genericTypeDefinition = type.GetGenericTypeDefinition();
                    var @interface = (genericTypeDefinition == typeof(IEnumerable<>) ? type : type.GetInterface("IEnumerable`1"));
                    if (@interface != null)
                    {
                        Type elementType = @interface.GetGenericArguments()[0];
                        // Abstract and interface targets such as IList<T> or IEnumerable<T> become
                        // List<T>; concrete ones such as HashSet<T> are created as requested.
                        var lt = type.IsAbstract || type.IsInterface
                            ? typeof(List<>).MakeGenericType(elementType)
                            : type;

                        // A target without a public Add(T) returns null, so the ArrayList step is
                        // tried next.
                        var addMethodInfo = lt.GetMethod("Add", new[] { elementType });
                        if (addMethodInfo == null)
                            return null;

                        object list = CreateInstance(lt);
                        var elements = array.Elements;
                        foreach (JsonValue item in elements)
                        {
                            object value = BuildObjectOfType(item, elementType);
                            addMethodInfo.Invoke(list, new[] { value });
                        }
                        return list;
                    }
                }
                return null;
            }

            private static object TryArray_Array_ArrayList(JsonArray array, Type type)
            {
                // Accepts IEnumerable itself or any type implementing it. Elements are copied as
                // raw DirectValue objects without converting them to an element type, and the
                // result is always an ArrayList.
                var @interface = (type == typeof(IEnumerable)) ? type : type.GetInterface("IEnumerable");
                if (@interface != null)
                {
                    var list = new ArrayList(array.Count);
                    foreach (var item in array.Elements)
                    {
                        list.Add(item.DirectValue);
                    }
                    return list;
                }
                return null;
            }

            private object TryObject_KeyValuePair(JsonObject obj, Type type)
            {
                // Builds a KeyValuePair from a JSON object. The member named Key supplies the key
                // and every other member is built as the value, so with several such members the
                // last one wins. A missing member leaves null for that constructor argument.
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
                {
                    Type[] genericArguments = type.GetGenericArguments();
                    var constructorInfo = type.GetConstructor(genericArguments);
                    object key = null, val = null;

                    foreach (JsonPair item in obj.Members)
                    {
                        if (item.Key == "Key")
                        {
                            key = BuildObjectOfType(item.Value, genericArguments[0]);
                        }
                        else
                        {
                            val = BuildObjectOfType(item.Value, genericArguments[1]);
                        }
                    }

                    return constructorInfo.Invoke(new[] { key, val });
                }
                return null;
            }

            private object TryObject_Dictionary_Generic(JsonObject obj, Type type)
            {
                // As in TryArray_Dictionary, the interface itself is matched by name because
                // GetInterface would not return it.
                var @interface = (type.Name == "IDictionary`2") ? type : type.GetInterface("IDictionary`2");
                if (@interface != null && @interface.IsGenericType && @interface.GetGenericTypeDefinition() == typeof(IDictionary<,>))
                {
                    Type[] genericArguments = @interface.GetGenericArguments();

                    var ttype = type;
                    if (ttype.IsInterface)
                        ttype = typeof(Dictionary<,>).MakeGenericType(genericArguments);

                    object target = CreateInstance(ttype);
                    var addMethodInfo = type.GetMethod("Add", genericArguments);

                    foreach (var item in obj.Members)
                    {
                        // JSON member names are strings, so each is wrapped as a JsonString and
                        // built as the key type. For example, member "5" with an int key goes
                        // through Int32Parser and Convert.ToInt32("5") to give 5.
                        object key = BuildObjectOfType(JsonValue.String(item.Key), genericArguments[0]);
                        object val = BuildObjectOfType(item.Value, genericArguments[1]);
                        addMethodInfo.Invoke(target, new[] { key, val });
                    }
                    return target;
                }
                return null;
            }

            private static object TryObject_Dictionary(JsonObject obj, Type type)
            {
                // Handles non-generic IDictionary targets; a request for the interface itself
                // becomes a Hashtable. Keys are the member names and values are stored as raw
                // DirectValue objects without conversion.
                if (type == typeof(IDictionary) || type.GetInterface("IDictionary") == typeof(IDictionary))
                {
                    var t = type;
                    if (t.IsInterface)
                        t = typeof(Hashtable);
                    object target = CreateInstance(t);
                    var dic = (IDictionary)target;

                    foreach (var item in obj.Members)
                    {
                        dic.Add(item.Key, item.Value.DirectValue);
                    }
                    return target;
                }
                return null;
            }

            private object TryObject_Object(JsonObject obj, Type type)
            {
                // Catch-all for JSON objects. Activator.CreateInstance needs a public
                // parameterless constructor for classes and throws MissingMethodException
                // otherwise.
                object target = CreateInstance(type);

                var elments = obj.Members;
                var td = _transformer.GetTypeDescription(type);

                var defined = td.Properties;
                foreach (var item in elments)
                {
                    var name = item.Key;
                    ISerializeProperty p;
                    // JSON members with no matching metadata property, or whose property cannot be
                    // written, are ignored. Properties absent from the JSON keep the values set by
                    // the constructor.
                    if (defined.TryGetValue(name, out p))
                    {
                        if (p.CanWrite)
                        {
                            // Each value is built as the property's declared type, recursing
                            // through BuildObjectOfType.
                            object value = BuildObjectOfType(item.Value, p.PropertyType);
                            p.SetValue(target, value);
                        }
                    }
                }
                return target;
            }

            private static object CreateInstance(Type t)
            {
                return Activator.CreateInstance(t);
            }

            private object BuildObjectOfType(JsonValue data, Type type)
            {
                MethodInfo generic;
                // Bridges a runtime Type to the generic BuildObject<T>. The closed MethodInfo is
                // cached per type in the static cache shared by all transformers, then invoked on
                // the current transformer so its registry and metadata cache apply.
                if (MethodBuildObjectCache.TryGetValue(type, out generic) == false)
                {
                    lock (Locker)
                    {
                        // The second lookup under Locker keeps two threads from both calling Add
                        // for the same type, which would throw on the duplicate key.
                        if (MethodBuildObjectCache.TryGetValue(type, out generic) == false)
                        {
                            generic = MethodBuildObjectT.MakeGenericMethod(type);
                            MethodBuildObjectCache.Add(type, generic);
                        }
                    }
                }

                // Exceptions thrown inside the nested build reach callers wrapped in
                // TargetInvocationException.
                return generic.Invoke(_transformer, new object[] { data });
            }
        }

        /// <summary>
        /// 将一个JsonValue转成指定类型的对象
        /// </summary>
        /// <typeparam name="T">生成新对象的类型</typeparam>
        /// <param name="data">对象的JSON样式</param>
        public T BuildObject<T>(JsonValue data)
        {
            // A new Builder is created per call; nested values re-enter this method through
            // BuildObjectOfType.
            return new Builder(data, this).Build<T>();
        }
        #endregion
    }
}
