/*
 * Holds one file part for a multipart form: a required field name, an optional file name, and the
 * content as either a byte array or a stream.
 */
using System;
using System.IO;

namespace Obmevia.Libraries.Net
{
    public class HttpContentFile
    {
        private readonly string _name;
        private readonly string _fileName;
        private readonly byte[] _fileData;
        private readonly Stream _fileStream;

        public HttpContentFile(string name, string fileName, Stream fileStream)
            : this(fileName, null, fileStream, name)
        {
        }

        public HttpContentFile(string name, string fileName, byte[] fileData)
            : this(fileName, fileData, null, name)
        {
        }

        /// <summary>
        /// Its parameter order differs from the public constructors, which pass arguments by
        /// position. A null name is rejected, and the exception names "fileData" when both the byte
        /// array and the stream are null.
        /// </summary>
        private HttpContentFile(string fileName, byte[] fileData, Stream fileStream, string name)
        {
            if (name == null) throw new ArgumentNullException("name");
            if (fileData == null && fileStream == null) throw new ArgumentNullException("fileData");

            this._fileName = fileName;
            this._fileData = fileData;
            this._fileStream = fileStream;
            this._name = name;
        }

        public string Name
        {
            get { return this._name; }
        }

        public string FileName
        {
            get { return this._fileName; }
        }

        public byte[] FileData
        {
            get { return this._fileData; }
        }

        public Stream FileStream
        {
            get { return _fileStream; }
        }
    }
}
