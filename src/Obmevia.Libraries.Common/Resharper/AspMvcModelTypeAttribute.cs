using System;

namespace Obmevia.Libraries.Common.Resharper
{
    /// <summary>
    ///   ASP.NET MVC attribute. Indicates that a parameter is an MVC model type. 
    ///   Use this attribute for custom wrappers similar to
    ///   <c>System.Web.Mvc.Html.DisplayExtensions.DisplayForModel(HtmlHelper, String)</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcModelTypeAttribute : Attribute
    {
        /// <summary>
        /// Marker only. It stores nothing and may be applied only to parameters.
        /// </summary>
        public AspMvcModelTypeAttribute()
        {
        }
    }
}
