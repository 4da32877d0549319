/*
 * Runs the legacy HTTP client against a real HttpListener on a loopback port, started in the
 * constructor with a background Serve loop that answers a fixed set of paths. Each test gets its
 * own instance and so its own listener. Dispose closes the listener, which makes the pending
 * GetContextAsync throw and ends the loop. The paths cover a charset in the header, in either form
 * of HTML meta tag, or nowhere, a form echo, a binary body, a missing page and a missing page
 * whose body trickles in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Obmevia.Libraries.Common.Collections;
using Obmevia.Libraries.Common.Loggers;
using Xunit;
using LegacyHttpClient = Obmevia.Libraries.Net.HttpClient;

namespace Obmevia.Libraries.Tests.Net
{
    public class LegacyHttpClientTests : IDisposable
    {
        /// <summary>
        /// A non-ASCII letter, so a wrong charset choice changes the decoded text.
        /// </summary>
        private const string Cafe = "café";
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _root;
        /// <summary>
        /// Serve sets this only when writing the slow 404 body fails, that is, when the client has
        /// closed the connection early.
        /// </summary>
        private readonly ManualResetEventSlim _slowPageLeft = new ManualResetEventSlim();

        public LegacyHttpClientTests()
        {
            _root = "http://127.0.0.1:" + FreePort() + "/";
            _listener.Prefixes.Add(_root);
            _listener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        /// <summary>
        /// Binding to port 0 lets the system pick an unused port, which is read back and released.
        /// The refused-connection test also uses this to get a port nothing listens on.
        /// </summary>
        private static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        // Answers each path with a content type and a body, as a page would.
        private async Task Serve()
        {
            var latin1 = Encoding.Latin1;
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // The listener has been closed, so the loop stops.
                    return;
                }
                var response = context.Response;
                byte[] body;
                switch (context.Request.Url.AbsolutePath)
                {
                    case "/header":
                        response.ContentType = "text/plain; charset=iso-8859-1";
                        body = latin1.GetBytes(Cafe);
                        break;
                    case "/meta":
                        response.ContentType = "text/html";
                        body = latin1.GetBytes("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=iso-8859-1\"></head>" + Cafe + "</html>");
                        break;
                    case "/charset":
                        response.ContentType = "text/html";
                        body = latin1.GetBytes("<html><head><meta charset=\"iso-8859-1\"></head>" + Cafe + "</html>");
                        break;
                    case "/plain":
                        response.ContentType = "text/plain";
                        body = latin1.GetBytes(Cafe);
                        break;
                    case "/echo":
                        response.ContentType = "text/plain; charset=utf-8";
                        var text = new StreamReader(context.Request.InputStream).ReadToEnd();
                        body = Encoding.UTF8.GetBytes(context.Request.HttpMethod + " " + context.Request.ContentType + " " + text);
                        break;
                    case "/image":
                        response.ContentType = "image/png";
                        body = new byte[] { 137, 80, 78, 71 };
                        break;
                    case "/slow-missing":
                        // A missing page whose body comes slowly: the client that leaves it closes the connection.
                        response.StatusCode = 404;
                        // A declared length of 500 bytes, written one per 20 ms, keeps the body
                        // going for about ten seconds. That is longer than the test's five-second
                        // wait, so the wait only succeeds if the client abandons the page.
                        response.ContentLength64 = 500;
                        try
                        {
                            for (var i = 0; i < 500; i++)
                            {
                                response.OutputStream.Write(new byte[1], 0, 1);
                                await Task.Delay(20);
                            }
                        }
                        catch (Exception)
                        {
                            _slowPageLeft.Set();
                        }
                        // Skips the shared write and Close below, since this branch has sent its
                        // own body.
                        continue;
                    default:
                        response.StatusCode = 404;
                        body = new byte[0];
                        break;
                }
                response.OutputStream.Write(body, 0, body.Length);
                response.Close();
            }
        }

        [Fact]
        public void GetDecodesByTheHeaderThenTheMetaThenTheDefault()
        {
            var client = new LegacyHttpClient();
            // The header names iso-8859-1, so the one-byte é decodes back to 'café'.
            Assert.Equal(Cafe, client.Get(_root + "header"));
            // ContentType keeps the full header value of the last response, parameters included.
            Assert.Equal("text/plain; charset=iso-8859-1", client.ContentType);
            // With only text/html in the header, the charset comes from the meta tag, whether it
            // is given as http-equiv content or as a charset attribute.
            Assert.Contains("</head>" + Cafe, client.Get(_root + "meta"));
            Assert.Contains("</head>" + Cafe, client.Get(_root + "charset"));
            // With no charset anywhere, the default encoding is used. It cannot read the lone
            // Latin-1 byte for é and yields the replacement character.
            Assert.Equal("caf\uFFFD", client.Get(_root + "plain"));

            client.DefaultEncoding = Encoding.Latin1;
            Assert.Equal(Cafe, client.Get(_root + "plain"));
        }

        [Fact]
        public void PostSendsTheFormUrlEncoded()
        {
            // The echo returns method, content type and body. The ë goes out as its UTF-8 bytes in
            // lower-case hex (%c3%ab), spaces as '+' and '&' as %26.
            var form = new AA<string> { { "name", "Zoë & co" }, { "n", "1" } };
            Assert.Equal("POST application/x-www-form-urlencoded name=Zo%c3%ab+%26+co&n=1",
                new LegacyHttpClient().Post(_root + "echo", form));
        }

        [Fact]
        public void BytesAndStreamsComeWithTheirContentType()
        {
            var client = new LegacyHttpClient();
            string contentType;
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, client.GetBytes(_root + "image", out contentType));
            Assert.Equal("image/png", contentType);

            using (var stream = client.GetStream(_root + "image", out contentType))
            {
                var buffer = new MemoryStream();
                stream.CopyTo(buffer);
                Assert.Equal(4, buffer.Length);
            }
            Assert.Equal("image/png", contentType);

            // A 404 gives null instead of throwing, and the out content type is null as well.
            Assert.Null(client.Get(_root + "missing"));
            Assert.Null(client.GetBytes(_root + "missing", out contentType));
            Assert.Null(contentType);

            // Get must return null for the slow 404 without reading its whole body. The wait
            // confirms that the server saw the connection close within five seconds.
            Assert.Null(client.Get(_root + "slow-missing"));
            Assert.True(_slowPageLeft.Wait(TimeSpan.FromSeconds(5)));
        }

        /// <summary>
        /// Records every message in order, ignoring the level, so the client's log lines can be
        /// compared exactly.
        /// </summary>
        private class ListLogger : ILogger
        {
            public readonly List<string> Messages = new List<string>();

            public void Log(string message, LogLevel level = LogLevel.Message)
            {
                Messages.Add(message);
            }
        }

        [Fact]
        public void ARefusedConnectionIsTriedAgainThenThrows()
        {
            var logger = new ListLogger();
            // RetryTimes = 2 means three attempts in all: the first GET and two retries, each
            // logged. After that, the WebException reaches the caller.
            var client = new LegacyHttpClient { RetryTimes = 2, Logger = logger };
            // A port that was just released and has no listener, so every connection attempt is
            // refused.
            var url = "http://127.0.0.1:" + FreePort() + "/";

            Assert.Throws<WebException>(() => client.Get(url));
            Assert.Equal(new[] { "HTTP: GET " + url, "HTTP: GET " + url + " RETRY 1", "HTTP: GET " + url + " RETRY 2" }, logger.Messages);
        }
    }
}
