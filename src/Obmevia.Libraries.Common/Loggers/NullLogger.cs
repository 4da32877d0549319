/*
 * A logger that discards every message; its private constructor leaves Instance as the only one.
 */
namespace Obmevia.Libraries.Common.Loggers
{
    public sealed class NullLogger : ILogger
    {
        public static readonly NullLogger Instance = new NullLogger();

        private NullLogger()
        {
        }

        public void Log(string message, LogLevel level = LogLevel.Message)
        {
        }
    }
}
