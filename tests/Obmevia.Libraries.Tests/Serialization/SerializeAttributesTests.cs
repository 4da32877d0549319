/*
 * Checks that library collection and query types, and classes marked with the serialization
 * attributes, survive a trip through JsonSerialization. The library types are written in a shape
 * of their own, an object, a page summary, a column/row table, a plain array or a string, and are
 * rebuilt from that shape on reading. SerializeName renames a property or constructor parameter,
 * SerializeConstructor lets JSON keys fill a constructor's parameters, and a static method marked
 * SerializeProperty can drop or replace properties that are also marked with it.
 */
using System.Linq;
using System.Reflection;
using Obmevia.Libraries.Common.Collections;
using Obmevia.Libraries.Common.Queries;
using Obmevia.Libraries.Common.Serialization;
using Obmevia.Libraries.Serialization.Json;
using Xunit;

namespace Obmevia.Libraries.Tests.Serialization
{
    public class SerializeAttributesTests
    {
        [Fact]
        public void LibraryTypesRoundTripThroughTheirFakesAndConstructors()
        {
            var aa = new AA<int> { { "a", 1 }, { "b", 2 } };
            var aaJson = JsonSerialization.ToString(aa);
            Assert.Equal("{\"a\":1,\"b\":2}", aaJson);
            // AA<int> is written as a JSON object of its entries, and its own ToString gives a
            // looser form with bare keys and spaces.
            Assert.Equal("{a: 1, b: 2}", JsonSerialization.FromString<AA<int>>(aaJson).ToString());

            // Five items with page size 2, page 2: TotalPages is 3, PageBegin 3 and PageEnd 4 are
            // 1-based positions, and only "c" and "d" are written as Items.
            var page = new PagedList<string>(new[] { "a", "b", "c", "d", "e" }, 2, 2);
            var pageJson = JsonSerialization.ToString(page);
            Assert.Equal("{\"PageSize\":2,\"CurrentPage\":2,\"TotalCount\":5,\"TotalPages\":3,\"HasNextPage\":true,\"HasPrevPage\":true," +
                         "\"PageBegin\":3,\"PageCount\":2,\"PageEnd\":4,\"Items\":[\"c\",\"d\"]}", pageJson);
            // Reading back rebuilds the page from the written Items with the stored counts, so the
            // list holds just the two page items while TotalCount stays 5.
            var pageBack = JsonSerialization.FromString<PagedList<string>>(pageJson);
            Assert.Equal(new[] { "c", "d" }, pageBack);
            Assert.Equal(2, pageBack.CurrentPage);
            Assert.Equal(2, pageBack.PageSize);
            Assert.Equal(5, pageBack.TotalCount);

            var table = new Table<int>(new[] { "x", "y" });
            table.AppendRow(new[] { 1, 2 });
            // The row shorter than the column list is padded with default(int), which is why the
            // JSON shows [3,0].
            table.AppendRow(new[] { 3 });
            var tableJson = JsonSerialization.ToString(table);
            Assert.Equal("{\"Columns\":[\"x\",\"y\"],\"Values\":[[1,2],[3,0]]}", tableJson);
            var tableBack = JsonSerialization.FromString<Table<int>>(tableJson);
            Assert.Equal(new[] { "x", "y" }, tableBack.Columns);
            Assert.Equal(new[] { 3, 0 }, tableBack[1].Cells.Select(x => x.Value));

            var collection = new ReaderWriterCollection<int>(new[] { 5, 6 });
            // ReaderWriterCollection is written as a bare array, not as an object with properties.
            Assert.Equal("[5,6]", JsonSerialization.ToString(collection));
            Assert.Equal(new[] { 5, 6 }, JsonSerialization.FromString<ReaderWriterCollection<int>>("[5,6]").ToList());

            var criterias = CriteriaParser.Parse("red tea");
            // Query criteria are written as their source text, and parsing that text again gives
            // an equal QueryCriterias.
            Assert.Equal("\"red tea\"", JsonSerialization.ToString(criterias));
            Assert.Equal(criterias, JsonSerialization.FromString<QueryCriterias>("\"red tea\""));
        }

        public class Named
        {
            [SerializeName("full_name")]
            public string FullName { get; set; }

            /// <summary>
            /// SerializeName(true) camel-cases the name, ShoeSize becoming shoeSize, while
            /// SerializeName(false) keeps it as declared.
            /// </summary>
            [SerializeName(true)]
            public int ShoeSize { get; set; }

            [SerializeName(false)]
            public int Kept { get; set; }
        }

        [Fact]
        public void SerializeNameRenamesProperties()
        {
            var json = JsonSerialization.ToString(new Named { FullName = "Ada", ShoeSize = 38, Kept = 1 });
            Assert.Equal("{\"full_name\":\"Ada\",\"shoeSize\":38,\"Kept\":1}", json);
            var back = JsonSerialization.FromString<Named>(json);
            Assert.Equal("Ada", back.FullName);
            Assert.Equal(38, back.ShoeSize);
            Assert.Equal(1, back.Kept);
        }

        public class Point
        {
            /// <summary>
            /// The parameter named x matches the "x" key even though the property is written as
            /// "X"; y carries the same name as the Y property, "vertical", so one key serves both.
            /// </summary>
            [SerializeConstructor]
            public Point(int x, [SerializeName("vertical")] int y)
            {
                X = x;
                Y = y;
            }

            public int X { get; private set; }

            [SerializeName("vertical")]
            public int Y { get; private set; }
        }

        [Fact]
        public void SerializeConstructorBuildsTheInstance()
        {
            Assert.Equal("{\"X\":1,\"vertical\":2}", JsonSerialization.ToString(new Point(1, 2)));
            var back = JsonSerialization.FromString<Point>("{\"x\":3,\"vertical\":4}");
            Assert.Equal(3, back.X);
            Assert.Equal(4, back.Y);
            // A key missing from the JSON passes the parameter's default, so X is 0.
            Assert.Equal(0, JsonSerialization.FromString<Point>("{\"vertical\":4}").X);
        }

        public class Account
        {
            public string Login { get; set; }

            [SerializeProperty]
            public string Password { get; set; }

            [SerializeProperty]
            public int Balance { get; set; }

            /// <summary>
            /// Called once for each property marked SerializeProperty. Returning null leaves
            /// Password out in both directions, so a Password in the input is ignored. For Balance
            /// it returns a "cents" property that multiplies by 100 on writing and divides by 100
            /// on reading, so 12 is written as 1200 and 500 is read as 5.
            /// </summary>
            [SerializeProperty]
            private static ISerializeProperty Describe(PropertyInfo property)
            {
                if (property.Name == "Password") return null;
                return new SerializeProperty("cents", property.CanRead, property.CanWrite, typeof(int),
                    target => ((Account)target).Balance * 100,
                    (target, value) => ((Account)target).Balance = (int)value / 100);
            }
        }

        [Fact]
        public void SerializePropertyMethodReplacesOrLeavesOutProperties()
        {
            var json = JsonSerialization.ToString(new Account { Login = "ada", Password = "secret", Balance = 12 });
            // Login has no marker and is written under its own name next to the replacing "cents"
            // property.
            Assert.Equal("{\"Login\":\"ada\",\"cents\":1200}", json);
            var back = JsonSerialization.FromString<Account>("{\"Login\":\"ada\",\"Password\":\"x\",\"cents\":500}");
            Assert.Equal("ada", back.Login);
            Assert.Null(back.Password);
            Assert.Equal(5, back.Balance);
        }
    }
}
