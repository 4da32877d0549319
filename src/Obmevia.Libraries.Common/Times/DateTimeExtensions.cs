/*
 * Converts between DateTime and a double count of milliseconds since the Unix epoch, going through
 * UTC in both directions.
 */
using System;

namespace Obmevia.Libraries.Common.Times
{
    public static class DateTimeExtensions
    {
        public static double ToUnixTicks(this DateTime time)
        {
            var origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // ToUniversalTime treats a value with Unspecified kind as local time.
            time = time.ToUniversalTime();
            var duration = new TimeSpan(time.Ticks - origin.Ticks);
            return Math.Round(duration.TotalMilliseconds, 0);
        }

        public static DateTime FromUnixTicks(this double ticks, DateTimeKind kind)
        {
            var origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var time = origin.AddMilliseconds(ticks);

            // Any kind other than Utc, including Unspecified, produces local time.
            return kind == DateTimeKind.Utc ? time : time.ToLocalTime();
        }
    }
}
