using System;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Reflection;

namespace Obmevia.Libraries.Common.Reflection
{
    /// <summary>
    /// Provides an easy way to read/write a property using expression,
    /// which is generally faster than using reflection directly.
    /// </summary>
    public static class MemberDelegator
    {
        /// <summary>
        /// Gets a delegate used to get value of a given <see cref="PropertyInfo"/>.
        /// </summary>
        /// <param name="property">the property</param>
        /// <returns>A <see cref="Func&lt;T, TResult&gt;"/> instance.</returns>
        public static Func<object, object> PropertyGetter(this PropertyInfo property)
        {
            // Returns null instead of throwing for write-only properties and for properties
            // without a declaring type.
            if (property.DeclaringType == null || !property.CanRead) return null;

            var instance = Expression.Parameter(typeof(object), "x");
            // An instance of the wrong type throws InvalidCastException when the delegate is
            // called, not here.
            var instanceAs = Expression.Convert(instance, property.DeclaringType);
            var propertyAccess = Expression.Property(instanceAs, property);
            // Boxes value-type results so that every property fits Func<object, object>.
            var result = Expression.Convert(propertyAccess, typeof(object));

            var lambda = Expression.Lambda<Func<object, object>>(result, instance);

            // Compiling is costly and happens on every call; keep the delegate rather than calling
            // this again.
            return lambda.Compile();
        }

        /// <summary>
        /// Gets a delegate used to set value of a given <see cref="PropertyInfo"/>.
        /// </summary>
        /// <param name="property">the property</param>
        /// <returns>A <see cref="Action&lt;T1, T2&gt;"/> instance.</returns>
        public static Action<object, object> PropertySetter(this PropertyInfo property)
        {
            // Returns null for read-only properties and for properties without a declaring type.
            if (property.DeclaringType == null || !property.CanWrite) return null;

            var instance = Expression.Parameter(typeof(object), "x");
            var value = Expression.Parameter(typeof(object), "value");
            // true also returns a non-public setter, so private setters can be written too.
            var setMethod = property.GetSetMethod(true);
            var instanceAs = Expression.Convert(instance, property.DeclaringType);
            // The value must be of PropertyType or convertible to it, or the call throws.
            var valueAs = Expression.Convert(value, property.PropertyType);

            var result = Expression.Call(instanceAs, setMethod, valueAs);

            return Expression.Lambda<Action<object, object>>(result, instance, value).Compile();
        }
    }
}
