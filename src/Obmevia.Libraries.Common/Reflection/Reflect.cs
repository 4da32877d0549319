using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Obmevia.Libraries.Common.Reflection
{
    /// <summary>
    /// Gets the members of <typeparamref name="T"/> from expressions, checked by the compiler.
    /// </summary>
    public static class Reflect<T>
    {
        /// <summary>
        /// Gets the method that the body of a lambda calls, such as <c>x => x.ToString()</c>.
        /// </summary>
        public static MethodInfo GetMethod<TResult>(Expression<Func<T, TResult>> expression)
        {
            // The body must be a method call. Any other body, such as a property access, throws
            // InvalidCastException.
            return ((MethodCallExpression)expression.Body).Method;
        }
    }
}
