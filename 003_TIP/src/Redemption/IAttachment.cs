using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Redemption
{
	// Summary:
	//     The "Attachment" class encapsulates a single Outlook attachment in an Outlook
	//     message. It provides the ability to access the attachment's properties stored
	//     in the attachment's internal MAPI message. Also, it allows flexible management
	//     of the attachment - Save/Delete/Move/Copy.
	[ComImport]
	[Guid("47146231-B550-4B13-B9E7-4257F740F39D")]
	public interface IAttachment
	{
		// Summary:
		//     Readonly. The attachment's real file name (file name without the path).
		string FileName
		{
			// The DispIds must match the Redemption type library, because calls are bound by
			// DispId.
			[DispId(14084)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		// Summary:
		//     Direct access to the attachment's internal MAPI message's properties matching
		//     provided property tags.
		[IndexerName("Fields")]
		object this[[In] int PropTag]
		{
			[DispId(4)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
			[DispId(4)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Struct)]
			set;
		}
	}
}
