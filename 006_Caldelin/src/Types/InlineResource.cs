/*
 * Describes one resource referenced by an HTML src attribute: either an original URL qualified
 * against the page's UrlWrapper, or a local file path that also serves as its source. Equality and
 * hashing both use OriginalSrcFQ, so resources with the same qualified source match in hash-based
 * collections. File names come from the qualified source with its query and path removed.
 */
using System;

using Caldelin.Net;

using mshtml;

namespace Caldelin.Types
{
	public class InlineResource
	{
		private bool isAttached_ = false;
		private string originalSrc_ = null;
		private string originalSrcFQ_ = null;
		private string localSrc_ = null;
		private string localPath_ = null;
		private string filename_ = null;

		private InlineResource ()
		{
		}

		public InlineResource (string originalSrc, UrlWrapper url)
		{
			originalSrc_ = originalSrc;
			// With no url the source is kept as given.
			originalSrcFQ_ = url != null ? url.FullyQualify(originalSrc) : originalSrc;
		}

		public InlineResource(string localPath)
		{
			localPath_ = localPath;
			originalSrc_ = originalSrcFQ_ = LocalSrc;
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

		static char[] SLASHES = new char[] {'/', '\\'};
		private string StripFilePath(string path) 
		{
			int idx = path.IndexOf('?');
			if(idx != -1) {
				path = path.Substring(0, idx);
			}

			int slash = path.LastIndexOfAny(SLASHES);
            return slash != -1 ? path.Substring(slash+1) : "unknown";
		}

		public string OriginalSrc
		{
			get { return originalSrc_; }
		}

		public string OriginalSrcFQ
		{
			get { return originalSrcFQ_; }
		}

		public string LocalSrc
		{
			get
			{
				if (localSrc_ == null && localPath_ != null)
				{
					localSrc_ = localPath_;

					if(filename_ != null) {
						// Swaps the trailing decoded name, measured by FileName's length, for the
						// undecoded OriginalFilename.
						localSrc_ = localSrc_.Substring(0, localSrc_.Length-FileName.Length) + OriginalFilename;
					}
					localSrc_ = "file:///"+localSrc_;
				}

				return localSrc_;
			}
		}

		public string LocalPath
		{
			get { return localPath_; }
			set { localPath_ = value; }
		}

		public bool IsStoredLocally
		{
			get { return localPath_ != null; }
		}

		public bool IsAttached
		{
			get { return isAttached_; }
			set { isAttached_ = value; }
		}

		public override bool Equals (Object other)
		{
			try
			{
				// A null or non-InlineResource argument throws inside the try and compares
				// unequal.
				return (((InlineResource)other).OriginalSrcFQ == this.OriginalSrcFQ);
			}
			catch (Exception)
			{
				return false;
			}
		}

		public override int GetHashCode ()
		{
			return OriginalSrcFQ.GetHashCode ();
		}

		public static string GetSrcAttribute(IHTMLElement elm)
		{
			try
			{
                return (string)elm.getAttribute("src", 0);
			}
			catch(Exception)
			{
			    return null;
			}
		}
	}
}
