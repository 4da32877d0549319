using System;

namespace Obmevia.Libraries.Common.Resharper
{
    /// <summary>
    ///   ASP.NET MVC attribute. Indicates that a parameter is an MVC view. 
    ///   Use this attribute for custom wrappers similar to
    ///   <c>System.Web.Mvc.Controller.View(String, Object)</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcViewAttribute : PathReferenceAttribute
    {
        /// <summary>
        /// Adds no state beyond PathReferenceAttribute. It may mark methods or parameters.
        /// </summary>
        public AspMvcViewAttribute()
        {
        }
    }
}
