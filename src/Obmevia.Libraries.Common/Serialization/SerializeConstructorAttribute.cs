using System;
using Obmevia.Libraries.Common.Resharper;

namespace Obmevia.Libraries.Common.Serialization
{
    /// <summary>
    /// 序列化的构造函数(或者构造器)
    /// </summary>
    [MeansImplicitUse]
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method,
        AllowMultiple = false,
        Inherited = false)]
    public sealed class SerializeConstructorAttribute : Attribute
    {
    }
}
