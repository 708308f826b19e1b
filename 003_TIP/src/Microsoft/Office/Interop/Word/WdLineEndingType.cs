/*
 * Line-ending styles Word can write, from CRLF to LS/PS.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
	public enum WdLineEndingType
	{
		wdCRLF = 0,
		wdCROnly = 1,
		wdLFOnly = 2,
		wdLFCR = 3,
		wdLSPS = 4
	}
}
