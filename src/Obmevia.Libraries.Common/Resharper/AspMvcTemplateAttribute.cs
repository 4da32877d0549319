using System;

namespace Obmevia.Libraries.Common.Resharper
{
    /// <summary>
    ///   ASP.NET MVC attribute. Indicates that a parameter is an MVC template. 
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcTemplateAttribute : Attribute
    {
        /// <summary>
        /// Marker only. It stores nothing and targets parameters only.
        /// </summary>
        public AspMvcTemplateAttribute() {}
    }
}
