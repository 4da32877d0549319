using System;
using Obmevia.Libraries.Common.Resharper;

namespace Obmevia.Libraries.Common.Serialization
{
    /// <summary>
    /// 使用自定义方法生成属性或类型中属性的序列化属性
    /// </summary>
    /// <remarks>
    /// 使用此特性修饰一个方法时，这个方法需要是静态方法，接收System.Reflection.PropertyInfo参数，返回ISerializeProperty的实现；返回null时忽略该属性；
    /// 当此特性作用于类型时，类型中声明的所有公开属性都通过上述方法转换为ISerializeProperty；
    /// 当此特性作用于属性时，只有该属性通过上述方法转换；
    /// 如果对某个属性既定义了SerializeName特性又定义了SerializeProperty特性，那么优先使用SerializeProperty。
    /// </remarks>
    [MeansImplicitUse]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property,
        AllowMultiple = false,
        Inherited = false)]
    public class SerializePropertyAttribute : Attribute
    {
    }
}
