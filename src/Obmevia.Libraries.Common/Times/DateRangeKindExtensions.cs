/*
 * Groups DateRangeKind values into future, past and current sets and lists the kinds in a fixed
 * order. The three predicates each match four distinct kinds and share none, so None and Custom
 * answer false to all three.
 */
namespace Obmevia.Libraries.Common.Times
{
	public static class DateRangeKindExtensions
	{
		public static bool IsFuture(this DateRangeKind kind)
		{
			switch (kind)
			{
				case DateRangeKind.Tomorrow:
				case DateRangeKind.NextWeek:
				case DateRangeKind.NextMonth:
				case DateRangeKind.NextYear:
					return true;
				default:
					return false;
			}
		}

		public static bool IsHistory(this DateRangeKind kind)
		{
			switch (kind)
			{
				case DateRangeKind.Yesterday:
				case DateRangeKind.PrevWeek:
				case DateRangeKind.PrevMonth:
				case DateRangeKind.PrevYear:
					return true;
				default:
					return false;
			}
		}

		public static bool IsCurrent(this DateRangeKind kind)
		{
			switch (kind)
			{
				case DateRangeKind.Today:
				case DateRangeKind.ThisWeek:
				case DateRangeKind.ThisMonth:
				case DateRangeKind.ThisYear:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Builds a new array on every call. The order is None, then the day, week, month and year
		/// groups (each as current, previous, next), then Custom.
		/// </summary>
		public static DateRangeKind[] All()
		{
			return new[]
			{
				DateRangeKind.None,
				DateRangeKind.Today,
				DateRangeKind.Yesterday,
				DateRangeKind.Tomorrow,

				DateRangeKind.ThisWeek,
				DateRangeKind.PrevWeek,
				DateRangeKind.NextWeek,

				DateRangeKind.ThisMonth,
				DateRangeKind.PrevMonth,
				DateRangeKind.NextMonth,

				DateRangeKind.ThisYear,
				DateRangeKind.PrevYear,
				DateRangeKind.NextYear,

				DateRangeKind.Custom
			};
		}
	}
}
