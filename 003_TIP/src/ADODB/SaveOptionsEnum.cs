/*
 * Options for saving a stream to a file: create only, or overwrite.
 */
using System;
using System.Runtime.InteropServices;

namespace ADODB
{
	[Guid("0000057C-0000-0010-8000-00AA006D2EA4")]
	public enum SaveOptionsEnum
	{
		adSaveCreateNotExist = 1,
		adSaveCreateOverWrite = 2,
	}
}
