using System;
using mshtml;
using Caldelin;

namespace TIP.Types
{
    public class InlineResource
    {
        private bool isAttached_ = false;
        private string originalSrc_;
        private string originalSrcFQ_;
        private string localSrc_;
        private string localPath_;
        private string filename_;

        private InlineResource()
        {
        }

        public InlineResource(string originalSrc, UrlWrapper url)
        {
            this.originalSrc_ = originalSrc;

            if (url != null)
            {
                this.originalSrcFQ_ = url.FullyQualify(originalSrc);
            }
            else
            {
                this.originalSrcFQ_ = originalSrc;
            }
        }

        public InlineResource(string localPath)
        {
            this.localPath_ = localPath;
            this.originalSrc_ = this.originalSrcFQ_ = this.LocalSrc;
        }

        public string OriginalFilename
        {
            get
            {
                if (filename_ == null)
                {
                    filename_ = StripFilePath(OriginalSrcFQ);
                }
                return filename_;
            }
        }

        public string FileName
        {
            get
            {
                return UrlWrapper.HexDecode(OriginalFilename);
            }
        }

        private static char[] SLASHES = new char[] { '/', '\\' };
        string StripFilePath(string path)
        {
            int qpos = path.IndexOf('?');
            if (qpos != -1)
            {
                path = path.Substring(0, qpos);
            }

            int idx = path.LastIndexOfAny(SLASHES);
            if (idx == -1)
            {
                return "unknown";
            }
            else
            {
                return path.Substring(idx + 1);
            }
        }

        public string OriginalSrc { get { return this.originalSrc_; } }
        public string OriginalSrcFQ { get { return this.originalSrcFQ_; } }
        public string LocalSrc 
        { 
            get 
            {
                // Built once, so setting LocalPath after the first read does not change LocalSrc.
                if ((localSrc_ == null) && (localPath_ != null))
                {
                    localSrc_ = localPath_;
                    // Only once OriginalFilename has been read, the path's last FileName.Length
                    // characters are swapped for OriginalFilename. For example, a 20-character
                    // path whose FileName is 7 characters keeps its first 13 characters.
                    if (this.filename_ != null)
                    {
                        localSrc_ = localSrc_.Substring(0, localSrc_.Length - FileName.Length) + OriginalFilename;
                    }

                    localSrc_ = "file:///" + localSrc_;
                }
                return localSrc_;
            }
        }
        public string LocalPath 
        { 
            get
            {
                return localPath_;
            }
            set
            {
                localPath_ = value;
            }
        }

        public bool IsStoredLocally { get { return localPath_ != null; } }

        public bool IsAttached
        {
            get
            {
                return isAttached_;
            }
            set
            {
                isAttached_ = value;
            }
        }

        public override bool Equals(object other)
        {
            try
            {
                // A null argument throws on member access and a different type fails the cast.
                // Both are caught and give false.
                return ((InlineResource)other).OriginalSrcFQ == this.OriginalSrcFQ;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return this.OriginalSrcFQ.GetHashCode();
        }

        public static string GetSrcAttribute(IHTMLElement elm)
        {
            try
            {
                // An exception from getAttribute, or a value that isn't a string, gives null.
                return (string)elm.getAttribute("src", 0);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
