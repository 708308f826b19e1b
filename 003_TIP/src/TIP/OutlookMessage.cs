using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;

using Caldelin;
using Caldelin.Net;
using Caldelin.Remote;
using Caldelin.Types;

namespace TIP
{
	/// <summary>
	/// An Outlook message holding entries of a server, as a caldelinpublish:email URL asks for:
	/// the server gives the subject, content and attachments, and the message is recorded on the
	/// server once Outlook sends it.
	/// </summary>
	public class OutlookMessage
	{
		private Server server_;
		private string entries_;
		private EmailOptions options_ = new EmailOptions();
		private string content_ = null;

		public OutlookMessage(RemoteUrl url)
		{
			server_ = url.Server;
			entries_ = url[RemoteUrl.ENTRIES, url.ActionTarget];
			options_.options = url["options"];
		}

		/// <summary>
		/// Fetches the content and shows it in a new Outlook message. Without Outlook the user is
		/// told so and nothing else happens.
		/// </summary>
		public void Display()
		{
			ContentForEmail cfe = server_.Configuration.ServerAPI.GetContentForEmail(entries_, options_);
			content_ = cfe.Content;
			try
			{
				dynamic outlook = Activator.CreateInstance(Type.GetTypeFromProgID("Outlook.Application", true));
				dynamic mail = outlook.CreateItem(0); // olMailItem
				mail.Subject = cfe.Subject;
				mail.HTMLBody = cfe.Content;
				if (cfe.Attachments != null)
				{
					Attachments attachments = (Attachments) mail.Attachments;
					foreach (EmailAttachment ea in cfe.Attachments)
					{
						attachments.Add(Download(ea), Type.Missing, Type.Missing, ea.filename);
					}
				}
				((ItemEvents_10_Event) mail).Send += delegate(ref bool cancel) { Record(mail); };
				mail.Display(false);
			}
			catch (System.Exception e)
			{
				DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);
				MessageBox.Show("The message could not be opened in Outlook.", "Email", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Downloads the attachment with the server's credentials into a temporary folder, keeping
		/// its file name.
		/// </summary>
		private string Download(EmailAttachment ea)
		{
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			ea.localPath = Path.Combine(dir, ea.filename);
			WebClient client = new WebClient();
			client.Credentials = new NetworkCredential(server_.Configuration.Username, server_.Configuration.Password);
			client.DownloadFile(ea.downloadUrl, ea.localPath);
			return ea.localPath;
		}

		private void Record(dynamic mail)
		{
			EmailRecord record = new EmailRecord();
			record.entries = entries_;
			record.to = mail.To;
			record.cc = mail.CC;
			record.bcc = mail.BCC;
			record.subject = mail.Subject;
			record.content = content_;
			server_.Configuration.ServerAPI.RecordEmail(record, options_);
		}
	}
}
