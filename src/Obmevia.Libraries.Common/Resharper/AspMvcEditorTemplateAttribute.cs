using System;

namespace Obmevia.Libraries.Common.Resharper
{
    /// <summary>
    ///   ASP.NET MVC attribute. Indicates that a parameter is an MVC editor template. 
    ///   Use this attribute for custom wrappers similar to
    ///   <c>System.Web.Mvc.Html.EditorExtensions.EditorForModel(HtmlHelper, String)</c>. 
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcEditorTemplateAttribute : Attribute
    {
        /// <summary>
        /// Marker only. It stores nothing and may be applied only to parameters.
        /// </summary>
        public AspMvcEditorTemplateAttribute()
        {
        }
    }
}
