/*
 * Declares a logger that takes a message and a severity level, which defaults to Message.
 */
namespace Obmevia.Libraries.Common.Loggers
{
    public interface ILogger
    {
        void Log(string message, LogLevel level = LogLevel.Message);
    }

    public enum LogLevel
    {
        Debug,
        Message,
        Warning,
        Error,
        Exception,
    }
}
