/*
 * Stores a year and month as one zero-based count of months since January of year 1. Year and
 * month come from division and remainder by 12, and equality, hashing and ordering all compare
 * that single int. The public constructors check the range before building a value, while the
 * private int constructor takes any index, so AddYears and AddMonths build the result first and
 * then check it against MinValue and MaxValue. The struct also converts to DateTime values and a
 * DateRange, and formats and parses six-digit yyyyMM text.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Obmevia.Libraries.Common;

namespace Obmevia.Libraries.Common.Times
{
	/// <summary>
	/// 表示一个时间段,以年和月为单位.取值范围是0001年1月~9999年12月.
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	public struct YearMonth : IEquatable<YearMonth>, IComparable<YearMonth>
	{
		/// <summary>
		/// 表示YearMonth类型的最小值:0001年1月.
		/// </summary>
		public static readonly YearMonth MinValue = new YearMonth(0);

		/// <summary>
		/// 表示YearMonth类型的最大值:9999年12月.
		/// </summary>
		public static readonly YearMonth MaxValue = new YearMonth(ComputeMonthIndex(9999, 12));


		/// <summary>
		/// 年月的月份索引,0001年1月为0,0001年2月为1...
		/// </summary>
		private readonly int _monthIndex;


		/// <summary>
		/// 使用指定的年月创建一个YearMonth对象.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="year"/>不在1~9999的范围内或<paramref name="month"/>不在1~12的范围内.
		/// </exception>
		public YearMonth(int year, int month)
		{
			if (year <= 0 || year >= 10000)
				throw new ArgumentOutOfRangeException("year");
			if (month <= 0 || month >= 13)
				throw new ArgumentOutOfRangeException("month");

			// For example, 0002-03 gives 12 * 1 + 3 - 1 = 14.
			_monthIndex = ComputeMonthIndex(year, month);
		}

		/// <summary>
		/// 从指定的日期创建一个YearMonth对象.
		/// </summary>
		public YearMonth(DateTime date)
			: this(ComputeMonthIndex(date.Year, date.Month))
		{
		}

		/// <summary>
		/// Performs no range check; the DateTime constructor can rely on DateTime's own range of
		/// years 1 to 9999.
		/// </summary>
		private YearMonth(int monthIndex)
		{
			_monthIndex = monthIndex;
		}


		/// <summary>
		/// 获取年.
		/// </summary>
		public int Year
		{
			// Index 23 gives year 2 and month 12, and index 24 gives year 3 and month 1.
			get { return (_monthIndex / 12) + 1; }
		}

		/// <summary>
		/// 获取月.
		/// </summary>
		public int Month
		{
			get { return (_monthIndex % 12) + 1; }
		}

		private static int ComputeMonthIndex(int year, int month)
		{
			// December 9999 gives 12 * 9998 + 11 = 119987, the index of MaxValue.
			return (12 * (year - 1)) + month - 1;
		}


		/// <summary>
		/// 返回当前YearMonth加上指定的年数后的结果.
		/// </summary>
		public YearMonth AddYears(int years)
		{
			// The range check runs after the value is built, so MaxValue.AddYears(1) yields index
			// 119999, which is above MaxValue and throws.
			var result = new YearMonth(_monthIndex + (years * 12));
			if (result < MinValue || result > MaxValue)
				throw new ArgumentOutOfRangeException("years");
			return result;
		}

		/// <summary>
		/// 返回当前YearMonth加上指定的月数后的结果.
		/// </summary>
		public YearMonth AddMonths(int months)
		{
			// For example, MinValue.AddMonths(-1) gives index -1, which is below MinValue and
			// throws.
			var result = new YearMonth(_monthIndex + months);
			if (result < MinValue || result > MaxValue)
				throw new ArgumentOutOfRangeException("months");
			return result;
		}

		/// <summary>
		/// 返回当前年月中指定日期的<see cref="DateTime"/>对象.
		/// </summary>
		public DateTime GetDate(int day)
		{
			// The DateTime constructor rejects a day outside the month, such as 30 in February,
			// with ArgumentOutOfRangeException.
			return new DateTime(Year, Month, day);
		}

		/// <summary>
		/// 返回当前年月中的第一天(1日)对应的<see cref="DateTime"/>对象.
		/// </summary>
		public DateTime GetFirstDate()
		{
			return GetDate(1);
		}

		/// <summary>
		/// 返回当前年月中的最后一天对应的<see cref="DateTime"/>对象.
		/// </summary>
		public DateTime GetLastDate()
		{
			// December 9999 is handled directly because adding a month to 9999-12-01 would go past
			// DateTime.MaxValue and throw.
			if (this == MaxValue)
				return new DateTime(9999, 12, 31);
			var firstDay = GetFirstDate();
			// For February 2024, 2024-03-01 minus one day gives 2024-02-29.
			return firstDay.AddMonths(1).AddDays(-1);
		}

		/// <summary>
		/// 返回当前年月所对应的日期范围.
		/// </summary>
		public DateRange GetDateRange()
		{
			var firstDay = GetFirstDate();
			// The first day of the next month is passed as the range end; for MaxValue that day
			// does not exist, so null is passed instead.
			DateTime? nextMonth = (this == MaxValue) ? null : new DateTime?(firstDay.AddMonths(1));
			return new DateRange(firstDay, nextMonth);
		}

		/// <summary>
		/// 返回一个值,表示指定的日期是否在当前年月之内.
		/// </summary>
		public bool Contains(DateTime date)
		{
			return date.Year == Year && date.Month == Month;
		}


		/// <summary>
		/// 返回当前实例的字符串表示.格式是yyyyMM.
		/// </summary>
		public override string ToString()
		{
			return "{0:D4}{1:D2}".FormatWith(Year, Month);
		}
    
		public override bool Equals(object obj)
		{
			// A boxed value of any other type compares unequal.
			return obj != null && obj is YearMonth && Equals((YearMonth)obj);
		}

		public bool Equals(YearMonth rhs)
		{
			return _monthIndex == rhs._monthIndex;
		}

		public override int GetHashCode()
		{
			// Each month has its own index, so the index itself serves as the hash.
			return _monthIndex;
		}

		#region 运算符重载

		public static bool operator ==(YearMonth lhs, YearMonth rhs)
		{
			return lhs._monthIndex == rhs._monthIndex;
		}

		public static bool operator !=(YearMonth lhs, YearMonth rhs)
		{
			return lhs._monthIndex != rhs._monthIndex;
		}

		/// <summary>
		/// Orders by index, which agrees with the comparison operators below.
		/// </summary>
		public int CompareTo(YearMonth other)
		{
			return _monthIndex.CompareTo(other._monthIndex);
		}

		public static bool operator >(YearMonth lhs, YearMonth rhs)
		{
			return lhs._monthIndex > rhs._monthIndex;
		}

		public static bool operator <(YearMonth lhs, YearMonth rhs)
		{
			return lhs._monthIndex < rhs._monthIndex;
		}

		public static bool operator >=(YearMonth lhs, YearMonth rhs)
		{
			return lhs._monthIndex >= rhs._monthIndex;
		}

		public static bool operator <=(YearMonth lhs, YearMonth rhs)
		{
			return lhs._monthIndex <= rhs._monthIndex;
		}

		#endregion

		#region 解析与分析

		/// <summary>
		/// 尝试分析yyyyMM格式的字符串成一个YearMonth对象.
		/// </summary>
		public static bool TryParse(string s, out YearMonth result)
		{
			// ArgumentNullException and the constructor's ArgumentOutOfRangeException both derive
			// from ArgumentException, so null text, 202413 and 000001 all return false instead of
			// throwing.
			try
			{
				result = Parse(s);
				return true;
			}
			catch (ArgumentException)
			{
				result = default(YearMonth);
				return false;
			}
		}

		/// <summary>
		/// 分析yyyyMM格式的字符串成一个YearMonth对象.
		/// </summary>
		public static YearMonth Parse(string s)
		{
			if (s == null)
				throw new ArgumentNullException("s");
			// Only ASCII digits pass, so the int.Parse calls below cannot fail; the range of year
			// and month is left to the constructor.
			if (s.Length != 6 || s.Any(x => x < '0' || x > '9'))
				throw new ArgumentException("s应该是6位数字.");

			int year = int.Parse(s.Substring(0, 4));
			int month = int.Parse(s.Substring(4));
			return new YearMonth(year, month);
		}

		#endregion
	}
}
