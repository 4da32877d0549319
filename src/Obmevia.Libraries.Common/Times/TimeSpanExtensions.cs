/*
 * Scales time spans by whole numbers through their tick counts and rounds a span to whole seconds.
 */
using System;

namespace Obmevia.Libraries.Common.Times
{
    public static class TimeSpanExtensions
    {
        public static TimeSpan Multiply(this TimeSpan duration, int times)
        {
            return TimeSpan.FromTicks(duration.Ticks*times);
        }

        public static TimeSpan Devide(this TimeSpan duration, int times)
        {
            // Integer tick division truncates toward zero, and a divisor of zero throws
            // DivideByZeroException.
            return TimeSpan.FromTicks(duration.Ticks / times);
        }

        public static TimeSpan RoundToSeconds(this TimeSpan duration)
        {
            // Math.Round defaults to banker's rounding, so 2.5 seconds becomes 2 and 3.5 seconds
            // becomes 4.
            return TimeSpan.FromSeconds(Math.Round(duration.TotalSeconds));
        }
    }
}
