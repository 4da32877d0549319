using System;

namespace Obmevia.Libraries.Common.Resharper
{
    /// <summary>
    ///   ASP.NET MVC attribute. Indicates that a parameter is an MVC controller. 
    ///   If applied to a method, the MVC controller name is calculated implicitly from the context. 
    ///   Use this attribute for custom wrappers similar to 
    ///   <c>System.Web.Mvc.Html.ChildActionExtensions.RenderAction(HtmlHelper, String, String)</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
    public sealed class AspMvcControllerAttribute : Attribute
    {
        /// <summary>
        /// With this constructor AnonymousProperty stays null. Only the string overload sets it.
        /// </summary>
        public AspMvcControllerAttribute()
        {
        }

        public AspMvcControllerAttribute([NotNull] String anonymousProperty)
        {
            // Stored as passed, without a null check. The NotNull contract rests on callers.
            AnonymousProperty = anonymousProperty;
        }

        [NotNull]
        public String AnonymousProperty { get; private set; }
    }
}
