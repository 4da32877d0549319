using System;

namespace Obmevia.Libraries.Common.Resharper
{
    /// <summary>
    ///   ASP.NET MVC attribute. Indicates that a parameter is an MVC partial view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute
    {
        /// <summary>
        /// Adds no state of its own beyond what PathReferenceAttribute carries.
        /// </summary>
        public AspMvcPartialViewAttribute()
        {
        }
    }
}
