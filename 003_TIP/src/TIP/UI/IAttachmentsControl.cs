/*
 * A control that holds an attachment set and can show an add-attachment dialog.
 */
using System.Windows.Forms;
using Caldelin.Types;

namespace TIP.UI
{
	public interface IAttachmentsControl
	{
		AttachmentSet Attachments { get; set; }
		void ShowAddAttachmentDialog();
	}
}
