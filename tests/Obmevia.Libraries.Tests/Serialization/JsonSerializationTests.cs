/*
 * Round-trips objects through JsonSerialization: each test serializes, checks selected fragments
 * of the JSON text, then deserializes and compares field by field. Everything holds one property
 * of each kind the serializer is meant to handle. These range from nested objects, arrays, lists
 * and both dictionary shapes to nullable numbers, enums and framework types such as Encoding,
 * Version and Color, plus a JsonValue parsed from text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Obmevia.Libraries.Serialization.Json;
using Xunit;

namespace Obmevia.Libraries.Tests.Serialization
{
    public class JsonSerializationTests
    {
        public class Person
        {
            public string Name { get; set; }
            public int Age { get; set; }
            public List<string> Tags { get; set; }
        }

        [Fact]
        public void RoundTripsAnObject()
        {
            var json = JsonSerialization.ToString(new Person { Name = "Ada", Age = 36, Tags = new List<string> { "x", "y" } });
            // Properties are written in declaration order, with no whitespace.
            Assert.Equal("{\"Name\":\"Ada\",\"Age\":36,\"Tags\":[\"x\",\"y\"]}", json);

            var back = JsonSerialization.FromString<Person>(json);
            Assert.Equal("Ada", back.Name);
            Assert.Equal(36, back.Age);
            Assert.Equal(new[] { "x", "y" }, back.Tags);
        }

        public class Everything
        {
            public Person Owner { get; set; }
            public Person[] Friends { get; set; }
            public IList<int> Numbers { get; set; }
            public Dictionary<string, int> ByName { get; set; }
            public Dictionary<int, string> ById { get; set; }
            public DayOfWeek Day { get; set; }
            public int? Missing { get; set; }
            public long? Present { get; set; }
            public KeyValuePair<string, double> Pair { get; set; }

            public bool Flag { get; set; }
            public char Letter { get; set; }
            public decimal Price { get; set; }
            public double Ratio { get; set; }
            public float Single { get; set; }
            public short Short { get; set; }
            public ushort UShort { get; set; }
            public uint UInt { get; set; }
            public ulong ULong { get; set; }
            public byte Byte { get; set; }
            public byte[] Bytes { get; set; }
            public DateTime Time { get; set; }
            public TimeSpan Span { get; set; }
            public Guid Id { get; set; }
            public Encoding Encoding { get; set; }
            public Version Version { get; set; }
            public Color Color { get; set; }
            public JsonValue Raw { get; set; }
        }

        [Fact]
        public void RoundTripsNestedCollectionsAndEveryRegisteredType()
        {
            // Several values lie outside the int range (1L << 40, 4000000000) or sit at a type's
            // limit (65535, 255), so any narrowing on the way back would show.
            var original = new Everything
            {
                Owner = new Person { Name = "Ada", Age = 36 },
                Friends = new[] { new Person { Name = "Bob" }, null },
                Numbers = new List<int> { 3, 1, 2 },
                ByName = new Dictionary<string, int> { { "one", 1 }, { "two", 2 } },
                ById = new Dictionary<int, string> { { 1, "one" }, { 2, null } },
                Day = DayOfWeek.Friday,
                Present = 1L << 40,
                Pair = new KeyValuePair<string, double>("pi", 3.14),
                Flag = true,
                Letter = 'x',
                Price = 12.5m,
                Ratio = -0.25,
                Single = 1.5f,
                Short = -12,
                UShort = 65535,
                UInt = 4000000000,
                ULong = 1234567890123,
                Byte = 255,
                Bytes = new byte[] { 0, 1, 254 },
                Time = new DateTime(2026, 12, 10, 15, 30, 5, DateTimeKind.Utc),
                Span = new TimeSpan(1, 2, 3, 4),
                Id = Guid.Parse("0f8fad5b-d9cb-469f-a165-70867728950e"),
                Encoding = Encoding.UTF8,
                Version = new Version(1, 2, 3),
                Color = Color.FromArgb(128, 10, 20, 30),
                Raw = StringJsonTransformer.FromString("{a: [1, 'b']}"),
            };

            var json = JsonSerialization.ToString(original);
            // A dictionary with string keys becomes a JSON object. One with int keys becomes an
            // array of Key/Value objects, with null values kept.
            Assert.Contains("\"ByName\":{\"one\":1,\"two\":2}", json);
            Assert.Contains("\"ById\":[{\"Key\":1,\"Value\":\"one\"},{\"Key\":2,\"Value\":null}]", json);
            // Enums are written by name, an unset nullable as null, and a KeyValuePair as an
            // object with Key and Value.
            Assert.Contains("\"Day\":\"Friday\"", json);
            Assert.Contains("\"Missing\":null", json);
            Assert.Contains("\"Pair\":{\"Key\":\"pi\",\"Value\":3.14}", json);
            // The date is written as yyyy-MM-dd HH:mm:ss with no zone marker, so the Utc kind of
            // the original is not in the text.
            Assert.Contains("\"Time\":\"2026-12-10 15:30:05\"", json);
            Assert.Contains("\"Encoding\":\"utf-8\"", json);
            // The color is ARGB hex: alpha 128, red 10, green 20 and blue 30 give 80, 0A, 14 and
            // 1E.
            Assert.Contains("\"Color\":\"#800A141E\"", json);
            // Raw was parsed from text with an unquoted key and single quotes, and it is written
            // back with both in double quotes.
            Assert.Contains("\"Raw\":{\"a\":[1,\"b\"]}", json);

            var back = (Everything)JsonSerialization.FromString(json, typeof(Everything));
            Assert.Equal("Ada", back.Owner.Name);
            Assert.Equal(36, back.Owner.Age);
            // Tags was never set, so it stays null after the round trip.
            Assert.Null(back.Owner.Tags);
            Assert.Equal("Bob", back.Friends[0].Name);
            // A null array element comes back as null, not as an empty Person.
            Assert.Null(back.Friends[1]);
            Assert.Equal(new[] { 3, 1, 2 }, back.Numbers);
            Assert.Equal(original.ByName, back.ByName);
            Assert.Equal(original.ById, back.ById);
            Assert.Equal(DayOfWeek.Friday, back.Day);
            Assert.Null(back.Missing);
            Assert.Equal(1L << 40, back.Present);
            Assert.Equal(original.Pair, back.Pair);
            Assert.True(back.Flag);
            Assert.Equal('x', back.Letter);
            Assert.Equal(12.5m, back.Price);
            Assert.Equal(-0.25, back.Ratio);
            Assert.Equal(1.5f, back.Single);
            Assert.Equal(-12, back.Short);
            Assert.Equal(65535, back.UShort);
            Assert.Equal(4000000000, back.UInt);
            Assert.Equal(1234567890123UL, back.ULong);
            Assert.Equal(255, back.Byte);
            Assert.Equal(original.Bytes, back.Bytes);
            // The comparison goes through ToUniversalTime, so only the instant has to survive, not
            // the DateTimeKind.
            Assert.Equal(original.Time, back.Time.ToUniversalTime());
            Assert.Equal(original.Span, back.Span);
            Assert.Equal(original.Id, back.Id);
            // Encodings are compared by WebName, the same name that was written to the JSON.
            Assert.Equal(Encoding.UTF8.WebName, back.Encoding.WebName);
            Assert.Equal(original.Version, back.Version);
            // Compared by ToArgb, the value the hex string carries.
            Assert.Equal(original.Color.ToArgb(), back.Color.ToArgb());
            Assert.Equal("{\"a\":[1,\"b\"]}", StringJsonTransformer.ToString(back.Raw));
        }
    }
}
