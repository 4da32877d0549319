/*
 * Tests the date and time helpers against a fixed Thursday afternoon. It covers year-month
 * arithmetic, named date ranges and their reverse lookup, and range containment. It also covers
 * week numbering with Monday or Sunday first, Unix milliseconds, small value helpers, ticking time
 * sources and relative wording. Ranges are half-open, with the start included and the end
 * excluded, and a null bound leaves that side open. Tests that pass Now to a FixedClock get the
 * same results whenever they run; the time-source test and the timer count use the real clock.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Obmevia.Libraries.Common;
using Obmevia.Libraries.Common.Times;
using Xunit;

namespace Obmevia.Libraries.Tests.Common
{
    public class TimesTests
    {
        // A Thursday.
        private static readonly DateTime Now = new DateTime(2026, 12, 10, 15, 30, 0);

        [Fact]
        public void YearMonthParsesAddsAndCompares()
        {
            // Parse takes six digits, year then month: "202612" gives 2026 and 12, and ToString
            // writes the same six digits back.
            var december = YearMonth.Parse("202612");
            Assert.Equal(2026, december.Year);
            Assert.Equal(12, december.Month);
            Assert.Equal("202612", december.ToString());
            // Any day of the month maps to the same YearMonth, with the day dropped.
            Assert.Equal(december, new YearMonth(new DateTime(2026, 12, 31)));

            YearMonth parsed;
            Assert.True(YearMonth.TryParse("000101", out parsed));
            Assert.Equal(YearMonth.MinValue, parsed);
            // TryParse returns false, instead of throwing, for a separator, for month 13 and for
            // null.
            Assert.False(YearMonth.TryParse("2026-1", out parsed));
            Assert.False(YearMonth.TryParse("202613", out parsed));
            Assert.False(YearMonth.TryParse(null, out parsed));

            // Arithmetic carries into the year. Month 12 + 1 rolls over to January of the next
            // year, and 12 - 13 = -1 steps back one year to month 11.
            Assert.Equal(new YearMonth(2027, 1), december.AddMonths(1));
            Assert.Equal(new YearMonth(2025, 11), december.AddMonths(-13));
            Assert.Equal(new YearMonth(2028, 12), december.AddYears(2));
            // Stepping past either end of the supported range throws instead of wrapping.
            Assert.Throws<ArgumentOutOfRangeException>(() => YearMonth.MaxValue.AddMonths(1));
            Assert.Throws<ArgumentOutOfRangeException>(() => YearMonth.MinValue.AddYears(-1));
            Assert.Throws<ArgumentOutOfRangeException>(() => new YearMonth(2026, 13));

            // The last date follows leap years: February has 29 days in 2024 and 28 in 2023.
            Assert.Equal(new DateTime(2024, 2, 29), new YearMonth(2024, 2).GetLastDate());
            Assert.Equal(new DateTime(2023, 2, 28), new YearMonth(2023, 2).GetLastDate());
            Assert.Equal(new DateTime(9999, 12, 31), YearMonth.MaxValue.GetLastDate());
            Assert.Equal(new DateRange(new DateTime(2026, 12, 1), new DateTime(2027, 1, 1)), december.GetDateRange());
            // The last supported month has no next month to end on, so its range is open at the
            // end.
            Assert.Equal(new DateRange(new DateTime(9999, 12, 1), null), YearMonth.MaxValue.GetDateRange());
            Assert.True(december.Contains(Now));
            Assert.False(december.Contains(new DateTime(2025, 12, 10)));

            // Ordering goes by year first, then by month.
            Assert.True(december > new YearMonth(2026, 11));
            Assert.True(december < new YearMonth(2027, 1));
            Assert.True(december.CompareTo(new YearMonth(2026, 12)) == 0);
        }

        [Fact]
        public void DateRangeGeneratorGeneratesEachKindAndFindsItBack()
        {
            var generator = new DateRangeGenerator(new WeekCalculator(), new FixedClock(Now));
            Func<int, int, int, DateTime> d = (y, m, day) => new DateTime(y, m, day);

            Assert.Equal(new DateRange(), generator.Generate(DateRangeKind.None));
            // Each day kind spans one day, from midnight to the next midnight.
            Assert.Equal(new DateRange(d(2026, 12, 10), d(2026, 12, 11)), generator.Generate(DateRangeKind.Today));
            Assert.Equal(new DateRange(d(2026, 12, 9), d(2026, 12, 10)), generator.Generate(DateRangeKind.Yesterday));
            Assert.Equal(new DateRange(d(2026, 12, 11), d(2026, 12, 12)), generator.Generate(DateRangeKind.Tomorrow));
            // Now is a Thursday, so this week runs from the Monday three days earlier up to the
            // following Monday, which is excluded. The previous and next weeks shift that range by
            // seven days.
            Assert.Equal(new DateRange(d(2026, 12, 7), d(2026, 12, 14)), generator.Generate(DateRangeKind.ThisWeek));
            Assert.Equal(new DateRange(d(2026, 11, 30), d(2026, 12, 7)), generator.Generate(DateRangeKind.PrevWeek));
            Assert.Equal(new DateRange(d(2026, 12, 14), d(2026, 12, 21)), generator.Generate(DateRangeKind.NextWeek));
            // Month and year kinds start on the first day and end on the first day of the
            // following month or year.
            Assert.Equal(new DateRange(d(2026, 12, 1), d(2027, 1, 1)), generator.Generate(DateRangeKind.ThisMonth));
            Assert.Equal(new DateRange(d(2026, 11, 1), d(2026, 12, 1)), generator.Generate(DateRangeKind.PrevMonth));
            Assert.Equal(new DateRange(d(2027, 1, 1), d(2027, 2, 1)), generator.Generate(DateRangeKind.NextMonth));
            Assert.Equal(new DateRange(d(2026, 1, 1), d(2027, 1, 1)), generator.Generate(DateRangeKind.ThisYear));
            Assert.Equal(new DateRange(d(2025, 1, 1), d(2026, 1, 1)), generator.Generate(DateRangeKind.PrevYear));
            Assert.Equal(new DateRange(d(2027, 1, 1), d(2028, 1, 1)), generator.Generate(DateRangeKind.NextYear));
            // Custom has no range of its own, so generating it throws.
            Assert.Throws<System.ComponentModel.InvalidEnumArgumentException>(() => generator.Generate(DateRangeKind.Custom));

            // Every other kind is found again from the range it generates, so no two kinds may
            // produce the same range.
            foreach (var kind in DateRangeKindExtensions.All().Except(new[] { DateRangeKind.Custom }))
                Assert.Equal(kind, generator.GetRangeKind(generator.Generate(kind)));
            // A range that matches no kind, such as two days or an open end, is reported as
            // Custom.
            Assert.Equal(DateRangeKind.Custom, generator.GetRangeKind(new DateRange(d(2026, 12, 1), d(2026, 12, 3))));
            Assert.Equal(DateRangeKind.Custom, generator.GetRangeKind(new DateRange(d(2026, 12, 1), null)));

            // Sunday as the first day of the week.
            var sundays = new DateRangeGenerator(new WeekCalculator(DayOfWeek.Sunday), new FixedClock(Now));
            // With Sunday first, Thursday's week runs from the Sunday four days earlier to the
            // next Sunday.
            Assert.Equal(new DateRange(d(2026, 12, 6), d(2026, 12, 13)), sundays.Generate(DateRangeKind.ThisWeek));
        }

        [Fact]
        public void DateRangeKindsAreSortedInTime()
        {
            // All lists None, Custom and twelve kinds over day, week, month and year.
            Assert.Equal(14, DateRangeKindExtensions.All().Length);
            // Each filter keeps All's order, from day through year. None and Custom are in none of
            // the three groups.
            Assert.Equal(new[] { DateRangeKind.Tomorrow, DateRangeKind.NextWeek, DateRangeKind.NextMonth, DateRangeKind.NextYear },
                DateRangeKindExtensions.All().Where(x => x.IsFuture()));
            Assert.Equal(new[] { DateRangeKind.Yesterday, DateRangeKind.PrevWeek, DateRangeKind.PrevMonth, DateRangeKind.PrevYear },
                DateRangeKindExtensions.All().Where(x => x.IsHistory()));
            Assert.Equal(new[] { DateRangeKind.Today, DateRangeKind.ThisWeek, DateRangeKind.ThisMonth, DateRangeKind.ThisYear },
                DateRangeKindExtensions.All().Where(x => x.IsCurrent()));
        }

        [Fact]
        public void DateRangeContainsDatesAndRanges()
        {
            var december = new DateRange(new DateTime(2026, 12, 1), new DateTime(2027, 1, 1));
            Assert.True(december.Contains(new DateTime(2026, 12, 1)));
            Assert.True(december.Contains(new DateTime(2026, 12, 31, 23, 59, 0)));
            // The first instant of January is the excluded end.
            Assert.False(december.Contains(new DateTime(2027, 1, 1)));
            // A null start reaches back to the earliest DateTime, and a null end reaches up to
            // DateTime.MaxValue.
            Assert.True(new DateRange(null, new DateTime(2027, 1, 1)).Contains(new DateTime(1, 1, 1)));
            Assert.True(new DateRange(new DateTime(2026, 12, 1), null).Contains(DateTime.MaxValue));

            // A range contains another when its start is no later and its end no earlier. Sharing
            // the end is allowed, but ending one day past it is not.
            Assert.True(december.Contains(new DateRange(new DateTime(2026, 12, 5), new DateTime(2027, 1, 1))));
            Assert.False(december.Contains(new DateRange(new DateTime(2026, 12, 5), new DateTime(2027, 1, 2))));
            // A bounded range contains no open-ended one, while a side that is open contains a
            // range open on that same side.
            Assert.False(december.Contains(new DateRange(null, new DateTime(2026, 12, 5))));
            Assert.False(december.Contains(new DateRange(new DateTime(2026, 12, 5), null)));
            Assert.True(new DateRange(null, new DateTime(2027, 1, 1)).Contains(new DateRange(null, new DateTime(2026, 6, 1))));
            Assert.True(new DateRange(new DateTime(2026, 1, 1), null).Contains(new DateRange(new DateTime(2026, 6, 1), null)));
            Assert.True(new DateRange(null, null).Contains(december));
        }

        [Fact]
        public void WeekCalculatorWithMondayFirst()
        {
            var weeks = new WeekCalculator();
            // With Monday first, both the Thursday and the Sunday after it map to the Monday
            // before, because Sunday is the week's seventh day.
            Assert.Equal(new DateTime(2026, 12, 7), weeks.GetWeekStartDate(Now));
            Assert.Equal(new DateTime(2026, 12, 7), weeks.GetWeekStartDate(new DateTime(2026, 12, 13)));
            Assert.Equal(50, weeks.GetWeekIndexOfYear(Now));

            // 2027-01-01, a Friday, is in the last week of 2026; 2024-12-30, a Monday, in the first week of 2025.
            Assert.Equal(53, weeks.GetWeekIndexOfYear(new DateTime(2027, 1, 1)));
            // The week holding this Friday has four days in the old year and three in the new, so
            // it is the old year's week 53. The week of the Monday asserted below has two old-year
            // days and five new-year days, so it is week 1. These expectations match a week
            // belonging to the year that holds four or more of its days.
            Assert.Equal(2026, weeks.GetYearOfWeek(new DateTime(2027, 1, 1)));
            Assert.Equal(2027, weeks.GetYearOfWeek(new DateTime(2027, 1, 4)));
            Assert.Equal(1, weeks.GetWeekIndexOfYear(new DateTime(2027, 1, 4)));
            Assert.Equal(1, weeks.GetWeekIndexOfYear(new DateTime(2024, 12, 30)));
            Assert.Equal(2025, weeks.GetYearOfWeek(new DateTime(2024, 12, 30)));
            Assert.Equal(2024, weeks.GetYearOfWeek(new DateTime(2024, 12, 29)));
            Assert.Equal(2026, weeks.GetYearOfWeek(Now));

            // The week runs from Monday to the end of Sunday, so a Sunday and the next Monday fall
            // in different weeks.
            Assert.True(weeks.IsInSameWeek(new DateTime(2026, 12, 7), new DateTime(2026, 12, 13, 23, 0, 0)));
            Assert.False(weeks.IsInSameWeek(new DateTime(2026, 12, 13), new DateTime(2026, 12, 14)));
            Assert.False(weeks.IsInSameWeek(new DateTime(2026, 12, 7), new DateTime(2026, 12, 21)));
            // Day positions start at 1: with Monday first the 7th is Sunday, and 8 is out of
            // range.
            Assert.Equal(DayOfWeek.Sunday, weeks.GetNthDayOfWeek(7));
            Assert.Equal(7, weeks.GetDayIndexOfWeek(DayOfWeek.Sunday));
            Assert.Throws<ArgumentOutOfRangeException>(() => weeks.GetNthDayOfWeek(8));
        }

        [Fact]
        public void WeekCalculatorWithSundayFirst()
        {
            var weeks = new WeekCalculator(DayOfWeek.Sunday);
            Assert.Equal(new DateTime(2026, 12, 6), weeks.GetWeekStartDate(Now));
            // With Sunday first, a Sunday starts its own week. So Sunday and the next Monday share
            // a week, while Saturday and Sunday do not.
            Assert.Equal(new DateTime(2026, 12, 13), weeks.GetWeekStartDate(new DateTime(2026, 12, 13)));
            Assert.True(weeks.IsInSameWeek(new DateTime(2026, 12, 13), new DateTime(2026, 12, 14)));
            Assert.False(weeks.IsInSameWeek(new DateTime(2026, 12, 12), new DateTime(2026, 12, 13)));

            // 2026 starts on a Thursday: its weeks start on Sunday 2026-01-04, and its first three days belong to 2025.
            Assert.Equal(new DateTime(2026, 1, 4), weeks.GetWeekYearStartDate(2026));
            // With Sunday first, the week holding the year's first day has three days in the new
            // year and four in the old one, so those days count for 2025.
            Assert.Equal(2025, weeks.GetYearOfWeek(new DateTime(2026, 1, 3)));
            Assert.Equal(2026, weeks.GetYearOfWeek(new DateTime(2026, 1, 4)));
            Assert.Equal(1, weeks.GetWeekIndexOfYear(new DateTime(2026, 1, 4)));
            Assert.Equal(DayOfWeek.Saturday, weeks.GetNthDayOfWeek(7));
        }

        [Fact]
        public void UnixTicksGoThereAndBack()
        {
            var time = new DateTime(2026, 12, 10, 15, 30, 0, 250, DateTimeKind.Utc);
            // Milliseconds since the Unix epoch, as a double. 20797 days × 86400 s = 1796860800 s;
            // adding 55800 s for 15:30, multiplying by 1000 and adding 250 ms gives 1796916600250.
            Assert.Equal(1796916600250d, time.ToUnixTicks());
            Assert.Equal(time, 1796916600250d.FromUnixTicks(DateTimeKind.Utc));
            // Local kind gives the same instant converted to local time.
            Assert.Equal(time.ToLocalTime(), 1796916600250d.FromUnixTicks(DateTimeKind.Local));
        }

        [Fact]
        public void TimeSpanAndValueTypeExtensions()
        {
            var minute = TimeSpan.FromMinutes(1);
            // One minute times 3 is three minutes, and 60 s divided by 3 is 20 s.
            Assert.Equal(TimeSpan.FromMinutes(3), minute.Multiply(3));
            Assert.Equal(TimeSpan.FromSeconds(20), minute.Devide(3));
            // 1600 ms rounds to the nearest second, which is 2 s.
            Assert.Equal(TimeSpan.FromSeconds(2), TimeSpan.FromMilliseconds(1600).RoundToSeconds());

            // This is Nullable's own GetValueOrDefault, which returns the fallback for null.
            Assert.Equal(5, ((int?)null).GetValueOrDefault(5));
            Assert.True(((int?)null).IsNullOrEmpty());
            // The helpers treat a type's default value as empty, so 0 is empty just as null is.
            Assert.True(((int?)0).IsNullOrEmpty());
            Assert.False(((int?)1).IsNullOrEmpty());
            Assert.True(Guid.Empty.IsEmpty());
            Assert.True(1.NotEmpty());
            // IfEmptyThen replaces only a default value with the fallback.
            Assert.Equal(7, 0.IfEmptyThen(7));
            Assert.Equal(3, 3.IfEmptyThen(7));
        }

        [Fact]
        public void TimeSourcesTickWholeSeconds()
        {
            using (var local = new LocalTimeSource())
            using (var utc = new UtcTimeSource())
            {
                // Now is cut to whole seconds, so it can lag real time by under a second, which
                // the 1.5 s margin covers.
                Assert.Equal(0, local.Now.Millisecond);
                Assert.InRange((DateTime.Now - local.Now).TotalSeconds, 0, 1.5);
                Assert.InRange((DateTime.UtcNow - utc.Now).TotalSeconds, 0, 1.5);

                var changed = new ManualResetEventSlim();
                local.TimeChanged += (sender, e) => changed.Set();
                // The local source must raise TimeChanged at least once within 1.5 s.
                Assert.True(changed.Wait(TimeSpan.FromSeconds(1.5)));
            }
        }

        [Fact]
        public void OffsetTimeSourceAddsItsOffset()
        {
            var clock = new FixedClock(Now);
            var offset = new OffsetTimeSource(clock, TimeSpan.FromHours(2));
            // The offset source reports the inner clock's time plus two hours.
            Assert.Equal(Now.AddHours(2), offset.Now);

            DateTime? raised = null;
            offset.TimeChanged += (sender, e) => raised = e.Time;
            // Moving the inner clock makes the offset source raise TimeChanged, with the moved
            // time plus the same two hours.
            clock.MoveTo(Now.AddMinutes(1));
            Assert.Equal(Now.AddHours(2).AddMinutes(1), raised);

            // Disposing the offset source disposes the clock it wraps.
            offset.Dispose();
            Assert.True(clock.Disposed);
        }

        [Fact]
        public void DateTimeDescriberDescribesTimesNearAndFar()
        {
            var culture = CultureInfo.CurrentUICulture;
            // The invariant UI culture fixes the wording and the date format, and finally restores
            // the old culture even if an assertion fails.
            CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
            try
            {
                var describer = new DateTimeDescriber(new FixedClock(Now), new WeekCalculator());
                Func<DateTime, string> describe = describer.Describe;

                // Under a second reads as "just now", and a few seconds either way get a vague
                // phrase. Beyond that, the expected counts are multiples of five at or above the
                // real count: 9 becomes 10, 14 becomes 15 and 38 becomes 40.
                Assert.Equal("just now", describe(Now.AddMilliseconds(500)));
                Assert.Equal("seconds ago", describe(Now.AddSeconds(-5)));
                Assert.Equal("in a few seconds", describe(Now.AddSeconds(5)));
                Assert.Equal("10 seconds ago", describe(Now.AddSeconds(-9)));
                Assert.Equal("in 15 seconds", describe(Now.AddSeconds(14)));
                Assert.Equal("40 seconds ago", describe(Now.AddSeconds(-38)));
                // Larger gaps switch to minutes, then hours: 100 s is about 1.7 minutes and reads
                // as 2, and 110 minutes reads as 2 hours.
                Assert.Equal("2 minutes ago", describe(Now.AddSeconds(-100)));
                Assert.Equal("in 25 minutes", describe(Now.AddMinutes(24)));
                Assert.Equal("2 hours ago", describe(Now.AddMinutes(-110)));
                Assert.Equal("in 4 hours", describe(Now.AddHours(4)));

                // Times further off are named by day and part of day: 9:00 is morning, 23:00
                // evening, 3:00 night, 13:00 noon and 16:00 afternoon.
                Assert.Equal("Today morning", describe(Now.Date.AddHours(9)));
                Assert.Equal("Today evening", describe(Now.Date.AddHours(23)));
                Assert.Equal("Tomorrow night", describe(Now.Date.AddDays(1).AddHours(3)));
                Assert.Equal("Yesterday noon", describe(Now.Date.AddDays(-1).AddHours(13)));
                Assert.Equal("Yesterday afternoon", describe(Now.Date.AddDays(-1).AddHours(16)));

                // A day in Now's Monday-first week gives its weekday name, and the next or
                // previous week adds a phrase. Another day in the same year gives month and day,
                // and any other year gives the invariant short date.
                Assert.Equal("Monday", describe(new DateTime(2026, 12, 7, 8, 0, 0)));
                Assert.Equal("Sunday", describe(new DateTime(2026, 12, 13, 8, 0, 0)));
                Assert.Equal("Monday of next week", describe(new DateTime(2026, 12, 14, 8, 0, 0)));
                Assert.Equal("Tuesday of last week", describe(new DateTime(2026, 12, 1, 8, 0, 0)));
                Assert.Equal("March 05", describe(new DateTime(2026, 3, 5)));
                Assert.Equal("03/05/2025", describe(new DateTime(2025, 3, 5)));

                // DescribeDate ignores the time of day and gives only the day's words.
                Assert.Equal("Today", describer.DescribeDate(Now.Date.AddHours(1)));
                Assert.Equal("Tomorrow", describer.DescribeDate(Now.AddDays(1)));
                Assert.Equal("Yesterday", describer.DescribeDate(Now.AddDays(-1)));
                Assert.Equal("Monday of next week", describer.DescribeDate(new DateTime(2026, 12, 14)));
                Assert.Equal("03/05/2025", describer.DescribeDate(new DateTime(2025, 3, 5)));

                // Describers on the local clock do not each leave a timer running.
                var timers = Timer.ActiveCount;
                for (var i = 0; i < 100; i++) new DateTimeDescriber().Describe(Now);
                // The limit allows fewer than 50 new timers for 100 describers.
                Assert.True(Timer.ActiveCount - timers < 50);
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
        }
    }
}
