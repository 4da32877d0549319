/*
 * Converts objects to text and back, by generic or runtime type.
 */
using System;

namespace Obmevia.Libraries.Serialization
{
    public interface ITextSerializer
    {
        string ToString(object o);
        T FromString<T>(string s);
        object FromString(string s, Type type);
    }
}
