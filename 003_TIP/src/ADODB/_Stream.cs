/*
 * COM stream interface that can be closed or saved to a named file, by default only when that file
 * does not yet exist.
 */
using System;
using System.Runtime.InteropServices;

namespace ADODB
{
	[ComImport]
	[Guid("00000565-0000-0010-8000-00AA006D2EA4")]
	public interface _Stream
	{
		[DispId(11)]
		void Close();

		[DispId(17)]
		void SaveToFile([In][MarshalAs(UnmanagedType.BStr)] string FileName, [In][Optional][DefaultParameterValue(SaveOptionsEnum.adSaveCreateNotExist)] SaveOptionsEnum Options);
	}
}
