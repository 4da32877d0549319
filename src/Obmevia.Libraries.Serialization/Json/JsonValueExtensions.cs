/*
 * Looks up values in a JsonObject, by one key or by a path of nested keys, and returns them in
 * DirectValue form.
 */
using System.Linq;

namespace Obmevia.Libraries.Serialization.Json
{
    /// <summary>
    ///     JsonValue静态扩展方法类
    /// </summary>
    public static class JsonValueExtensions
    {
        /// <summary>
        ///     根据键查找对应的值
        /// </summary>
        /// <param name="obj">要查找的对象</param>
        /// <param name="key">键</param>
        /// <returns>对应的值</returns>
        public static object GetValue(this JsonObject obj, string key)
        {
            if (obj == null)
            {
                return null;
            }
            // SingleOrDefault gives null for a missing key and throws InvalidOperationException
            // when the key occurs more than once.
            return obj.Members.Where(x => x.Key == key).Select(x => x.Value.DirectValue).SingleOrDefault();
        }

        /// <summary>
        ///     根据键路径获取对应的值
        /// </summary>
        /// <param name="obj">要查找的对象</param>
        /// <param name="path">键路径</param>
        /// <returns>对应的值</returns>
        public static object GetValue(this JsonObject obj, params string[] path)
        {
            // Each key steps one object deeper. A non-object or a missing key along the way ends
            // with null, and an empty path returns the whole object's direct value. A call with a
            // single string binds to the one-key overload above.
            JsonValue cur = obj;
            foreach (string key in path)
            {
                var o = cur as JsonObject;
                if (o == null)
                {
                    return null;
                }
                cur = o.Members.Where(x => x.Key == key).Select(x => x.Value).SingleOrDefault();
            }
            if (cur != null) return cur.DirectValue;
            return null;
        }
    }
}
