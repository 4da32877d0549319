/*
 * Checks that the parser splits on any run of whitespace and that StandardText joins the terms
 * with single spaces. It also checks that equality and hash codes ignore term order.
 */
using Obmevia.Libraries.Common.Queries;
using Xunit;

namespace Obmevia.Libraries.Tests.Common
{
    public class QueriesTests
    {
        [Fact]
        public void CriteriasAreParsedAndComparedWhateverTheOrder()
        {
            var criterias = CriteriaParser.Parse("  red \t tea   cup ");
            Assert.Equal("red tea cup", criterias.StandardText);
            Assert.Equal(3, criterias.Count);
            Assert.Equal("tea", criterias[1].StandardText);

            var reordered = CriteriaParser.Parse("cup red tea");
            Assert.Equal(criterias, reordered);
            Assert.Equal(criterias.GetHashCode(), reordered.GetHashCode());
            Assert.NotEqual(criterias, CriteriaParser.Parse("red tea"));
            Assert.False(criterias.Equals(null));

            // Input of only whitespace gives no terms and equals QueryCriterias.Empty.
            Assert.Equal(QueryCriterias.Empty, CriteriaParser.Parse(" \t "));
            Assert.Empty(CriteriaParser.Parse(""));
        }
    }
}
