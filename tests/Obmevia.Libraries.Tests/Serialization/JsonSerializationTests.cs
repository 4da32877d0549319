using System.Collections.Generic;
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
            Assert.Equal("{\"Name\":\"Ada\",\"Age\":36,\"Tags\":[\"x\",\"y\"]}", json);

            var back = JsonSerialization.FromString<Person>(json);
            Assert.Equal("Ada", back.Name);
            Assert.Equal(36, back.Age);
            Assert.Equal(new[] { "x", "y" }, back.Tags);
        }
    }
}
