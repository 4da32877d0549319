/*
 * Fetches a URL by GET or form-encoded POST through HttpWebRequest and returns the body as bytes,
 * as a string decoded by a detected charset, or as the open response stream. Each public call
 * stores its verb, URL and form data in fields and clears the cancel flag. The request then runs
 * through GetString, GetBytes, GetStream(ref) and CreateRequest, all of which read those shared
 * fields. After each successful response the URL and headers are also kept in fields, so the next
 * request sends the previous URL as Referer and ContentType reports the last response. Because
 * per-request state lives in fields, one call must finish before the next starts on the same
 * instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Obmevia.Libraries.Common;
using Obmevia.Libraries.Common.Collections;
using Obmevia.Libraries.Common.Loggers;

namespace Obmevia.Libraries.Net
{
    [Serializable]
    [Obsolete("User System.Net.Http.HttpClient insead.")]
    public class HttpClient
    {
        /// <summary>
        /// Starts as NullLogger so Log never needs a null check; the Logger setter maps null back
        /// to it.
        /// </summary>
        private ILogger _logger = NullLogger.Instance;
        /// <summary>
        /// Used for the POST body so that no byte order mark is written in front of the first form
        /// field.
        /// </summary>
        private readonly Encoding UTF8WithoutBOM = new UTF8Encoding(false);

        public HttpClient()
        {
            Cookies = new CookieContainer();
            // Sent as the Accept-Language header on every request.
            DefaultLanguage = "zh-cn,zh;q=0.5";
            // Used when neither the response header nor the body names a charset, or when the
            // named charset is unknown.
            DefaultEncoding = System.Text.Encoding.UTF8;
            Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
            UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64; rv:5.0) Gecko/20100101 Firefox/5.0";
        }

        public string UserAgent
        {
            get { return _userAgent; }
            set { _userAgent = value; }
        }

        public string Accept
        {
            get { return _accept; }
            set { _accept = value; }
        }

        public Encoding DefaultEncoding
        {
            get { return _defaultEncoding; }
            set { _defaultEncoding = value; }
        }

        public string DefaultLanguage
        {
            get { return _defaultLanguage; }
            set { _defaultLanguage = value; }
        }

        public CookieContainer Cookies
        {
            get { return _cookies; }
            set { _cookies = value; }
        }

        public WebProxy Proxy
        {
            get { return _proxy; }
            set { _proxy = value; }
        }

        /// <summary>
        /// Retries allowed after the first failure, counted across connection and read errors
        /// together. The default 0 gives a single attempt. With 2, the third failure makes retried
        /// 3 &gt; 2, so the exception is rethrown. Any negative value retries without limit.
        /// </summary>
        public int RetryTimes
        {
            get { return _retryTimes; }
            set { _retryTimes = value; }
        }

        /// <summary>
        /// At zero, the default, a failed attempt is retried immediately without logging.
        /// </summary>
        public TimeSpan SleepBeforeRetry
        {
            get { return _sleepBeforeRetry; }
            set { _sleepBeforeRetry = value; }
        }

        /// <summary>
        /// Reads the headers stored by the last successful GetStream(ref).
        /// </summary>
        public string ContentType
        {
            get { return _responseHeaders["Content-Type"]; }
        }

        public ILogger Logger
        {
            get { return this._logger; }
            set { this._logger = value ?? NullLogger.Instance; }
        }

        /// <summary>
        /// Only sets the flag; the running call returns null at its next check, but a blocking
        /// GetResponse or Read is not interrupted. The next Get, Post, GetBytes or GetStream clears
        /// the flag again.
        /// </summary>
        public void Cancel()
        {
            _cancel = true;
        }

        /// <summary>
        /// Returns null when the server answers 404 or the call is cancelled.
        /// </summary>
        public string Get(string url)
        {
            if (url == null) throw new ArgumentNullException("url");

            _method = HttpVerb.GET;
            _url = url;
            _data = null;
            _cancel = false;
            return GetString();
        }

        /// <summary>
        /// The data is sent as an application/x-www-form-urlencoded body built in CreateRequest.
        /// </summary>
        public string Post(string url, AA<string> data)
        {
            if (url == null) throw new ArgumentNullException("url");

            _method = HttpVerb.POST;
            _url = url;
            _data = data;
            _cancel = false;
            return GetString();
        }

        public byte[] GetBytes(string url)
        {
            string type;
            return GetBytes(url, out type);
        }

        public byte[] GetBytes(string url, out string contentType)
        {
            if (url == null) throw new ArgumentNullException("url");

            contentType = null;
            _method = HttpVerb.GET;
            _url = url;
            _data = null;
            _cancel = false;
            byte[] result = GetBytes();
            if (result != null)
                contentType = _responseHeaders["Content-Type"];
            return result;
        }

        public Stream GetStream(string url)
        {
            string type;
            return GetStream(url, out type);
        }

        /// <summary>
        /// The caller owns the returned stream and must dispose it. Here only request failures are
        /// retried, because the body is not read.
        /// </summary>
        public Stream GetStream(string url, out string contentType)
        {
            if (url == null) throw new ArgumentNullException("url");

            contentType = null;
            _method = HttpVerb.GET;
            _url = url;
            _data = null;
            _cancel = false;
            int retryCount = 0;
            Stream result = GetStream(ref retryCount);
            if (result != null)
                contentType = _responseHeaders["Content-Type"];
            return result;
        }

        /// <summary>
        /// The charset is taken from the Content-Type header first, then sniffed from the body,
        /// then DefaultEncoding is used. Encoding.GetEncoding throws ArgumentException for an
        /// unknown name, which also falls back to DefaultEncoding.
        /// </summary>
        private string GetString()
        {
            byte[] data = GetBytes();
            if (data == null) return null;
            string encodingString = GetEncodingFromHeaders() ?? GetEncodingFromBody(data);
            Encoding encoding;
            if (encodingString == null)
                encoding = DefaultEncoding;
            else
            {
                try
                {
                    encoding = Encoding.GetEncoding(encodingString);
                }
                catch (ArgumentException)
                {
                    encoding = DefaultEncoding;
                }
            }
            return encoding.GetString(data);
        }

        private string GetEncodingFromHeaders()
        {
            string encodingStringFromHeaders = null;
            string contentType = _responseHeaders["Content-Type"];
            if (contentType != null)
            {
                // 8 is the length of "charset=". Everything after it up to the end is taken, so
                // "text/html; charset=gbk" gives "gbk".
                int charsetIndex = contentType.IndexOf("charset=", StringComparison.Ordinal);
                if (charsetIndex != -1)
                    encodingStringFromHeaders = contentType.Substring(charsetIndex + 8);
            }
            return encodingStringFromHeaders;
        }

        private string GetEncodingFromBody(byte[] data)
        {
            string encodingStringFromCharset = null;
            //使用ASCII编码转换，不影响查找charset
            string text = Encoding.ASCII.GetString(data);
            int charsetIndex = text.IndexOf("charset=", StringComparison.Ordinal);
            if (charsetIndex != -1)
            {
                // The search starts one character past the start of the value, so a quote right
                // after "charset=" is not taken as the end. For <meta charset="utf-8"> the
                // substring is "utf-8" with its quotes, and Trim removes them. For charset=gb2312"
                // it gives gb2312 followed by a quote, which Trim also strips. Math.Min keeps the
                // start index inside the text when "charset=" sits at its end.
                int endIndex = text.IndexOf("\"", Math.Min(charsetIndex + 9, text.Length), StringComparison.Ordinal);
                if (endIndex != -1)
                {
                    int beginIndex = charsetIndex + 8;
                    encodingStringFromCharset = text.Substring(beginIndex, endIndex - beginIndex + 1);
                    char[] REMOVE_LAST_CHAR = { '>', '"' };
                    encodingStringFromCharset = encodingStringFromCharset.Trim(REMOVE_LAST_CHAR);
                }
            }
            return encodingStringFromCharset;
        }

        /// <summary>
        /// Reads the whole body in 256-byte chunks. An IOException while reading restarts the whole
        /// request and adds to the same retried counter that GetStream(ref) increments.
        /// </summary>
        private byte[] GetBytes()
        {
            int retried = 0;
            while (true)
            {
                if (_cancel) return null;
                try
                {
                    // The using block disposes the response stream on every early return as well.
                    using (Stream stream = GetStream(ref retried))
                    {
                        if (_cancel) return null;
                        if (stream != null)
                        {
                            using (MemoryStream baos = new MemoryStream())
                            {
                                byte[] buffer = new byte[256];
                                if (_cancel) return null;
                                int length = stream.Read(buffer, 0, buffer.Length);
                                while (length > 0)
                                {
                                    if (_cancel) return null;
                                    baos.Write(buffer, 0, length);
                                    length = stream.Read(buffer, 0, buffer.Length);
                                }
                                return baos.ToArray();
                            }
                        }
                        return null;
                    }
                }
                catch (IOException e)
                {
                    if (_cancel) return null;
                    retried++;
                    if (RetryTimes >= 0 && retried > RetryTimes)
                        throw;
                    if (SleepBeforeRetry > TimeSpan.Zero)
                    {
                        if (_cancel) return null;
                        Log("Error: {0}, Sleeping for {1}", e.Message, SleepBeforeRetry);
                        Thread.Sleep(SleepBeforeRetry);
                        Log("Retry: {0}", retried);
                    }
                }
            }
        }

        /// <summary>
        /// retried is passed by reference so that failures counted here and in GetBytes share one
        /// limit, and the log line shows the retry number.
        /// </summary>
        private Stream GetStream(ref int retried)
        {
            while (true)
            {
                if (_cancel) return null;
                try
                {
                    HttpWebRequest request = CreateRequest();
                    if (_cancel) return null;
                    Log("HTTP: {0} {1}" + (retried == 0 ? "" : " RETRY {2}"), _method, _url, retried);
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    if (_cancel) return null;
                    Stream result = response.GetResponseStream();
                    if (_cancel) return null;
                    // These are stored only after a response arrives, so a failed request leaves
                    // the previous Referer and headers in place.
                    _referrer = _url;
                    _responseHeaders = response.Headers;
                    return result;
                }
                catch (WebException e)
                {
                    if (_cancel) return null;
                    //忽略404
                    if (e.Status == WebExceptionStatus.ProtocolError
                        && ((HttpWebResponse)e.Response).StatusCode == HttpStatusCode.NotFound)
                    {
                        Log("404 Not Found");
                        e.Response.Close();
                        return null;
                    }
                    retried++;
                    if (RetryTimes >= 0 && retried > RetryTimes)
                        throw;
                    // Closes the error response before the next attempt.
                    if (e.Response != null)
                        e.Response.Close();
                    if (SleepBeforeRetry > TimeSpan.Zero)
                    {
                        Log("Error: {0}, Sleeping for {1}", e.Status, SleepBeforeRetry);
                        Thread.Sleep(SleepBeforeRetry);
                    }
                }
            }
        }

        /// <summary>
        /// On the first request the overridable Initalize hook runs once. The _url and _method
        /// values are saved and restored around it, so a subclass hook that issues its own Get or
        /// Post does not change the pending request. _initialized is set before the call so such a
        /// nested request does not run the hook again.
        /// </summary>
        private HttpWebRequest CreateRequest()
        {
            if (!_initialized)
            {
                string url = _url;
                HttpVerb verb = _method;
                _initialized = true;
                Initalize();
                _url = url;
                _method = verb;
            }

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url);
            request.Headers.Add("Accept-Language", DefaultLanguage);
            request.Accept = Accept;
            request.UserAgent = UserAgent;
            request.KeepAlive = false;
            request.AllowAutoRedirect = true;
            request.CookieContainer = Cookies;
            request.Proxy = _proxy;
            if (!String.IsNullOrEmpty(_referrer))
                request.Referer = _referrer;

            // Each pair is written as key=value joined by &, with both sides encoded by
            // HttpUtility.UrlEncode. For example, a=1 and b="x y" becomes "a=1&b=x+y". With null
            // data the body is empty but the content type is still set.
            if (_method == HttpVerb.POST)
            {
                request.Method = "POST";

                using (MemoryStream ms = new MemoryStream())
                {
                    request.ContentType = "application/x-www-form-urlencoded";
                    if (_data != null)
                    {
                        StreamWriter streamWriter = new StreamWriter(ms, UTF8WithoutBOM);
                        // The keys come from enumerating _data, and each value is read by indexing
                        // _data with its key.
                        List<string> keys = _data.ToList();
                        for (int i = 0; i < keys.Count; i++)
                        {
                            string parameter = keys[i];
                            string format = i == 0 ? "{0}={1}" : "&{0}={1}";
                            streamWriter.Write(format, HttpUtility.UrlEncode(parameter), HttpUtility.UrlEncode(_data[parameter]));
                        }
                        streamWriter.Flush();
                    }
                    using (Stream requestStream = request.GetRequestStream())
                        ms.WriteTo(requestStream);
                }
            }
            return request;
        }

        private void Log(string format, params object[] args)
        {
            _logger.Log(format.FormatWith(args), LogLevel.Debug);
        }

        /// <summary>
        /// Hook run once before the first request of this instance; the base version does nothing.
        /// </summary>
        protected virtual void Initalize()
        {
        }

        [Serializable]
        private enum HttpVerb
        {
            GET,
            POST,
        }

        /// <summary>
        /// The URL of the last successful request, sent as Referer on the next one.
        /// </summary>
        private string _referrer;
        private string _url;
        private HttpVerb _method;
        private AA<String> _data;
        private WebHeaderCollection _responseHeaders;
        private string _userAgent;
        private string _accept;
        private Encoding _defaultEncoding;
        private string _defaultLanguage;
        private CookieContainer _cookies;
        private WebProxy _proxy;
        private int _retryTimes;
        private TimeSpan _sleepBeforeRetry;
        /// <summary>
        /// Volatile so a Cancel made on another thread is seen by the loops.
        /// </summary>
        private volatile bool _cancel;

        /// <summary>
        /// Not serialized, so a deserialized copy runs Initalize again before its first request.
        /// </summary>
        [NonSerialized] private bool _initialized;
    }
}
