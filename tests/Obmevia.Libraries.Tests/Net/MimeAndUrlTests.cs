/*
 * Checks MimeTypeResolver lookups from its built-in list, a file and a reader, and the UrlBuilder
 * forms that join a base path, area, controller, action and query parameters into a Uri.
 */
using System.Configuration;
using System.IO;
using Obmevia.Libraries.Common.Collections;
using Obmevia.Libraries.Net;
using Obmevia.Libraries.Net.Mimes;
using Xunit;

namespace Obmevia.Libraries.Tests.Net
{
    public class MimeAndUrlTests
    {
        [Fact]
        public void MimeTypesResolveFromTheEmbeddedList()
        {
            var resolver = new MimeTypeResolver();
            // Extensions match with or without a leading dot and in any case. Unknown ones give
            // null, and GetExtension maps back to the extension without a dot.
            Assert.Equal("text/html", resolver.Resolve("html"));
            Assert.Equal("image/png", resolver.Resolve(".PNG"));
            Assert.Equal("application/pdf", resolver.Resolve(".pdf"));
            Assert.Null(resolver.Resolve(".nothing"));
            Assert.Equal("html", resolver.GetExtension("text/html"));
            Assert.Null(resolver.GetExtension("text/nothing"));
        }

        [Fact]
        public void MimeTypesResolveFromAFileOrAReader()
        {
            var path = Path.GetTempFileName();
            try
            {
                // Any root element name works. Attribute order does not matter either, as the
                // reader case below shows.
                File.WriteAllText(path, "<mimes><item ext=\"Foo\" type=\"text/foo\" /></mimes>");
                Assert.Equal("text/foo", new MimeTypeResolver(path).Resolve(".foo"));
            }
            finally
            {
                File.Delete(path);
            }

            var resolver = new MimeTypeResolver(new StringReader("<m><item type=\"a/b\" ext=\"ab\" /></m>"));
            Assert.Equal("a/b", resolver.Resolve("AB"));
            Assert.Equal("ab", resolver.GetExtension("a/b"));
            // An item missing either ext or type makes the constructor throw
            // ConfigurationErrorsException.
            Assert.Throws<ConfigurationErrorsException>(() => new MimeTypeResolver(new StringReader("<m><item type=\"a/b\" /></m>")));
            Assert.Throws<ConfigurationErrorsException>(() => new MimeTypeResolver(new StringReader("<m><item ext=\"ab\" /></m>")));
        }

        [Fact]
        public void MvcUrlsAreBuiltInEachForm()
        {
            var parameters = new AA<string> { { "id", "5" }, { "q", "green tea&milk" } };
            // A trailing slash on the base is not doubled. A null base gives a relative URL, and
            // an empty action still leaves the slash after the controller.
            Assert.Equal("/app/Home/Index", UrlBuilder.BuildMvcUrl("/app/", "Home", "Index").OriginalString);
            Assert.Equal("/app/Home/Index", UrlBuilder.BuildMvcUrl("/app", "Home", "Index").OriginalString);
            Assert.Equal("Home/", UrlBuilder.BuildMvcUrl(null, "Home", "").OriginalString);
            // Query values are escaped with %20 for spaces and %26 for '&', not the '+' of form
            // encoding. The slash inside the controller argument is kept.
            Assert.Equal("/app/admin/Users/Edit?id=5&q=green%20tea%26milk",
                UrlBuilder.BuildMvcUrl("/app", "admin/Users", "Edit", parameters).OriginalString);
            Assert.Equal("http://host/admin/Users/Edit",
                UrlBuilder.BuildMvcUrl("http://host/", "admin", "Users", "Edit").OriginalString);
            // In this form a null area is skipped and each segment is escaped, so the slash in
            // 'a/b' becomes %2F and spaces become %20.
            Assert.Equal("/my%20app/a%2Fb/c%20d", UrlBuilder.BuildMvcUrl("/my app", null, "a/b", "c d", null).OriginalString);

            Assert.Equal("id=5&q=green%20tea%26milk", UrlBuilder.BuildUrlParameters(parameters));
            // An empty or a null parameter set both give an empty string.
            Assert.Equal("", UrlBuilder.BuildUrlParameters(new AA<string>()));
            Assert.Equal("", UrlBuilder.BuildUrlParameters(null));
        }
    }
}
