/*
 * Turns a date or date-time into a short, localized phrase relative to the time of an injected
 * clock. Each public call first stores the clock's time in _now, and every private helper measures
 * against that stored value, so the helpers only give sensible results after it is set. Describe
 * tries helpers from finest to coarsest, and each returns null to pass control on: within a few
 * hours, then today/tomorrow/yesterday with a time of day, then a weekday in this or a
 * neighbouring week, then month and day in this year, and last the short date. DescribeDate skips
 * the first two stages.
 */
using System;
using Obmevia.Libraries.Common.Properties;

namespace Obmevia.Libraries.Common.Times
{
    public class DateTimeDescriber
    {
        /// <summary>
        /// One static local clock is shared by every describer built with the parameterless
        /// constructor.
        /// </summary>
        private static readonly ITimeSource LocalClock = new LocalTimeSource();

        private readonly ITimeSource _clock;
        private readonly WeekCalculator _weekCalculator;
        private DateTime _now;

        public DateTimeDescriber()
            : this(LocalClock, new WeekCalculator())
        {
        }

        public DateTimeDescriber(ITimeSource clock, WeekCalculator weekCalculator)
        {
            _clock = clock;
            _weekCalculator = weekCalculator;
        }

        public string Describe(DateTime datetime)
        {
            _now = _clock.Now;

            // The first non-null result wins. TryDescribeHours answers for anything within 4.5
            // hours, so the day stage only sees times further away than that.
            return TryDescribeHours(datetime)
                   ??
                   TryDescribeNearDays(datetime)
                   ??
                   DescribeWeek(datetime)
                   ??
                   DescribeDateInThisYear(datetime)
                   ??
                   DescribeOtherDate(datetime);
        }

        /// <summary>
        /// Compares whole days only, so today, tomorrow and yesterday get the bare day word with no
        /// time of day. Other dates fall through to the same week, year and date stages that
        /// Describe uses.
        /// </summary>
        public string DescribeDate(DateTime date)
        {
            _now = _clock.Now;
            
            DateTime today = _now.Date;

            date = date.Date;

            if (date == today)
            {
                return Resources.DateTimeDescriber_Today;
            }

            if (date == today.AddDays(1))
            {
                return Resources.DateTimeDescriber_Tomorrow;
            }

            if (date == today.AddDays(-1))
            {
                return Resources.DateTimeDescriber_Yesterday;
            }

            return DescribeWeek(date)
                   ??
                   DescribeDateInThisYear(date)
                   ??
                   DescribeOtherDate(date);
        }

        /// <summary>
        /// Returns null beyond 4.5 hours. Otherwise it picks a unit from the absolute distance and
        /// rounds it, and the sign of the difference chooses between the ago and hence wording.
        /// </summary>
        private string TryDescribeHours(DateTime datetime)
        {
            TimeSpan difference = datetime - _now;
            bool isHence = difference > TimeSpan.Zero;
            TimeSpan absDifference = isHence ? difference : -difference;

            if (absDifference > TimeSpan.FromHours(4.5))
            {
                return null;
            }

            // hours
            if (absDifference > TimeSpan.FromMinutes(55))
            {
                // Math.Round rounds halves to even. For example, 160 minutes is 2.67 hours and
                // shows 3, while exactly 2.5 hours shows 2.
                int hours = (int)Math.Round(absDifference.TotalHours);
                if (!isHence)
                {
                    return Resources.DateTimeDescriber_NHoursAgo_Format.FormatWith(hours);
                }
                return Resources.DateTimeDescriber_NHoursHence_Format.FormatWith(hours);
            }

            // minutes
            if (absDifference > TimeSpan.FromMinutes(18))
            {
                // Rounds to the nearest five minutes. For 23 minutes, 23 / 5 = 4.6 rounds to 5,
                // giving 25. For 22.5 minutes, 4.5 rounds to even 4, giving 20.
                int minutes = (int)Math.Round(absDifference.TotalMinutes / 5) * 5;
                if (!isHence)
                {
                    return Resources.DateTimeDescriber_NMinutesAgo_Format.FormatWith(minutes);
                }
                return Resources.DateTimeDescriber_NMinutesHence_Format.FormatWith(minutes);
            }
            if (absDifference > TimeSpan.FromSeconds(55))
            {
                // Between 55 seconds and 18 minutes whole minutes are shown, so 56 seconds rounds
                // to 1 minute.
                int minutes = (int)Math.Round(absDifference.TotalMinutes);
                if (!isHence)
                {
                    return Resources.DateTimeDescriber_NMinutesAgo_Format.FormatWith(minutes);
                }
                return Resources.DateTimeDescriber_NMinutesHence_Format.FormatWith(minutes);
            }

            // seconds
            if (absDifference > TimeSpan.FromSeconds(18))
            {
                // Rounds to tens of seconds. For 34 seconds, 3.4 rounds to 3, giving 30. For 53
                // seconds, 5.3 rounds to 5, giving 50.
                int seconds = (int)Math.Round(absDifference.TotalSeconds / 10) * 10;
                if (!isHence)
                {
                    return Resources.DateTimeDescriber_NSecondsAgo_Format.FormatWith(seconds);
                }
                return Resources.DateTimeDescriber_NSecondsHence_Format.FormatWith(seconds);
            }
            // Below 18 seconds fixed values are used: more than 12.5 seconds reads 15, and more
            // than 7.5 seconds reads 10.
            if (absDifference > TimeSpan.FromSeconds(12.5))
            {
                int seconds = 15;
                if (!isHence)
                {
                    return Resources.DateTimeDescriber_NSecondsAgo_Format.FormatWith(seconds);
                }
                return Resources.DateTimeDescriber_NSecondsHence_Format.FormatWith(seconds);
            }
            if (absDifference > TimeSpan.FromSeconds(7.5))
            {
                int seconds = 10;
                if (!isHence)
                {
                    return Resources.DateTimeDescriber_NSecondsAgo_Format.FormatWith(seconds);
                }
                return Resources.DateTimeDescriber_NSecondsHence_Format.FormatWith(seconds);
            }
            // From just over 1 second up to 7.5 seconds no number is shown. One second or less
            // reads as just now.
            if (absDifference > TimeSpan.FromSeconds(1))
            {
                if (!isHence)
                {
                    return Resources.DateTimeDescriber_SecondsAgo;
                }
                return Resources.DateTimeDescriber_SecondsHence;
            }

            return Resources.DateTimeDescriber_JustNow;
        }

        /// <summary>
        /// Matches today, tomorrow or yesterday by calendar day and joins the day word with a
        /// time-of-day word through a format resource. Any other day returns null.
        /// </summary>
        private string TryDescribeNearDays(DateTime datetime)
        {
            DateTime today = _now.Date;
            DateTime date = datetime.Date;

            if (date == today)
            {
                return Resources.DateTimeDescriber_DayTime_Format.FormatWith(Resources.DateTimeDescriber_Today,
                                                                             DescribeTimeInDay(datetime));
            }
            if (date == today.AddDays(1))
            {
                return Resources.DateTimeDescriber_DayTime_Format.FormatWith(Resources.DateTimeDescriber_Tomorrow,
                                                                             DescribeTimeInDay(datetime));
            }
            if (date == today.AddDays(-1))
            {
                return Resources.DateTimeDescriber_DayTime_Format.FormatWith(Resources.DateTimeDescriber_Yesterday,
                                                                             DescribeTimeInDay(datetime));
            }
            return null;
        }

        /// <summary>
        /// Buckets by hour only: 0–6 is night, 7–12 is morning (so 12:45 counts as morning), 13–14
        /// is noon, 15–18 is afternoon and 19–23 is evening.
        /// </summary>
        private static string DescribeTimeInDay(DateTime time)
        {
            if (time.Hour <= 6)
            {
                return Resources.DateTimeDescriber_Night;
            }
            if (time.Hour <= 12)
            {
                return Resources.DateTimeDescriber_Morning;
            }
            if (time.Hour <= 14)
            {
                return Resources.DateTimeDescriber_Noon;
            }
            if (time.Hour <= 18)
            {
                return Resources.DateTimeDescriber_Afternoon;
            }

            return Resources.DateTimeDescriber_Evening;
        }

        /// <summary>
        /// The current week starts at the date the week calculator returns for today. The target is
        /// tested against that seven-day window, then the week before, then the week after, so a
        /// date on a shared boundary goes to whichever window accepts it first.
        /// </summary>
        private string DescribeWeek(DateTime date)
        {
            var today = _now.Date;
            date = date.Date;

            DateTime startDate = _weekCalculator.GetWeekStartDate(today);
            DateTime endDate = startDate.AddDays(7);
            if (date.IsInBetween(startDate, endDate))
            {
                return GetWeekdayName(date.DayOfWeek);
            }
            if (date.IsInBetween(startDate.AddDays(-7), startDate))
            {
                return Resources.DateTimeDescriber_WeekAndDay_Format
                    .FormatWith(Resources.DateTimeDescriber_PrevWeek, GetWeekdayName(date.DayOfWeek));
            }
            if (date.IsInBetween(endDate, endDate.AddDays(7)))
            {
                return Resources.DateTimeDescriber_WeekAndDay_Format
                    .FormatWith(Resources.DateTimeDescriber_NextWeek, GetWeekdayName(date.DayOfWeek));
            }
            return null;
        }

        /// <summary>
        /// DayOfWeek numbers Sunday as 0, which matches the order of DayNames. The names come from
        /// the UI culture, not the formatting culture.
        /// </summary>
        private static string GetWeekdayName(DayOfWeek day)
        {
            return System.Threading.Thread.CurrentThread.CurrentUICulture.DateTimeFormat.DayNames[(int)day];
        }

        private string DescribeDateInThisYear(DateTime date)
        {
            var today = _now.Date;

            // Only the year is compared, so a date a few weeks into next year falls through to the
            // full short date.
            if (today.Year != date.Year)
            {
                return null;
            }

            // The "M" standard format gives the culture's month-and-day pattern without the year.
            return date.ToString("M", System.Threading.Thread.CurrentThread.CurrentUICulture);

        }

        private static string DescribeOtherDate(DateTime date)
        {
            return date.ToString("d", System.Threading.Thread.CurrentThread.CurrentUICulture);
        }
    }
}
