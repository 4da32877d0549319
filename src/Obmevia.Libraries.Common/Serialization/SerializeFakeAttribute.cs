using System;
using Obmevia.Libraries.Common.Exceptions;
using Obmevia.Libraries.Common.Resharper;

namespace Obmevia.Libraries.Common.Serialization
{
    /// <summary>
    /// 是用于将对象伪装成其他对象的工厂
    /// </summary>
    /// <remarks>
    /// 使用此特性修饰一个方法时，这个方法会被视为伪装方法：
    /// 伪装方法必须是静态方法，接收要序列化的对象作为唯一参数，返回用于代替它进行序列化的对象。
    /// 如果继承层次中有多个伪装方法，使用继承深度最大的类型中声明的那个。
    /// </remarks>
    [MeansImplicitUse]
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public sealed class SerializeFakeAttribute : Attribute
    {
    }
}
