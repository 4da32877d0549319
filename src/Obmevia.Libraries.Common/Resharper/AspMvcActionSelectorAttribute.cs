using System;

namespace Obmevia.Libraries.Common.Resharper
{
    /// <summary>
    ///   ASP.NET MVC attribute. Indicates that a parameter is an MVC action. 
    ///   If applied to a method, the MVC action name is calculated implicitly from the context. 
    ///   Use this attribute for custom wrappers similar to 
    ///   <c>System.Web.Mvc.Html.ChildActionExtensions.RenderAction(HtmlHelper, String)</c>.
    /// </summary>
    [AttributeUsageAttribute(AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class AspMvcActionSelectorAttribute : Attribute
    {
        /// <summary>
        /// Marker only, with no state. What it means comes from where it is applied, not from
        /// anything it stores.
        /// </summary>
        public AspMvcActionSelectorAttribute()
        {
        }
    }
}
