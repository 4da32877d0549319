/*
 * Wraps one HTTP response for display. It exposes the header block as text, the body as a string,
 * and a highlighting name taken from the content type or, failing that, the attachment file name.
 * Headers are serialized once through a non-public HttpMessageContent method and cached. Body
 * reads the content again on every access.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Obmevia.Libraries.Common.Resharper;

namespace HttpInvoker
{
    internal class ResponseView : INotifyPropertyChanged
    {
        /// <summary>
        /// Looked up by name once for all instances, because the method is non-public and cannot be
        /// called directly.
        /// </summary>
        private static readonly MethodInfo SerializeHeader = typeof (HttpMessageContent)
            .GetMethod("SerializeHeader", BindingFlags.NonPublic | BindingFlags.Instance);

        private readonly HttpResponseMessage _response;
        private string _headerText;

        public ResponseView(HttpResponseMessage response)
        {
            _response = response;
        }

        private static string PopulateHeaders(HttpResponseMessage message)
        {
            var content = new HttpMessageContent(message);
            // The method takes no arguments and returns the status line and headers as bytes,
            // which are decoded as UTF-8.
            var bytes = (byte[]) SerializeHeader.Invoke(content, new object[0]);
            return Encoding.UTF8.GetString(bytes);
        }

        public string Headers
        {
            // Computed on first read and kept, since the wrapped response never changes.
            get { return _headerText ?? (_headerText = PopulateHeaders(_response)); }
        }

        public string Body
        {
            // Result blocks the calling thread until the whole content has been read as a string.
            get { return _response.Content.ReadAsStringAsync().Result; }
        }

        public string BodyHighlighting
        {
            get
            {
                // A response with no content gets no highlighting.
                var headers = _response.Content?.Headers;
                if (headers == null)
                    return null;
                var contentType = headers.ContentType;
                if (contentType != null)
                {
                    var mediaType = contentType.MediaType;
                    // Media types are compared exactly. For example, "application/atom+xml"
                    // matches no case, then ends with "+xml" and yields XML.
                    switch (mediaType)
                    {
                        case "text/html":
                        case "application/xhtml":
                            return "HTML";
                        case "text/xml":
                        case "application/xml":
                            return "XML";
                        case "application/json":
                        case "application/x-javascript":
                        case "text/javascript":
                        case "text/ecmascript":
                        case "application/ecmascript":
                            return "JavaScript";
                        case "text/css":
                            return "CSS";
                        default:
                            if (mediaType.EndsWith("+xml"))
                                return "XML";
                            break;
                    }
                }

                // Reached only when the content type is missing or unmatched. A quoted name such
                // as "\"data.json\"" becomes data.json, which gives .json and JavaScript.
                var fileName = headers.ContentDisposition?.FileName?.Trim('"');
                if (fileName != null)
                {
                    var extension = Path.GetExtension(fileName);
                    // Lower-casing lets ".JSON" match. A name with no extension gives an empty
                    // string and falls through to null.
                    switch (extension.ToLowerInvariant())
                    {
                        case ".htm":
                        case ".html":
                            return "HTML";
                        case ".xml":
                            return "XML";
                        case ".js":
                        case ".json":
                            return "JavaScript";
                        case ".css":
                            return "CSS";
                    }
                }

                return null;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
