namespace Obmevia.Libraries.Serialization.Json
{
    /// <summary>
    ///     提供json序列化操作的静态方法的静态类
    /// </summary>
    public static class JsonSerialization
    {
        /// <summary>
        ///     将对象序列化为json格式的字符串
        /// </summary>
        /// <param name="o">要序列化的对象</param>
        /// <returns>序列化后的字符串</returns>
        public static string ToString(object o)
        {
            // A new serializer is built on every call, so calls share no serializer state. The two
            // FromString methods use the same transformer settings.
            return new JsonSerializer(new ObjectJsonTransformer(false, null, null)).ToString(o);
        }

        /// <summary>
        ///     从json格式的字符串反序列化
        /// </summary>
        /// <typeparam name="T">反序列化结果对象的类型</typeparam>
        /// <param name="s">序列化后的字符串</param>
        /// <returns>反序列化后的对象</returns>
        public static T FromString<T>(string s)
        {
            return new JsonSerializer(new ObjectJsonTransformer(false, null, null)).FromString<T>(s);
        }

        /// <summary>
        ///     从json格式的字符串反序列化
        /// </summary>
        /// <param name="s">序列化后的字符串</param>
        /// <param name="type">对象类型</param>
        /// <returns>反序列化后的对象</returns>
        public static object FromString(string s, System.Type type)
        {
            return new JsonSerializer(new ObjectJsonTransformer(false, null, null)).FromString(s, type);
        }

        /// <summary>
        ///     修复格式可能混乱的json字符串
        /// </summary>
        /// <param name="s">要修复的字符串</param>
        /// <returns>修复后的字符串</returns>
        public static string RecoverMalformattedString(string s)
        {
            // Parses the text and writes it out again, so the result follows the layout
            // StringJsonTransformer writes rather than the input's.
            return StringJsonTransformer.ToString(StringJsonTransformer.FromString(s));
        }
    }
}
