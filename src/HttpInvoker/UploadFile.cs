using System.IO;
using Obmevia.Libraries.Net;

namespace HttpInvoker
{
    /// <summary>
    ///     A file to upload, read into memory: the form field "file", the file's name and its bytes.
    /// </summary>
    internal class UploadFile : HttpContentFile
    {
        private UploadFile(string name, string fileName, byte[] fileData)
            : base(name, fileName, fileData)
        {
        }

        public static UploadFile FromFile(string path)
        {
            // The whole file is read into memory at once, and the form field name is always
            // "file".
            return new UploadFile("file", Path.GetFileName(path), File.ReadAllBytes(path));
        }
    }
}
