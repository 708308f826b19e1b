using System;
using System.IO;
using Caldelin.Net;
using Caldelin.Types;

namespace TIP.UI
{
    /// <summary>
    /// Downloads the images of a page into files of a TempFileSet, showing each download on the
    /// first meter of the progress display. Cancel on the display stops the file being read.
    /// </summary>
    public class HtmlImageDownloader
    {
        private IProgressDisplay progress_;
        private TempFileSet tempFiles_;
        private WebDownloadRequest currentRequest_ = null;

        public HtmlImageDownloader(IProgressDisplay progress, TempFileSet tempFiles)
        {
            progress_ = progress;
            tempFiles_ = tempFiles;
            progress_.Cancel += new CancelHandler(HandleCancel);
        }

        /// <summary>
        /// Returns the path of the downloaded file, named as the last part of the url's path, or
        /// null when the download was cancelled. Download errors are thrown to the caller.
        /// </summary>
        public string Download(string url, string referer)
        {
            string name = Path.GetFileName(new Uri(url).LocalPath);
            string path = tempFiles_.CreatePath(name != "" ? name : "image");

            progress_.Progress1.SetText("Downloading image:", url, "");
            currentRequest_ = new WebDownloadRequest(url, referer);
            currentRequest_.DownloadProgress += new DownloadProgressHandler(HandleDownloadProgress);
            using (FileStream output = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                currentRequest_.Download(output);
            }
            currentRequest_ = null;
            return progress_.Cancelled ? null : path;
        }

        private void HandleDownloadProgress(WebDownloadRequest req, WebDownloadResponse res, long numBytes, long totalBytes)
        {
            progress_.Progress1.Value = totalBytes > 0 ? (int)((numBytes * 100) / totalBytes) : 0;
            progress_.Progress1.SetText(null, null, Attachment.FormatByteSize(numBytes) +
                (totalBytes > 0 ? " of " + Attachment.FormatByteSize(totalBytes) : ""));
        }

        private void HandleCancel(EventArgs e)
        {
            WebDownloadRequest request = currentRequest_;
            if (request != null)
                request.Cancel();
        }
    }
}
