/*
 * Holds a request's list of files to upload, which starts empty and is never replaced.
 */
using System.Collections.Generic;

namespace HttpInvoker
{
    internal class RequestView
    {
        public RequestView()
        {
            Files = new List<UploadFile>();
        }

        public List<UploadFile> Files { get; private set; }
    }
}
