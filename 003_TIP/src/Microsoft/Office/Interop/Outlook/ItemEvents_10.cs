using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
	// Summary:
	//     Represents the signature for the Send evnet.
	public delegate void ItemEvents_10_SendEventHandler([In][Out] ref bool Cancel);

	/// <summary>
	/// A dispatch-only source interface, so events are matched by DispId; Send must keep 61445.
	/// </summary>
	[Guid("0006302B-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
	public interface ItemEvents_10
	{
		// Summary:
		//     Occurs before an item is sent. For an item delivered through an Exchange
		//     server, this event occurs when the item has been placed in the recipient's
		//     Inbox. For a reply or a forwarded message, this event occurs when the
		//     message for the reply or forward has been moved to the Outbox, not when
		//     the user chooses the Reply and Forward commands. For meeting requests,
		//     this event occurs when the meeting request has been placed in the Inbox
		//     or Outbox.
		[DispId(61445)]
		void Send([In][Out] ref bool Cancel);
	}
}
