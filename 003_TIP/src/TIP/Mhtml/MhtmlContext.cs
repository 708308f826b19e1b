/*
 * Holds the shared state of one MHTML conversion: the source URL, the output stream with a CRLF
 * writer over it, the set of URLs already written as parts, and a counter for MIME boundaries. The
 * configuration is static, so every instance shares whichever one the first constructor creates.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Caldelin;
using TIP.UI;
using Caldelin.Types;

namespace TIP.Mhtml
{
	/// <summary>
	/// Encapsulation of all global variables used in conversion.
	/// </summary>
	public class MhtmlContext
	{
		/// <summary>
		/// Used as the writer's line ending, since MIME line breaks are CRLF.
		/// </summary>
		public const string NEWLINE="\r\n";
		
		string url_;
		UrlWrapper urlwrapper_;
		IProgressDisplay progress_;
		Stream stream_;
		StreamWriter writer_;
		int boundaryCounter_; 
		static MhtmlConfig config_;
		PublishContext pctx_;
		Hashtable parts_=new Hashtable();
		
		public MhtmlContext(string url,Stream output,IProgressDisplay progress,PublishContext pctx)
		{
			// First, be sure that a configuration is already online
			if (config_ == null)
				config_ = new MhtmlConfig();
						
			url_ = url;
			stream_=output;
			writer_=new StreamWriter(output);
			writer_.NewLine=NEWLINE;
			progress_=progress;
			pctx_=pctx;
		}
		
		/// <summary>
		/// Leaves the progress display and publish context null, so Progress and PublishContext
		/// return null for contexts built this way.
		/// </summary>
		public MhtmlContext(string url,Stream output)
		{
			// First, be sure that a configuration is already online
			if (config_ == null)
				config_ = new MhtmlConfig();
						
			url_ = url;
			stream_=output;
			writer_=new StreamWriter(output);
			writer_.NewLine=NEWLINE;
		}

		public PublishContext PublishContext {
			get {
				return pctx_;
			}
		}
		
		public MhtmlConfig Config {
			get {
				return config_;
			}
		}
		
		public Encoding Encoding {
			get {
				return writer_.Encoding;
			}
		}

		public bool IsIncluded(string url)
		{
			return parts_.Contains(url);
		}
		
		public void IncludePart(string url)
		{
			// Indexer assignment rather than Add, so including the same URL twice does not throw.
			parts_[url] = url;
		}
		
		public string NextBoundary
		{
			get {
				// Post-increment gives each call a new boundary: the first ends in 0, the next in
				// 1, counting per context.
				return "----=_MimeBoundary_43556_96753_" + boundaryCounter_++;
			}
		}
		
		public IProgressDisplay Progress
		{ 
			get {
				return progress_;
			}
		}
		
		public Stream OutputStream
		{
			get {
				return stream_;
			}
		}
		
		public StreamWriter OutputWriter
		{
			get {
				return writer_;
			}
		}
		
		public UrlWrapper Url
		{
			get {
				// Built on first access, then reused.
				if (urlwrapper_ == null)
					urlwrapper_ = new UrlWrapper(url_ );
				return urlwrapper_;
			}
		}		
	} 	
} // End namespace
