/*
 * Collects form fields and files and turns them into one System.Net.Http content object. If any
 * file was added the result is multipart/form-data; if there are only fields it is URL-encoded; if
 * nothing was added it is an empty byte body. The Add methods return the builder so calls can be
 * chained.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace Obmevia.Libraries.Net
{
    public class HttpContentBuiler
    {
        /// <summary>
        /// Names and file names are wrapped in double quotes before being added, so the part
        /// headers carry values like name="file". A null file name stays null. Fields with a null
        /// value are skipped only in the multipart branch.
        /// </summary>
        public HttpContent GetContent()
        {
            if (_files.Count > 0)
            {
                MultipartFormDataContent form = new MultipartFormDataContent();
                foreach (HttpContentFile file in _files)
                {
                    string name = file.Name;
                    if (name != null) name = '"' + name + '"';
                    string filename = file.FileName;
                    if (filename != null) filename = '"' + filename + '"';
                    // FileData takes precedence; the stream is used only when no byte array was
                    // given.
                    if (file.FileData != null)
                        form.Add(new ByteArrayContent(file.FileData), name, filename);
                    else
                        form.Add(new StreamContent(file.FileStream), name, filename);
                }
                foreach (KeyValuePair<string, string> pair in _fields)
                {
                    if (pair.Value != null)
                    {
                        string name = pair.Key;
                        if (name != null) name = '"' + name + '"';
                        form.Add(new StringContent(pair.Value), name);
                    }
                }
                return form;
            }
            if (_fields.Count > 0)
                return new FormUrlEncodedContent(_fields);
            return new ByteArrayContent(new byte[0]);
        }

        public HttpContentBuiler AddField(string name, string value)
        {
            _fields.Add(new KeyValuePair<string, string>(name, value));
            return this;
        }

        public HttpContentBuiler AddField(KeyValuePair<string, string> pair)
        {
            _fields.Add(pair);
            return this;
        }

        /// <summary>
        /// Null is ignored; otherwise the pairs come from FormParameters.BuildParameterPairs.
        /// </summary>
        public HttpContentBuiler AddFields(object fields)
        {
            if (fields != null)
                AddFields(FormParameters.BuildParameterPairs(fields));
            return this;
        }

        public HttpContentBuiler AddFields(IEnumerable<KeyValuePair<string, string>> pairs)
        {
            if (pairs != null)
            {
                _fields.AddRange(pairs);
            }
            return this;
        }

        public HttpContentBuiler AddFile(string name, string filename, byte[] fileData)
        {
            _files.Add(new HttpContentFile(name, filename, fileData));
            return this;
        }

        public HttpContentBuiler AddFile(string name, string filename, Stream fileStream)
        {
            _files.Add(new HttpContentFile(name, filename, fileStream));
            return this;
        }

        public HttpContentBuiler AddFiles(IEnumerable<HttpContentFile> files)
        {
            if (files != null)
            {
                _files.AddRange(files);
            }
            return this;
        }

        /// <summary>
        /// Lists keep insertion order and allow duplicates, so the same field name can be sent more
        /// than once.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
        private readonly List<HttpContentFile> _files = new List<HttpContentFile>();
    }
}
