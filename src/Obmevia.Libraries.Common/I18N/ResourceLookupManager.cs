using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Obmevia.Libraries.Common.I18N
{
    /// <summary>
    /// Performs lookups for resource attributes such as <see cref="DescriptionResourceAttribute"/> and <see cref="TitleResourceAttribute"/>.
    /// </summary>
    public static class ResourceLookupManager
    {
        /// <summary>
        /// Gets or sets the culture for the lookups
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Gets the title defined on a type.
        /// </summary>
        /// <param name="type">A type decorated with <see cref="TitleResourceAttribute"/></param>
        /// <returns>The localized title, or null if there's no title defined.</returns>
        public static string GetTitle(Type type)
        {
            return GetResourceValue<TitleResourceAttribute, string>(type);
        }

        /// <summary>
        /// Gets the title defined on a member.
        /// </summary>
        /// <param name="member">A member decorated with <see cref="TitleResourceAttribute"/></param>
        /// <returns>The localized title, or null if there's no title defined.</returns>
        public static string GetTitle(MemberInfo member)
        {
            return GetResourceValue<TitleResourceAttribute, string>(member);
        }

        /// <summary>
        /// Gets the title defined on a enum value,
        /// </summary>
        /// <typeparam name="TEnum">The enum type</typeparam>
        /// <param name="value">An enum field decorated with <see cref="TitleResourceAttribute"/></param>
        /// <returns>The localized title, or null if there's no title defined</returns>
        public static string GetTitleForEnum<TEnum>(TEnum value) where TEnum : struct
        {
            return GetResourceValueForEnum<TitleResourceAttribute, TEnum, string>(value);
        }

        /// <summary>
        /// Gets the description defined on a type.
        /// </summary>
        /// <param name="type">A type decorated with <see cref="DescriptionResourceAttribute"/></param>
        /// <returns>The localized description, or null if there's no description defined.</returns>
        public static string GetDescription(Type type)
        {
            return GetResourceValue<DescriptionResourceAttribute, string>(type);
        }

        /// <summary>
        /// Gets the description defined on a member.
        /// </summary>
        /// <param name="member">A member decorated with <see cref="DescriptionResourceAttribute"/></param>
        /// <returns>The localized description, or null if there's no description defined.</returns>
        public static string GetDescription(MemberInfo member)
        {
            return GetResourceValue<DescriptionResourceAttribute, string>(member);
        }

        /// <summary>
        /// Gets the description defined on a enum value,
        /// </summary>
        /// <typeparam name="TEnum">The enum type</typeparam>
        /// <param name="value">An enum field decorated with <see cref="DescriptionResourceAttribute"/></param>
        /// <returns>The localized title, or null if there's no description defined</returns>
        public static string GetDescriptionForEnum<TEnum>(TEnum value) where TEnum : struct
        {
            return GetResourceValueForEnum<DescriptionResourceAttribute, TEnum, string>(value);
        }

        // Gets a localized resource by the type on which an attribute is defined.
        private static TResource GetResourceValue<TAttribute, TResource>(Type type) where TAttribute : ResourceLookupAttribute
        {
            // Inherited attributes are ignored: only an attribute declared on this type itself is
            // found.
            object[] attributes = type.GetCustomAttributes(typeof (TAttribute), false);
            // No error code here to allow the attribute being presents with no arguments.
            return (TResource)GetResourceValue(attributes, type.Assembly);
        }

        // Gets a localized resource by the member on which an attribute is defined.
        private static TResource GetResourceValue<TAttribute, TResource>(MemberInfo member) where TAttribute : ResourceLookupAttribute
        {
            object[] attributes = member.GetCustomAttributes(typeof (TAttribute), false);
            // No error code here to allow the attribute being presents with no arguments.
            return (TResource)GetResourceValue(attributes, member.DeclaringType.Assembly);
        }

        // Gets a localized resource by the field (enum value) on which an attribute is defined.
        private static TResource GetResourceValueForEnum<TAttribute, TEnum, TResource>(TEnum value)
            where TAttribute : ResourceLookupAttribute
            where TEnum : struct
        {
            var type = typeof(TEnum);
            // GetName returns null for a value with no named constant, such as a combination of
            // flags or a cast number, and then no lookup is made.
            var name = Enum.GetName(type, value);
            if (name == null)
            {
                // For string this is null, as for a missing attribute.
                return default(TResource);
            }
            // Each named enum constant is a static field of that name, so its attributes are read
            // from the field.
            var attributes = type.GetField(name).GetCustomAttributes(typeof(TAttribute), false);
            return (TResource)GetResourceValue(attributes, type.Assembly);
        }

        // Gets a localized resource by a ResourceLookupAttribute attribute
        private static object GetResourceValue(object[] attributes, Assembly assembly)
        {
            // A missing attribute is not an error; callers get null.
            if (attributes.Length == 0)
            {
                return null;
            }
            // Only the first attribute is used; any further ones are ignored.
            var attribute = (ResourceLookupAttribute)attributes[0];
            return GetResourceValue(attribute, assembly);
        }

        // Gets a localized resource by a ResourceLookupAttribute attribute
        private static object GetResourceValue(ResourceLookupAttribute attribute, Assembly assembly)
        {
            // An attribute without a BaseName falls back to the assembly's default resources.
            var baseName = attribute.BaseName ?? GetDefaultBaseName(assembly);
            var resources = GetResourceManager(assembly, baseName);
            // A null Culture makes ResourceManager use the current UI culture. A key absent from
            // the resources gives null, but a missing resource set throws
            // MissingManifestResourceException.
            return resources.GetObject(attribute.Key, Culture);
        }

        // Gets a resource manager by assembly and baseName.
        private static ResourceManager GetResourceManager(Assembly assembly, string baseName)
        {
            // Tuple compares by value, so the same assembly and base name always find the same
            // cached manager.
            var key = new Tuple<Assembly, string>(assembly, baseName);
            ResourceManager manager;
            // Dictionary is not thread-safe; the lock covers both the lookup and the insert, so
            // each key gets exactly one manager even under concurrent calls.
            lock (ResourceManagers)
            {
                if (!ResourceManagers.TryGetValue(key, out manager))
                {
                    manager = new ResourceManager(baseName, assembly);
                    ResourceManagers[key] = manager;
                }
            }
            return manager;
        }

        // Gets the default baseName of an assembly.
        // The default baseName is the root namespace + ".Properties.Resources".
        private static string GetDefaultBaseName(Assembly assembly)
        {
            var assemblyName = assembly.FullName;
            // The text before the first comma of FullName is the simple name:
            // "Obmevia.Libraries.Common, Version=..." gives
            // "Obmevia.Libraries.Common.Properties.Resources".
            var baseName = assemblyName.Substring(0, assemblyName.IndexOf(','));
            baseName += ".Properties.Resources";
            return baseName;
        }

        /// <summary>
        /// Managers are never removed, so each one lives for the rest of the process.
        /// </summary>
        private static readonly Dictionary<Tuple<Assembly, string>, ResourceManager> ResourceManagers = new Dictionary<Tuple<Assembly, string>, ResourceManager>();
    }
}
