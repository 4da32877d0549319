/*
 * Adapts an ObjectJsonTransformer to JSON text. ToString has the transformer turn an object into a
 * JsonValue tree and writes that tree as compact text through StringJsonTransformer. FromString<T>
 * parses the text into a tree and hands it to the transformer's BuildObject<T>. The non-generic
 * FromString reaches the generic one by reflection: it closes the generic definition over the
 * requested type and caches the closed method per type in a static dictionary shared by all
 * instances. The static constructor finds that generic definition once, before any instance member
 * runs.
 */
using System.Linq;
using System.Linq.Expressions;
using Obmevia.Libraries.Common.Reflection;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace Obmevia.Libraries.Serialization.Json
{
    /// <summary>
    ///     Json序列化工具
    /// </summary>
    public class JsonSerializer
        : ITextSerializer
    {
        /// <summary>
        ///     构造JsonSerializer
        /// </summary>
        /// <param name="transformer">对象-Json转换器</param>
        public JsonSerializer(ObjectJsonTransformer transformer)
        {
            _transformer = transformer;
        }

        /// <summary>
        ///     处理对象的实体转换器
        /// </summary>
        public ObjectJsonTransformer Transformer
        {
            get { return _transformer; }
        }

        #region ISerializer

        /// <summary>
        ///     序列化到字符串
        /// </summary>
        /// <param name="o">要序列化的对象</param>
        /// <returns>序列化结果</returns>
        public string ToString(object o)
        {
            JsonValue d = Transformer.ParseObject(o);
            return StringJsonTransformer.ToString(d);
        }

        /// <summary>
        ///     从字符串反序列化对象
        /// </summary>
        /// <typeparam name="T">反序列化得到的对象的类型</typeparam>
        /// <param name="s">序列化字符串</param>
        /// <returns>反序列化得到的对象</returns>
        public T FromString<T>(string s)
        {
            if (s == null) throw new ArgumentNullException("s");
            JsonValue d = StringJsonTransformer.FromString(s);
            return Transformer.BuildObject<T>(d);
        }

        /// <summary>
        ///     从字符串反序列化对象
        /// </summary>
        /// <param name="s">序列化字符串</param>
        /// <param name="type">对象类型</param>
        /// <returns>反序列化得到的对象</returns>
        public object FromString(string s, Type type)
        {
            MethodInfo m;
            // Double-checked lookup. The unlocked read serves the common case. The second read
            // under Locker stops two threads that both missed from adding the same type twice,
            // which Add through IDictionary on a ConcurrentDictionary would reject with an
            // exception.
            if (!MethodFromStringCache.TryGetValue(type, out m))
            {
                lock (Locker)
                {
                    if (!MethodFromStringCache.TryGetValue(type, out m))
                    {
                        m = MethodFromStringT.MakeGenericMethod(type);
                        MethodFromStringCache.Add(type, m);
                    }
                }
            }
            // The serializer itself is the invocation target, so this instance's transformer is
            // used. An exception thrown inside FromString<T> reaches the caller wrapped in
            // TargetInvocationException.
            return m.Invoke(this, new object[] {s});
        }

        #endregion

        private readonly ObjectJsonTransformer _transformer;

        private static readonly MethodInfo MethodFromStringT;
        private static readonly IDictionary<Type, MethodInfo> MethodFromStringCache;
        private static readonly object Locker;

        static JsonSerializer()
        {
            var x = Expression.Parameter(typeof (JsonSerializer), "x");
            // The LINQ filter must match exactly one method: the generic instance FromString that
            // takes one string and returns its type argument. Otherwise Single throws and the type
            // fails to initialize. The call to FromString<string> with a null argument is only
            // built as an expression tree and never run; it is handed to
            // Reflect<JsonSerializer>.GetMethod, and the method that comes back is reopened into
            // its generic definition.
            var call =
                Expression.Call(x, typeof (JsonSerializer).GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Single(m=>m.Name=="FromString"&&m.IsGenericMethodDefinition&&!m.IsStatic&&m.GetGenericArguments().Length == 1 && m.GetParameters().Length==1&&m.ReturnType==m.GetGenericArguments()[0]&&m.GetParameters().Select(p=>p.ParameterType).SequenceEqual(new[]{typeof(string)}))
                    .MakeGenericMethod(typeof(string)), Expression.Constant(null, typeof(string)));
            var expr = Expression.Lambda<Func<JsonSerializer, string>>(call, x);
            MethodFromStringT = Reflect<JsonSerializer>.GetMethod(expr).GetGenericMethodDefinition();

            MethodFromStringCache = new ConcurrentDictionary<Type, MethodInfo>();
            Locker = new object();
        }
    }
}
