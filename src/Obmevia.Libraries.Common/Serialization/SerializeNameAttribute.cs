/*
 * Maps a property or constructor parameter name to the name used in serialized output, in one of
 * three modes fixed by the chosen constructor: a given name, the original name unchanged, or the
 * original name with its first character lowercased. GetSerializeName applies that mode to
 * whatever original name the caller passes in.
 */
using System;
using Obmevia.Libraries.Common.Exceptions;

namespace Obmevia.Libraries.Common.Serialization
{
    /// <summary>
    /// 序列化名称
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter,
        AllowMultiple = false,
        Inherited = true)]
    public sealed class SerializeNameAttribute : Attribute
    {
        private readonly string _name;
        private readonly SerializeNameMode _mode;
        
        /// <summary>
        /// 初始化SerializeNameAttribute实例
        /// </summary>
        /// <param name="name">序列化名称</param>
        public SerializeNameAttribute(string name)
        {
            if (name == null) throw new ArgumentNullException("name");
            // Rejecting an empty name guarantees that Specified mode never returns an empty key.
            if (name.Length == 0) throw new ArgumentEmptyException("name");
            _name = name;
            _mode = SerializeNameMode.Specified;
        }
        /// <summary>
        /// 初始化SerializeNameAttribute实例
        /// </summary>
        /// <param name="camelCase">是否使用驼峰命名规则</param>
        public SerializeNameAttribute(bool camelCase)
        {
            // _name stays null in these two modes, which is harmless because only the Specified
            // branch reads it.
            _mode = camelCase ? SerializeNameMode.CamelCase : SerializeNameMode.Original;
        }

        /// <summary>
        /// 获取序列化后的名称
        /// </summary>
        /// <param name="originName">原名称</param>
        /// <returns>序列化后的名称</returns>
        public string GetSerializeName(string originName)
        {
            switch (_mode)
            {
                case SerializeNameMode.Original:
                    return originName;
                case SerializeNameMode.Specified:
                    return _name;
                case SerializeNameMode.CamelCase:
                    // For example, "UserName" becomes "userName" and "X" becomes "x"; an empty
                    // originName makes Substring(0, 1) throw.
                    return originName.Substring(0, 1).ToLowerInvariant() + originName.Substring(1);
                default:
                    // Reached only if _mode holds a value outside the three named cases.
                    throw new UnknownEnumValueException(_mode);
            }
        }
    }
}
