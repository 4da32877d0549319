/*
 * Stateless singleton that hands each Create call to SerializeType.FromType, so every call
 * reflects over the type again.
 */
using System;

namespace Obmevia.Libraries.Common.Serialization
{
    /// <summary>
    /// 可序列化类型工厂
    /// </summary>
    public sealed class SerializeTypeFactory : ISerializeTypeFactory
    {
        /// <summary>
        /// A private constructor leaves Instance as the only instance.
        /// </summary>
        private SerializeTypeFactory() { }

        /// <summary>
        /// 构建可序列化类型的实例
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>可序列化类型</returns>
        public ISerializeType Create(Type type)
        {
            return SerializeType.FromType(type);
        }

        /// <summary>
        /// SerializeTypeFactory实例
        /// </summary>
        public static readonly SerializeTypeFactory Instance
            = new SerializeTypeFactory();
    }
}
