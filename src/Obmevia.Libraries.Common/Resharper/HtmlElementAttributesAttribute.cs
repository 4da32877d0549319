using System;

namespace Obmevia.Libraries.Common.Resharper
{
    /// <summary>
    ///   Razor attribute. Indicates that a parameter is an HTML element attributes' set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property |
                    AttributeTargets.Field |
                    AttributeTargets.Parameter,
      Inherited = true)]
    public sealed class HtmlElementAttributesAttribute : Attribute
    {
        /// <summary>
        /// Leaves Name null. Use the string overload whenever a name must be read back.
        /// </summary>
        public HtmlElementAttributesAttribute()
        {
        }

        /// <summary>
        /// Stored as passed, without a null check.
        /// </summary>
        public HtmlElementAttributesAttribute([NotNull] string name)
        {
            Name = name;
        }

        [NotNull]
        public string Name { get; private set; }
    }
}
