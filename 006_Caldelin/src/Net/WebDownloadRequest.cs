using System.IO;
using System.Net;
using Caldelin.IO;

namespace Caldelin.Net {
    public delegate void DownloadProgressHandler(WebDownloadRequest req, WebDownloadResponse res, long numBytes, long totalBytes);
    public delegate void DownloadCompleteHandler(WebDownloadRequest req, WebDownloadResponse res, long totalBytes);

    /// <summary>
    /// Downloads one URL: GetResponse reads the headers, Download copies the body to an output,
    /// reporting progress as it goes. totalBytes is -1 when the server does not say.
    /// </summary>
    public class WebDownloadRequest {
        const int BUFFER_SIZE = 8192;

        string url_;
        string referer_;
        WebDownloadResponse response_ = null;
        bool cancelled_ = false;

        public event DownloadProgressHandler DownloadProgress;
        public event DownloadCompleteHandler DownloadComplete;

        public WebDownloadRequest(string url, string referer) {
            url_ = url;
            referer_ = referer;
        }

        public string Url {
            get { return url_; }
        }

        public WebDownloadResponse GetResponse() {
            if (response_ == null) {
                WebRequest request = WebRequest.Create(url_);
                HttpWebRequest http = request as HttpWebRequest;
                if (http != null) {
                    http.Referer = referer_;
                }
                response_ = new WebDownloadResponse(request.GetResponse());
            }
            return response_;
        }

        public void Download(Stream output) {
            Download(new StreamWrapper(output));
        }

        /// <summary>
        /// Progress is reported once with 0 bytes before anything is written, then after each
        /// block. The output is flushed before DownloadComplete is raised; it is not closed.
        /// </summary>
        public void Download(IByteStream output) {
            WebDownloadResponse res = GetResponse();
            long total = res.WebResponse.ContentLength;
            long count = 0;
            byte[] buffer = new byte[BUFFER_SIZE];

            if (DownloadProgress != null) DownloadProgress(this, res, 0, total);
            using (Stream input = res.WebResponse.GetResponseStream()) {
                int n;
                while (!cancelled_ && (n = input.Read(buffer, 0, buffer.Length)) > 0) {
                    output.Write(buffer, 0, n);
                    count += n;
                    if (DownloadProgress != null) DownloadProgress(this, res, count, total);
                }
            }
            res.WebResponse.Close();
            output.Flush();
            if (DownloadComplete != null) DownloadComplete(this, res, count);
        }

        /// <summary>
        /// Stops a running Download after the block being read.
        /// </summary>
        public void Cancel() {
            cancelled_ = true;
        }
    }
}
