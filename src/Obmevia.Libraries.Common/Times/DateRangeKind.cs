/*
 * Lists the relative periods that DateRangeGenerator can produce, plus None for no range and
 * Custom for a range that matches no named period. Each member carries a resource key for its
 * display title.
 */
using Obmevia.Libraries.Common.I18N;

namespace Obmevia.Libraries.Common.Times
{
    public enum DateRangeKind
    {
        [TitleResource("DateRangeKind_None")]
        None,

        [TitleResource("DateRangeKind_Today")]
        Today,

        [TitleResource("DateRangeKind_Yesterday")]
        Yesterday,

        [TitleResource("DateRangeKind_Tomorrow")]
        Tomorrow,

        [TitleResource("DateRangeKind_ThisWeek")]
        ThisWeek,

        [TitleResource("DateRangeKind_PrevWeek")]
        PrevWeek,

        [TitleResource("DateRangeKind_NextWeek")]
        NextWeek,

        [TitleResource("DateRangeKind_ThisMonth")]
        ThisMonth,

        [TitleResource("DateRangeKind_PrevMonth")]
        PrevMonth,

        [TitleResource("DateRangeKind_NextMonth")]
        NextMonth,

        [TitleResource("DateRangeKind_ThisYear")]
        ThisYear,

        [TitleResource("DateRangeKind_PrevYear")]
        PrevYear,

        [TitleResource("DateRangeKind_NextYear")]
        NextYear,

        /// <summary>
        /// Generate throws for Custom, while GetRangeKind returns it as the fallback.
        /// </summary>
        [TitleResource("DateRangeKind_Custom")]
        Custom,
    }
}
