using System;
using IfacesEnumsStructsClasses;

namespace TIP.Cleaning {
    public partial class CleanHtml {
        /// <summary>
        /// Downloads each image of the document that lives on the web into the publish context's
        /// temporary files, attaches the file and points the image's src at it, written as the
        /// file:/// url that the server API replaces with the uploaded attachment on publish.
        /// Images already on disk are left alone, and an image that fails to download keeps its
        /// src. Stops when the progress display is cancelled.
        /// </summary>
        public void DownloadImages() {
            IHTMLElementCollection images = ((IHTMLElement2)browser.Doc.body).getElementsByTagName("img");
            this.Progress.Progress2.Minimum = 0;
            this.Progress.Progress2.Maximum = images.length;
            this.Progress.Progress2.Value = 0;
            this.Progress.Progress2.SetText("Downloading Images:", browser.PCTX.FrameUrl, "");
            foreach (IHTMLElement img in images) {
                if (this.Progress.Cancelled) {
                    break;
                }
                this.Progress.Progress2.Increment(1);
                string src = img.getAttribute("src", 0) as string;
                if (src == null) {
                    continue;
                }
                if (src.IndexOf("://") == -1) {
                    src = browser.PCTX.FullyQualify(src);
                }
                if (!src.StartsWith("http")) {
                    continue;
                }
                try {
                    string path = this.ImageDownloader.Download(src, browser.PCTX.FrameUrl);
                    if (path != null) {
                        browser.AttachmentControl.Attachments.Add(path, Caldelin.Types.AttachmentSource.Embedded);
                        img.setAttribute("src", "file:///" + path.Replace("\\", "/").Replace(" ", "%20"), 0);
                    }
                } catch (Exception e) {
                    Caldelin.DebugLog.Write("Image " + src + " was not downloaded: " + e.Message);
                }
            }
        }
    }
}
