using System;
using System.Runtime.InteropServices;

namespace ADODB
{
	/// <summary>
	/// Values passed to _Stream.SaveToFile in the Options argument.
	/// </summary>
	[Guid("0000057C-0000-0010-8000-00AA006D2EA4")]
	[TypeIdentifier("b691e011-1797-432e-907a-4d8c69339129", "ADODB.SaveOptionsEnum")]
	public enum SaveOptionsEnum
	{
		adSaveCreateNotExist = 1,
		adSaveCreateOverWrite = 2,
	}
}
