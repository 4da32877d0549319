/*
 * Models a parsed JSON document as a tree of JsonValue subclasses, one per JSON kind, with
 * JsonPair holding one member of an object. The static factories hand out shared instances for
 * null, true and false, and a new node for each number, string, array and object. DirectValue
 * turns a subtree into plain .NET values: dictionaries, object arrays, strings, doubles, bools and
 * null, recursing through arrays and objects. ToString gives a readable rendering; JSON text for
 * output is written by StringJsonTransformer.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using Obmevia.Libraries.Common;
using Obmevia.Libraries.Common.Text;

namespace Obmevia.Libraries.Serialization.Json
{
    /// <summary>
    ///     Json值
    /// </summary>
    public abstract class JsonValue
    {
        /// <summary>
        ///     获取null值
        /// </summary>
        public static JsonNull Null()
        {
            // Null, True and False always return the same static instance, so one node of each is
            // shared across every tree.
            return NullInstance;
        }

        /// <summary>
        ///     获取表示真的值
        /// </summary>
        public static JsonTrue True()
        {
            return TrueInstance;
        }

        /// <summary>
        ///     获取表示假的值
        /// </summary>
        public static JsonFalse False()
        {
            return FalseInstance;
        }

        /// <summary>
        ///     获取表示数值的值
        /// </summary>
        /// <param name="value">值</param>
        public static JsonNumber Number(double value)
        {
            // Every JSON number is stored as a double, so integers larger than 2^53 lose
            // precision.
            return new JsonNumber(value);
        }

        /// <summary>
        ///     获取表示字符串的值
        /// </summary>
        /// <param name="value">值</param>
        public static JsonString String(string value)
        {
            return new JsonString(value);
        }

        /// <summary>
        ///     获取数组对象
        /// </summary>
        public static JsonArray Array()
        {
            return new JsonArray();
        }

        /// <summary>
        ///     获取对象
        /// </summary>
        public static JsonObject Object()
        {
            return new JsonObject();
        }

        /// <summary>
        ///     获取直接值
        /// </summary>
        public abstract object DirectValue { get; }

        /// <summary>
        /// Created once by the static initializers and returned by the factories above.
        /// </summary>
        private static readonly JsonNull NullInstance = new JsonNull();
        private static readonly JsonTrue TrueInstance = new JsonTrue();
        private static readonly JsonFalse FalseInstance = new JsonFalse();
    }

    /// <summary>
    ///     Json对象
    /// </summary>
    public sealed class JsonObject
        : JsonValue
    {
        /// <summary>
        /// Members stay in insertion order, and duplicate names are kept as separate pairs.
        /// </summary>
        private readonly List<JsonPair> _members = new List<JsonPair>();

        /// <summary>
        ///     获取成员
        /// </summary>
        public ReadOnlyCollection<JsonPair> Members
        {
            // The returned collection is a read-only wrapper over the live list, so members added
            // later show through it.
            get { return _members.AsReadOnly(); }
        }

        /// <summary>
        ///     获取成员数量
        /// </summary>
        public int Count
        {
            get { return _members.Count; }
        }

        /// <summary>
        ///     加入成员
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="value">值</param>
        public void Add(string name, JsonValue value)
        {
            _members.Add(new JsonPair(name, value));
        }

        /// <summary>
        ///     获取直接值
        /// </summary>
        public override object DirectValue
        {
            get
            {
                // Throws InsufficientExecutionStackException on very deep nesting before the
                // recursion can overflow the stack.
                RuntimeHelpers.EnsureSufficientExecutionStack();
                var result = new Dictionary<string, object>();
                // Members are written into the dictionary through its indexer, so with duplicate
                // keys the last one wins; members a=1 then a=2 give a dictionary holding a=2.
                _members.ForEach(x => result[x.Key] = x.Value.DirectValue);
                return result;
            }
        }

        /// <summary>
        ///     返回由所有成员组成的Json对象字符串表示
        /// </summary>
        /// <returns>类似于{键: 值, 键: 值}的字符串</returns>
        public override string ToString()
        {
            // Joins the text of each member's JsonPair with commas inside braces.
            return '{' + string.Join(", ", Members) + '}';
        }
    }

    /// <summary>
    ///     Json列表
    /// </summary>
    public sealed class JsonArray
        : JsonValue
    {
        /// <summary>
        ///     获取元素
        /// </summary>
        public ReadOnlyCollection<JsonValue> Elements
        {
            get { return _elements.AsReadOnly(); }
        }

        /// <summary>
        ///     获取元素数量
        /// </summary>
        public int Count
        {
            get { return _elements.Count; }
        }

        /// <summary>
        ///     增加元素
        /// </summary>
        /// <param name="element">元素</param>
        public void Add(JsonValue element)
        {
            _elements.Add(element);
        }

        private readonly List<JsonValue> _elements = new List<JsonValue>();

        /// <summary>
        ///     获取直接值
        /// </summary>
        public override object DirectValue
        {
            get
            {
                RuntimeHelpers.EnsureSufficientExecutionStack();
                var result = new List<object>(_elements.Count);
                _elements.ForEach(x => result.Add(x.DirectValue));
                // Arrays become object[] holding the children's direct values; for example
                // [1,"a",null] gives 1.0, "a" and null.
                return result.ToArray();
            }
        }

        public override string ToString()
        {
            return '[' + string.Join(", ", Elements) + ']';
        }
    }

    /// <summary>
    ///     Json字符串值
    /// </summary>
    public sealed class JsonString
        : JsonValue
    {
        /// <summary>
        ///     从字符串创建JsonString对象
        /// </summary>
        /// <param name="value">字符串</param>
        public JsonString(string value)
        {
            Value = value;
        }

        /// <summary>
        ///     获取值
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        ///     获取直接值
        /// </summary>
        public override object DirectValue
        {
            get { return Value; }
        }


        public override string ToString()
        {
            // Renders through the ToLiteral extension, not through the escaping in
            // StringJsonTransformer's writer.
            return Value.ToLiteral();
        }
    }

    /// <summary>
    ///     Json数值
    /// </summary>
    public sealed class JsonNumber
        : JsonValue
    {
        /// <summary>
        ///     从一个double创建JsonNumber
        /// </summary>
        /// <param name="value">一个double数</param>
        public JsonNumber(double value)
        {
            Value = value;
        }

        /// <summary>
        ///     获取值
        /// </summary>
        public double Value { get; private set; }

        /// <summary>
        ///     获取直接值
        /// </summary>
        public override object DirectValue
        {
            get { return Value; }
        }

        public override string ToString()
        {
            // The "R" round-trip format with the invariant culture gives text that parses back to
            // the same double and uses a dot as decimal separator; 1 prints as 1 and 0.1 as 0.1.
            return Value.ToString("R", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    ///     Json true
    /// </summary>
    public sealed class JsonTrue
        : JsonValue
    {
        /// <summary>
        ///     获取直接值
        /// </summary>
        public override object DirectValue
        {
            get { return true; }
        }

        public override string ToString()
        {
            return "true";
        }
    }

    /// <summary>
    ///     Json false
    /// </summary>
    public sealed class JsonFalse
        : JsonValue
    {
        /// <summary>
        ///     获取直接值
        /// </summary>
        public override object DirectValue
        {
            get { return false; }
        }

        public override string ToString()
        {
            return "false";
        }
    }

    /// <summary>
    ///     Json null
    /// </summary>
    public sealed class JsonNull
        : JsonValue
    {
        /// <summary>
        ///     获取直接值
        /// </summary>
        public override object DirectValue
        {
            // JSON null maps to a null reference, so JsonValueExtensions.GetValue returns the same
            // result for it as for a missing key.
            get { return null; }
        }

        public override string ToString()
        {
            return "null";
        }
    }

    /// <summary>
    ///     Json对象成员
    /// </summary>
    public sealed class JsonPair
    {
        /// <summary>
        ///     从键和值创建JsonPair
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        public JsonPair(string key, JsonValue value)
        {
            Key = key;
            Value = value;
        }

        /// <summary>
        ///     获取键
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        ///     获取值
        /// </summary>
        public JsonValue Value { get; private set; }

        public override string ToString()
        {
            // JsonObject.ToString joins these pair strings to render its members.
            return "{0}: {1}".FormatWith(Key, Value);
        }
    }
}
