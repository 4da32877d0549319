using System;

namespace Obmevia.Libraries.Common.Resharper
{
    /// <summary>
    ///   Razor attribute. Indicates that a parameter is a markup section.
    ///   Use this attribute for custom wrappers similar to
    ///   <c>System.Web.WebPages.WebPageBase.RenderSection(String)</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method, Inherited = true)]
    public sealed class RazorSectionAttribute : Attribute
    {
        /// <summary>
        /// Inherited = true lets the marker carry over to overriding methods.
        /// </summary>
        public RazorSectionAttribute()
        {
        }
    }
}
