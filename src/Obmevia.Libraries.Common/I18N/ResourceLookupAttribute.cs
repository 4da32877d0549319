using System;

namespace Obmevia.Libraries.Common.I18N
{
    /// <summary>
    /// Base class of the attributes that represent a localized resource.
    /// </summary>
    public abstract class ResourceLookupAttribute : Attribute
    {
        /// <summary>
        /// Only the constructor sets the key, so each attribute usage fixes it. BaseName stays an
        /// optional named argument.
        /// </summary>
        private readonly string _key;

        /// <summary>
        /// Initializes a <see cref="ResourceLookupAttribute"/>.
        /// </summary>
        /// <param name="key">The key of the resource</param>
        protected ResourceLookupAttribute(string key)
        {
            // No validation, so a null or empty key is kept as passed.
            _key = key;
        }

        /// <summary>
        /// Gets the base name of the resource. It's the fullname of the type of the resources.
        /// </summary>
        public string BaseName { get; set; }

        /// <summary>
        /// Gets the key of the resource
        /// </summary>
        public string Key
        {
            // Read-only, unlike BaseName, which stays null unless the usage sets it with a named
            // argument.
            get { return _key; }
        }
    }

    /// <summary>
    /// Specifies the localized title of the elements to which this attribute associates.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class TitleResourceAttribute : ResourceLookupAttribute
    {
        /// <summary>
        /// Initializes a <see cref="TitleResourceAttribute"/>.
        /// </summary>
        /// <param name="key">The key of the resource</param>
        public TitleResourceAttribute(string key)
            : base(key)
        { }
    }

    /// <summary>
    /// Specifies the localized description of the elements to which this attribute associates.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class DescriptionResourceAttribute : ResourceLookupAttribute
    {
        /// <summary>
        /// Initializes a <see cref="DescriptionResourceAttribute"/>.
        /// </summary>
        /// <param name="key">The key of the resource</param>
        public DescriptionResourceAttribute(string key)
            : base(key)
        { }
    }
}
