using System;
using System.Linq;
using Obmevia.Libraries.Common.Queries.Conditions;

namespace Obmevia.Libraries.Common.Queries
{
    /// <summary>
    /// Parses a query text into <see cref="QueryCriterias"/>.
    /// </summary>
    public static class CriteriaParser
    {
        /// <summary>
        /// Parses a query text: each whitespace-separated term becomes a <see cref="CriteriaBlock"/>.
        /// </summary>
        public static QueryCriterias Parse(string text)
        {
            // A null separator array splits on any whitespace, and RemoveEmptyEntries drops runs
            // of it: "  a \t b " gives "a" and "b". Null or blank text gives no blocks.
            var terms = (text ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            return new QueryCriterias(terms.Select(term => new CriteriaBlock(term)));
        }
    }
}
