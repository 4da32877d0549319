/*
 * Checks how the JSON layer turns objects and loose JSON text into strings and back.
 * JsonSerializer takes an ObjectJsonTransformer, whose options and per-type Registry of parsers
 * decide how nulls and DateTime values are written. StringJsonTransformer works on the untyped
 * JsonValue tree: it reads lenient text, writes compact or indented text and reports syntax errors
 * by position. JsonObject.GetValue reads values out of that tree by key or by path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Obmevia.Libraries.Common.Exceptions;
using Obmevia.Libraries.Serialization.Json;
using Obmevia.Libraries.Serialization.Json.Parsers;
using Xunit;

namespace Obmevia.Libraries.Tests.Serialization
{
    public class JsonTextTests
    {
        public class Entry
        {
            public string Title { get; set; }
            public string Note { get; set; }
            public DateTime When { get; set; }
        }

        public class Point
        {
            public double X { get; set; }
        }

        [Fact]
        public void TransformerOptionsLeaveNullsOutAndFormatDates()
        {
            // Note is left null on purpose, so each serializer below shows whether it drops the
            // null or writes it.
            var entry = new Entry { Title = "a", When = new DateTime(2026, 12, 10, 15, 30, 0, DateTimeKind.Utc) };

            var ignoringNulls = new JsonSerializer(new ObjectJsonTransformer(ignoreNulls: true));
            Assert.Equal("{\"Title\":\"a\",\"When\":\"2026-12-10 15:30:00\"}", ignoringNulls.ToString(entry));
            // ignoreNulls covers dictionary entries as well as properties, so the null "b" entry
            // is dropped.
            Assert.Equal("{\"a\":1}", ignoringNulls.ToString(new Dictionary<string, object> { { "a", 1 }, { "b", null } }));

            var ticks = new ObjectJsonTransformer();
            // Replacing the DateTime entry affects only this transformer instance, so the default
            // format above is not changed.
            ticks.Registry[typeof(DateTime)] = new DateTimeUnixTicksParser();
            var json = new JsonSerializer(ticks).ToString(entry);
            Assert.Equal("{\"Title\":\"a\",\"Note\":null,\"When\":1796916600000}", json);
            // The read-back value is compared after ToUniversalTime, so only the instant has to
            // match, not the DateTimeKind.
            Assert.Equal(entry.When, new JsonSerializer(ticks).FromString<Entry>(json).When.ToUniversalTime());

            var formatted = new ObjectJsonTransformer();
            formatted.Registry[typeof(DateTime)] = new DateTimeParser("dd.MM.yyyy HH:mm", noUniversalConversion: true);
            json = new JsonSerializer(formatted).ToString(entry);
            Assert.Equal("{\"Title\":\"a\",\"Note\":null,\"When\":\"10.12.2026 15:30\"}", json);
            // With noUniversalConversion the clock time is written and read as given; DateTime
            // equality ignores Kind, so the unspecified-kind expected value matches.
            Assert.Equal(new DateTime(2026, 12, 10, 15, 30, 0), new JsonSerializer(formatted).FromString<Entry>(json).When);
        }

        [Fact]
        public void NumbersAreWrittenAndReadWithAPointUnderACommaDecimalCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as its decimal separator, so a culture-dependent formatter would
            // write 0,5 and reject 2.5.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("{\"X\":0.5}", JsonSerialization.ToString(new Point { X = 0.5 }));
                Assert.Equal(2.5, JsonSerialization.FromString<Point>("{\"X\":2.5}").X);
                Assert.Equal("[0.5]", StringJsonTransformer.ToString(StringJsonTransformer.FromString("[0.5]")));
            }
            finally
            {
                // CurrentCulture belongs to the running thread, so restoring it keeps the German
                // culture out of any later test on the same thread.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void LenientTextIsReadAndWrittenBack()
        {
            // The reader skips the // comment, takes single-quoted and bare keys, reads bare words
            // as strings and 0x1F as hex, and turns the empty slot in [1,,2] into null.
            var value = StringJsonTransformer.FromString(
                "// a comment\n{ 'name': \"a\\\"b\\n\\tc\\u0041\", bare: word, hex: 0x1F, num: -1.5e2,\n" +
                "  list: [1,,2], flags: [true, false, null], nested: {} }");
            Assert.Equal("{\"name\":\"a\\\"b\\n\\tcA\",\"bare\":\"word\",\"hex\":31,\"num\":-150," +
                         "\"list\":[1,null,2],\"flags\":[true,false,null],\"nested\":{}}", StringJsonTransformer.ToString(value));

            // With both flags set the writer indents one tab per level, puts the array on its own
            // lines under the key and ends lines with Environment.NewLine.
            Assert.Equal("{\n\t\"a\":\n\t\t[\n\t\t\t1,\n\t\t\t2\n\t\t]\n}".Replace("\n", Environment.NewLine),
                StringJsonTransformer.ToString(StringJsonTransformer.FromString("{a:[1,2]}"), true, true));
            Assert.Equal("{\"a\":[1,2]}", JsonSerialization.RecoverMalformattedString("{ a : [ 1 , 2 ] }"));
            Assert.Equal("\"x\\\\y\\u0001\"", StringJsonTransformer.ToString(JsonValue.String("x\\y\u0001")));
        }

        [Fact]
        public void BrokenTextNamesItsLineAndColumn()
        {
            var error = Assert.Throws<InvalidOperationException>(() => StringJsonTransformer.FromString("{\n  \"a\": }"));
            // The reported position is where the reader hit the closing brace while it still
            // expected a value after "a":.
            Assert.Equal("Incorrect json syntax. Line: 2, Column:9.", error.Message);
            Assert.Throws<ArgumentEmptyException>(() => StringJsonTransformer.FromString(""));
            Assert.Throws<ArgumentNullException>(() => JsonSerialization.FromString<Entry>(null));
        }

        [Fact]
        public void ValuesAreReadByKeyAndPath()
        {
            // Numbers are read as double and arrays as object[], which is why the expected values
            // below are 1d and new object[] { 1d }.
            var obj = (JsonObject)StringJsonTransformer.FromString("{a: 1, b: {c: 'x', d: [1]}}");
            Assert.Equal(1d, obj.GetValue("a"));
            Assert.Null(obj.GetValue("z"));
            Assert.Equal("x", obj.GetValue("b", "c"));
            Assert.Equal(new object[] { 1d }, obj.GetValue("b", "d"));
            Assert.Null(obj.GetValue("b", "z"));
            // A path that runs into a non-object value gives null instead of throwing.
            Assert.Null(obj.GetValue("a", "c"));
            // GetValue on a null object also returns null, so callers can chain lookups without
            // null checks.
            Assert.Null(((JsonObject)null).GetValue("a"));
        }
    }
}
