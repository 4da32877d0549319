/*
 * Turns a named relative period, such as today, last week or next month, into a concrete date
 * range based on the injected clock, and maps a range back to its named kind. Days come from the
 * clock's current date with the time part dropped, and weeks start on the day chosen by the
 * WeekCalculator. GetRangeKind works by regenerating each named kind and comparing the results, so
 * its answer depends on the clock's current time and on DateRange equality.
 */
using System.ComponentModel;
using System.Linq;

namespace Obmevia.Libraries.Common.Times
{
    public class DateRangeGenerator
    {
        private readonly WeekCalculator _weekCalculator;
        private readonly ITimeSource _clock;

        public DateRangeGenerator(WeekCalculator weekCalculator, ITimeSource clock)
        {
            _weekCalculator = weekCalculator;
            _clock = clock;
        }

        /// <summary>
        /// Each range starts at midnight of the period's first day and ends at midnight of the day
        /// after its last, so the end equals the start of the following period. For example, if
        /// today is the 14th, Today gives the 14th to the 15th and Yesterday gives the 13th to the
        /// 14th.
        /// </summary>
        public DateRange Generate(DateRangeKind kind)
        {
            var now = _clock.Now;
            var today = now.Date;

            switch (kind)
            {
                case DateRangeKind.None:
                    return new DateRange();

                case DateRangeKind.Today:
                    return new DateRange(today, today.AddDays(1));

                case DateRangeKind.Yesterday:
                    return new DateRange(today.AddDays(-1), today);

                case DateRangeKind.Tomorrow:
                    return new DateRange(today.AddDays(1), today.AddDays(2));

                case DateRangeKind.ThisWeek:
                    {
                        var start = _weekCalculator.GetWeekStartDate(today);
                        return new DateRange(start, start.AddDays(7));
                    }

                case DateRangeKind.PrevWeek:
                    {
                        // Stepping back seven days always lands in the previous week, whatever the
                        // weekday, and GetWeekStartDate then walks back to that week's first day.
                        var start = _weekCalculator.GetWeekStartDate(today.AddDays(-7));
                        return new DateRange(start, start.AddDays(7));
                    }

                case DateRangeKind.NextWeek:
                    {
                        var start = _weekCalculator.GetWeekStartDate(today.AddDays(7));
                        return new DateRange(start, start.AddDays(7));
                    }

                case DateRangeKind.ThisMonth:
                    {
                        // Subtracting Day minus one reaches the 1st: on the 14th, 1 - 14 = -13
                        // days gives the 1st. Because the start is on the 1st, AddMonths never has
                        // to clamp the day, so the end is exactly the 1st of the next month.
                        var start = today.AddDays(1 - today.Day);
                        return new DateRange(start, start.AddMonths(1));
                    }

                case DateRangeKind.PrevMonth:
                    {
                        // The month is shifted only after reaching the 1st, so clamping for short
                        // months cannot move the start.
                        var start = today.AddDays(1 - today.Day).AddMonths(-1);
                        return new DateRange(start, start.AddMonths(1));
                    }

                case DateRangeKind.NextMonth:
                    {
                        var start = today.AddDays(1 - today.Day).AddMonths(1);
                        return new DateRange(start, start.AddMonths(1));
                    }

                case DateRangeKind.ThisYear:
                    {
                        // DayOfYear is 1 on January 1, so on day 45 this goes back 44 days to
                        // January 1.
                        var start = today.AddDays(1 - today.DayOfYear);
                        return new DateRange(start, start.AddYears(1));
                    }

                case DateRangeKind.PrevYear:
                    {
                        var start = today.AddDays(1 - today.DayOfYear).AddYears(-1);
                        return new DateRange(start, start.AddYears(1));
                    }

                case DateRangeKind.NextYear:
                    {
                        var start = today.AddDays(1 - today.DayOfYear).AddYears(1);
                        return new DateRange(start, start.AddYears(1));
                    }

                default:
                    // Custom also ends up here, because no concrete range corresponds to it.
                    throw new InvalidEnumArgumentException("kind", (int)kind, typeof(DateRangeKind));
            }
        }

        public DateRangeKind GetRangeKind(DateRange range)
        {
            if (range.StartDate == null && range.EndDate == null)
                return DateRangeKind.None;

            // A range with only one end set is reported as Custom without trying the named kinds.
            if (range.StartDate == null || range.EndDate == null)
                return DateRangeKind.Custom;

            // Every kind except None and Custom is regenerated from the current clock and compared
            // with the range. The first equal kind is returned, or Custom if none match, so a
            // stored range can stop matching once the clock moves to another day.
            var candidates = EnumExtensions.GetValues<DateRangeKind>()
                .Except(new[] { DateRangeKind.None, DateRangeKind.Custom });
            return EnumerableExtensions.FirstOrDefault(candidates, x => Generate(x) == range, DateRangeKind.Custom);
        }
    }
}
