/*
 * Exception that carries an error message and the exception that caused it.
 */
using System;

namespace Obmevia.Libraries.Net
{
    public class ServerInvokeException : ApplicationException
    {
        public ServerInvokeException(string error, Exception innerException) : base(error, innerException)
        {
        }
    }
}
