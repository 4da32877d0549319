using System;

namespace Obmevia.Libraries.Common.Resharper
{
    /// <summary>
    ///   ASP.NET MVC attribute. Indicates that a parameter is an MVC master. 
    ///   Use this attribute for custom wrappers similar to <c>System.Web.Mvc.Controller.View(String, String)</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcMasterAttribute : Attribute
    {
        /// <summary>
        /// Marker only. It stores nothing and is limited to parameters.
        /// </summary>
        public AspMvcMasterAttribute() {}
    }
}
