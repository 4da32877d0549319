/*
 * Writes a DateTime as a JSON number produced by the ToUnixTicks extension and rebuilds it through
 * FromUnixTicks, asking for a local-kind result.
 */
using Obmevia.Libraries.Common.Times;
using System;

namespace Obmevia.Libraries.Serialization.Json.Parsers
{
    public sealed class DateTimeUnixTicksParser : IObjectParser
    {
        internal static readonly DateTimeUnixTicksParser Default = new DateTimeUnixTicksParser();

        #region IObjectParser Members

        public JsonValue ParseObject(object o)
        {
            return JsonValue.Number(((DateTime) o).ToUnixTicks());
        }

        public object BuildObject(JsonValue v)
        {
            double ticks = Convert.ToDouble(v.DirectValue);
            return ticks.FromUnixTicks(DateTimeKind.Local);
        }

        #endregion
    }
}
