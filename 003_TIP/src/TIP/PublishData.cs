/*
 * Read-only carrier for content being published and the source it came from. Each constructor
 * fills only the fields for one kind of source: an attachment, plain content, content with a URL,
 * a folder with a selection flag, or a folder with a slide number. Fields a constructor does not
 * set stay null, false or 0. PublishSource lists the possible origins.
 */
using System.IO;
using TIP.Mhtml;
using System.Windows.Forms;
using Caldelin.Util;
using Redemption;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Word;

using TIP.UI;
using mshtml;
using Caldelin.Types;
using StringExt;

namespace TIP
{
	public class PublishData
	{
		string content_;
		PublishSource source_;
		string url_;
		string folderPath_;
		/// <summary>
		/// Stays 0 unless the slide-number constructor is used.
		/// </summary>
		int slideNum_;
		bool fromSelection_;
		Caldelin.Types.Attachment att_;

		/// <summary>
		/// Content stays null here, because the attachment is the data.
		/// </summary>
		public PublishData(PublishSource source, Caldelin.Types.Attachment att)
		{
			source_ = source;
			att_ = att;
		}

		public PublishData(string content, PublishSource source)
		{
			content_ = content;
			source_ = source;
		}

		public PublishData(string content, PublishSource source, string url)
		{
			content_ = content;
			source_ = source;
			url_ = url;
		}

		public PublishData(string content, PublishSource source, string folderPath, bool fromSelection)
		{
			content_ = content;
			source_ = source;
			folderPath_ = folderPath;
			fromSelection_ = fromSelection;
		}

		public PublishData(string content, PublishSource source, string folderPath, int slideNum)
		{
			content_ = content;
			source_ = source;
			folderPath_ = folderPath;
			slideNum_ = slideNum;
		}

		#region properties

		public Caldelin.Types.Attachment Attachment
		{
			get { return att_; }
		}

		public bool FromSelection
		{
			get { return fromSelection_; }
		}

		public int SlideNum
		{
			get { return slideNum_; }
		}

		public string FolderPath
		{
			get { return folderPath_; }
		}

		public string URL
		{
			// Returns an empty string instead of null when no URL was given.
			get { return url_ == null ? "" : url_; }
		}

		public PublishSource Source
		{
			get { return source_; }
		}

		public string Content
		{
			get { return content_; }
		}
		#endregion
	}

	public enum PublishSource { Excel, Edit, File, PowerPoint, Word, Outlook, IE, ScreenCapture, Comment };
}
