using System;

namespace Obmevia.Libraries.Common.Times
{
    /// <summary>
    ///   A range from Jan 1, 2010 to Jan 5, 2010 with exclusive end, which means it contains days of Jan 1 through to 4.
    /// </summary>
    public struct DateRange : IEquatable<DateRange>
    {
        private readonly DateTime? _startDate;
        private readonly DateTime? _endDate;

        /// <summary>
        /// Default value with both bounds null; a null bound leaves that side open, so this
        /// contains every date.
        /// </summary>
        public static readonly DateRange Empty;

        public DateRange(DateTime? startDate, DateTime? endDate)
        {
            // Time of day is dropped so every comparison works on whole days.
            _startDate = startDate.HasValue ? startDate.Value.Date : new DateTime?();
            _endDate = endDate.HasValue ? endDate.Value.Date : new DateTime?();
        }

        public DateTime? StartDate
        {
            get { return _startDate; }
        }

        public DateTime? EndDate
        {
            get { return _endDate; }
        }

        public override bool Equals(object obj)
        {
            return obj is DateRange && Equals((DateRange)obj);
        }

        public override string ToString()
        {
            return string.Format("{0:d}~{1:d}", StartDate, EndDate);
        }

        #region IEquatable<DateRange> Members

        public bool Equals(DateRange that)
        {
            return StartDate == that.StartDate && EndDate == that.EndDate;
        }

        #endregion

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(DateRange l, DateRange r)
        {
            return l.Equals(r);
        }

        public static bool operator !=(DateRange l, DateRange r)
        {
            return !(l == r);
        }

        /// <summary>
        ///   Tests whether the range contains the given date.
        /// </summary>
        /// <param name="date">The date to test.</param>
        public bool Contains(DateTime date)
        {
            // End is exclusive: for 1/1~1/5, 1/4 23:59 is contained but 1/5 00:00 is not.
            return (StartDate == null || StartDate <= date.Date) && (EndDate == null || EndDate > date.Date);
        }

        /// <summary>
        ///   Tests whether the range contains the given range.
        /// </summary>
        /// <param name="range">The range to test.</param>
        public bool Contains(DateRange range)
        {
            // A range open at the start fits only in one also open there; a null range.EndDate
            // makes the end comparison false, so EndDate must be null too.
            if (range.StartDate == null)
            {
                return StartDate == null && (EndDate == null || (EndDate != null && EndDate >= range.EndDate));
            }
            if (range.EndDate == null)
            {
                return EndDate == null && (StartDate == null || (StartDate != null && StartDate <= range.StartDate));
            }
            // Both bounds set: the start must lie inside, and the ends compare directly since both
            // are exclusive.
            return Contains(range.StartDate.Value) && (EndDate == null || (EndDate != null && EndDate >= range.EndDate));
        }
    }
}
