using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
	// Summary:
	//     Represents a document or link to a document contained in an Outlook item.
	[ComImport]
	[Guid("00063007-0000-0000-C000-000000000046")]
	public interface Attachment
	{
	}
}
