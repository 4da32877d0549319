/*
 * Computes week-based calendar facts for a configurable first weekday, Monday by default. Day
 * indexes run from 1 to 7 counting from that weekday, and the other methods build on
 * GetDayIndexOfWeek. A week year begins on the first day of the week that holds at least four days
 * of the new year.
 */
using System;

namespace Obmevia.Libraries.Common.Times
{
    public class WeekCalculator
    {
        private readonly DayOfWeek _firstDayInWeek;

        public WeekCalculator()
            : this(DayOfWeek.Monday)
        {
        }

        public WeekCalculator(DayOfWeek firstDayInWeek)
        {
            _firstDayInWeek = firstDayInWeek;
        }

        /// <summary>
        /// A date before this year's week-year start belongs to the previous week year, and a date
        /// on or after next year's start is week 1. Otherwise the week number is 1 plus whole days
        /// since the start divided by 7, so 10 days in gives week 2.
        /// </summary>
        public int GetWeekIndexOfYear(DateTime date)
        {
            date = date.Date;

            var weekStart = GetWeekYearStartDate(date.Year);
            if (weekStart > date)
                weekStart = GetWeekYearStartDate(date.Year - 1);
            else if (GetWeekYearStartDate(date.Year + 1) <= date)
                return 1;

            var days = (date - weekStart).Days;
            return 1 + days/7;
        }

        public DateTime GetWeekStartDate(DateTime timeInWeek)
        {
            var time = timeInWeek.Date;
            while (GetDayIndexOfWeek(time.DayOfWeek) != 1)
                time = time.AddDays(-1);

            return time;
        }

        public DateTime GetWeekYearStartDate(int year)
        {
            var time = new DateTime(year, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var moved = GetDayIndexOfWeek(time.DayOfWeek) - 1;
            // Only the week holding January 1 moves the start back if January 1 is one of that
            // week's first four days. With Monday first, a Thursday gives moved 3 and steps back 3
            // days, while a Friday gives moved 4 and steps forward 3 days to the Monday.
            return moved <= 3 ? time.AddDays(-moved) : time.AddDays(7 - moved);
        }

        /// <summary>
        /// Only January 1 to 3 and December 29 to 31 can fall into another week year. With Monday
        /// first, a Sunday on January 2 has index 7 &gt; 5, so it counts as the previous year. A
        /// Tuesday on December 30 has index 2 &lt;= 2, so it counts as the next year.
        /// </summary>
        public int GetYearOfWeek(DateTime timeInWeek)
        {
            if (timeInWeek.Month > 1 && timeInWeek.Month < 12)
                return timeInWeek.Year;

            if (timeInWeek.Month == 1)
            {
                if (timeInWeek.Day > 3)
                    return timeInWeek.Year;

                return GetDayIndexOfWeek(timeInWeek.DayOfWeek) > timeInWeek.Day + 3 ? timeInWeek.Year - 1 : timeInWeek.Year;
            }

            if (timeInWeek.Day < 29)
                return timeInWeek.Year;

            return GetDayIndexOfWeek(timeInWeek.DayOfWeek) <= timeInWeek.Day - 28 ? timeInWeek.Year + 1 : timeInWeek.Year;
        }

        public DayOfWeek GetNthDayOfWeek(int n)
        {
            if (n < 1 || n > 7)
                throw new ArgumentOutOfRangeException("n");

            // Wraps past Saturday: with Monday first, n = 7 gives 1 + 6 = 7, minus 7, which is
            // Sunday.
            var i = (int) _firstDayInWeek + n - 1;
            if (i > 6)
                i -= 7;

            return (DayOfWeek) i;
        }

        public int GetDayIndexOfWeek(DayOfWeek day)
        {
            // Takes the distance from the first weekday, wrapped into 0..6, and adds one. With
            // Monday first, Sunday gives 0 - 1 = -1, plus 7 = 6, so its index is 7.
            var diff = (int) day - (int) _firstDayInWeek;
            if (diff < 0)
                diff += 7;
            else if (diff > 6)
                diff -= 7;

            return diff + 1;
        }

        /// <summary>
        /// Dates seven or more days apart never share a week. Closer dates share one only when the
        /// later date's index is not below the earlier one's, because crossing a week start makes
        /// the index wrap down. With Monday first, a Sunday (7) followed by the next Monday (1)
        /// gives false.
        /// </summary>
        public bool IsInSameWeek(DateTime a, DateTime b)
        {
            a = a.Date;
            b = b.Date;

            if (a == b)
                return true;

            var max = CompareableExtensions.MaxBetween(a, b);
            var min = CompareableExtensions.MinBetween(a, b);
            if ((max - min).Days >= 7)
                return false;

            var maxDayIndex = GetDayIndexOfWeek(max.DayOfWeek);
            var minDayIndex = GetDayIndexOfWeek(min.DayOfWeek);

            return maxDayIndex >= minDayIndex;
        }
    }
}
