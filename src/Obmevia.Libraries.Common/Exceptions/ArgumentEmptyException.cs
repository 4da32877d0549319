/*
 * Signals an argument that is present but empty, giving a fixed message and the parameter name.
 */
using System;

namespace Obmevia.Libraries.Common.Exceptions
{
    public class ArgumentEmptyException : ArgumentException
    {
        public ArgumentEmptyException(string paramName)
            : base("Value cannot be empty.", paramName)
        {
        }
    }
}
