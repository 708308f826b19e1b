/*
 * Declares the ADODB Stream COM class by GUID, used through _Stream.
 */
using System;
using System.Runtime.InteropServices;

namespace ADODB
{
	[ComImport]
	[Guid("00000565-0000-0010-8000-00AA006D2EA4")]
	public interface Stream : _Stream
	{
	}
}
