using System.Net;
using System.Net.Mime;
using System.Text;

namespace Caldelin.Net {
    /// <summary>
    /// The answer to a WebDownloadRequest, before its body is read.
    /// </summary>
    public class WebDownloadResponse {
        WebResponse response_;

        public WebDownloadResponse(WebResponse response) {
            response_ = response;
        }

        public WebResponse WebResponse {
            get { return response_; }
        }

        /// <summary>
        /// The charset named in the content type; throws when there is none or it is unknown.
        /// </summary>
        public Encoding Encoding {
            get { return Encoding.GetEncoding(new ContentType(response_.ContentType).CharSet); }
        }
    }
}
