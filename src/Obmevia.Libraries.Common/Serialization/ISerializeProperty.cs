/*
 * Declares a serializable property's name, type, readability and writability, with get and set
 * operations on a target object.
 */
using System;

namespace Obmevia.Libraries.Common.Serialization
{
    public interface ISerializeProperty
    {
        string Name { get; }
        bool CanRead { get; }
        bool CanWrite { get; }
        Type PropertyType { get; }
        object GetValue(object target);
        void SetValue(object target, object value);
    }
}
