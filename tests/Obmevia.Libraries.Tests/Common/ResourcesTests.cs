/*
 * Checks that enum titles and type descriptions come from resources, with null where there is
 * none, and that encoding suppliers return their encoding.
 */
using System;
using System.Text;
using Obmevia.Libraries.Common;
using Obmevia.Libraries.Common.I18N;
using Obmevia.Libraries.Common.Times;
using Xunit;

namespace Obmevia.Libraries.Tests.Common
{
    public class ResourcesTests
    {
        [Fact]
        public void TitlesAndDescriptionsComeFromTheResources()
        {
            Assert.Equal("This week", ResourceLookupManager.GetTitleForEnum(DateRangeKind.ThisWeek));
            Assert.Equal("Local time", ResourceLookupManager.GetDescription(typeof(LocalTimeSource)));
            Assert.Null(ResourceLookupManager.GetTitleForEnum(DayOfWeek.Monday));
            // An enum with no resource entries, an undefined value and a type without a
            // description all give null instead of throwing.
            Assert.Null(ResourceLookupManager.GetTitleForEnum((DateRangeKind)99));
            Assert.Null(ResourceLookupManager.GetDescription(typeof(DateRange)));
        }

        [Fact]
        public void EncodingSuppliersGiveTheConfiguredEncoding()
        {
            Assert.Equal("utf-16", new AppSettings()["encoding"]);
            // The configured "utf-16" setting maps to Encoding.Unicode.
            Assert.Equal(Encoding.Unicode, new ConfigEncodingSupplier(new AppSettings()).GetEncoding());
            Assert.Equal(Encoding.ASCII, new EncodingSupplier(Encoding.ASCII).GetEncoding());
        }
    }
}
