using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
	// Summary:
	//     A collection of Attachment objects that represent all the attachments for
	//     the specified item.
	[ComImport]
    [Guid("0006303C-0000-0000-C000-000000000046")]
    [DefaultMember("Item")]
	public interface Attachments : IEnumerable
	{
		// Summary:
		//     Creates a new attachment for an item and adds the attachment to the Attachments
		//     collection.
		[DispId(101)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Attachment Add([In][MarshalAs(UnmanagedType.Struct)] object Source, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Type, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Position, [In][Optional][MarshalAs(UnmanagedType.Struct)] object DisplayName);
	}
}
