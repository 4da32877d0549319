using System;
using System.Reflection;
using Obmevia.Libraries.Common.Reflection;

namespace Obmevia.Libraries.Common.Serialization
{
    /// <summary>
    /// 可序列化的字段
    /// </summary>
    public sealed class SerializeProperty : ISerializeProperty
    {
        /// <summary>
        /// This is the serialized name, which can differ from the CLR property name when
        /// SerializeName or camel case applies.
        /// </summary>
        private readonly string _name;
        private readonly bool _canRead;
        private readonly bool _canWrite;
        private readonly Type _propertyType;
        private readonly Func<object, object> _getter;
        private readonly Action<object, object> _setter;

        /// <summary>
        /// 初始化SerializeProperty实例
        /// </summary>
        /// <param name="name">序列化属性的名称</param>
        /// <param name="property">属性元数据</param>
        public SerializeProperty(string name, PropertyInfo property)
            : this(name, property.CanRead, property.CanWrite, property.PropertyType,
            property.PropertyGetter(),
            property.PropertySetter())
        {
        }

        /// <summary>
        /// 初始化SerializeProperty实例
        /// </summary>
        /// <param name="name">序列化属性的名称</param>
        /// <param name="canRead">是否可读</param>
        /// <param name="canWrite">是否可写</param>
        /// <param name="propertyType">属性类型</param>
        /// <param name="getter">属性获取器</param>
        /// <param name="setter">属性赋值器</param>
        public SerializeProperty(string name, bool canRead, bool canWrite, Type propertyType, Func<object, object> getter, Action<object, object> setter)
        {
            // CanRead and CanWrite are kept as flags only. Check them before calling GetValue or
            // SetValue.
            _name = name;
            _canRead = canRead;
            _canWrite = canWrite;
            _propertyType = propertyType;
            _getter = getter;
            _setter = setter;
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get { return _name; } }
        /// <summary>
        /// 是否可读
        /// </summary>
        public bool CanRead { get { return _canRead; } }
        /// <summary>
        /// 是否可写
        /// </summary>
        public bool CanWrite { get { return _canWrite; } }
        /// <summary>
        /// 属性类型
        /// </summary>
        public Type PropertyType { get { return _propertyType; } }
        /// <summary>
        /// 获取属性值
        /// </summary>
        /// <param name="target">实例对象，如果是静态属性可以传入null</param>
        /// <returns>属性值</returns>
        public object GetValue(object target)
        {
            // Calls the getter delegate directly, so its exceptions propagate unchanged.
            return _getter(target);
        }
        /// <summary>
        /// 设置属性值
        /// </summary>
        /// <param name="target">实例对象，如果是静态属性可以传入null</param>
        /// <param name="value">属性值</param>
        public void SetValue(object target, object value)
        {
            // Calls the setter delegate directly, so its exceptions propagate unchanged.
            _setter(target, value);
        }
    }
}
