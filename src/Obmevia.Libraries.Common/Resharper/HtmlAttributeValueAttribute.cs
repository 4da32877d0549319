using System;

namespace Obmevia.Libraries.Common.Resharper
{
    /// <summary>
    ///   Razor attribute. Indicates that a parameter is an HTML attribute value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property |
                    AttributeTargets.Field |
                    AttributeTargets.Parameter,
      Inherited = true)]
    public sealed class HtmlAttributeValueAttribute : Attribute
    {
        /// <summary>
        /// There is no parameterless constructor, so every use of this attribute must supply a
        /// name.
        /// </summary>
        public HtmlAttributeValueAttribute([NotNull] string name)
        {
            Name = name;
        }

        [NotNull]
        public string Name { get; private set; }
    }
}
