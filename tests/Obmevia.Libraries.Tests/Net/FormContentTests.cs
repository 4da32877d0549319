/*
 * Checks the form-building helpers: FormParameters turns an object's properties into key/value
 * string pairs, and HttpContentBuiler gathers fields and files into one HttpContent. The builder's
 * output is read back through the standard HttpContent readers, so each test fixes both the chosen
 * media type and the exact encoded body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Obmevia.Libraries.Net;
using Xunit;

namespace Obmevia.Libraries.Tests.Net
{
    public class FormContentTests
    {
        [Fact]
        public void ParameterPairsAreBuiltFromAnObject()
        {
            var pairs = FormParameters.BuildParameterPairs(new
            {
                Count = 3,
                Big = 5000000000L,
                On = true,
                Letter = 'x',
                When = new DateTime(2026, 12, 10, 15, 30, 5),
                Id = new Guid("0f8fad5b-d9cb-469f-a165-70867728950e"),
                Span = TimeSpan.FromMinutes(90),
                Ids = new List<object> { 1, null, "two" },
                Nothing = (string)null,
            });

            // Pairs come out in the anonymous type's declaration order. A list gives one pair per
            // element under the same key. Null elements and null properties keep a null value
            // rather than being dropped. The date takes the yyyy/MM/dd HH:mm:ss form, true is
            // lower-case, and 90 minutes prints as 01:30:00.
            Assert.Equal(new[]
            {
                Pair("Count", "3"),
                Pair("Big", "5000000000"),
                Pair("On", "true"),
                Pair("Letter", "x"),
                Pair("When", "2026/12/10 15:30:05"),
                Pair("Id", "0f8fad5b-d9cb-469f-a165-70867728950e"),
                Pair("Span", "01:30:00"),
                Pair("Ids", "1"),
                Pair("Ids", null),
                Pair("Ids", "two"),
                Pair("Nothing", null),
            }, pairs);
        }

        private static KeyValuePair<string, string> Pair(string key, string value)
        {
            return new KeyValuePair<string, string>(key, value);
        }

        [Fact]
        public async Task FieldsAloneAreUrlEncoded()
        {
            var content = new HttpContentBuiler().AddField("a", "1").AddFields(new { b = "x y&z" }).GetContent();
            Assert.Equal("application/x-www-form-urlencoded", content.Headers.ContentType.MediaType);
            // The space becomes '+' and '&' becomes %26, as form-urlencoded rules require. The
            // field from AddField comes before the one from AddFields.
            Assert.Equal("a=1&b=x+y%26z", await content.ReadAsStringAsync());

            // Null arguments to AddFields and AddFiles are accepted, and with nothing added the
            // content has an empty body.
            var empty = new HttpContentBuiler().AddFields(null).AddFiles(null).GetContent();
            Assert.Empty(await empty.ReadAsByteArrayAsync());
        }

        [Fact]
        public async Task FilesGoMultipartBesideTheFields()
        {
            // Adding any file switches the content to multipart. The field with a null value is
            // left out entirely.
            var content = new HttpContentBuiler()
                .AddField("title", "Hello")
                .AddField("skipped", null)
                .AddFile("first", "a.txt", Encoding.UTF8.GetBytes("alpha"))
                .AddFile("second", "b.bin", new MemoryStream(new byte[] { 1, 2, 3 }))
                .GetContent();
            Assert.Equal("multipart/form-data", content.Headers.ContentType.MediaType);

            // Read back as a server would.
            var parts = (await content.ReadAsMultipartAsync()).Contents;
            // File parts come first, in the order they were added, then the fields, so 'title' is
            // last even though it was added first.
            Assert.Equal(new[] { "first", "second", "title" }, parts.Select(x => x.Headers.ContentDisposition.Name));
            Assert.Equal("a.txt", parts[0].Headers.ContentDisposition.FileName);
            Assert.Equal("alpha", await parts[0].ReadAsStringAsync());
            Assert.Equal("b.bin", parts[1].Headers.ContentDisposition.FileName);
            Assert.Equal(new byte[] { 1, 2, 3 }, await parts[1].ReadAsByteArrayAsync());
            Assert.Null(parts[2].Headers.ContentDisposition.FileName);
            Assert.Equal("Hello", await parts[2].ReadAsStringAsync());
        }
    }
}
