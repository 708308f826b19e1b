/*
 * Bit flags choosing which page parts an MHTML body leaves out; cdoSuppressAll (31) combines all
 * five.
 */
using System.Runtime.InteropServices;

namespace CDO
{
	public enum CdoMHTMLFlags
	{
		cdoSuppressNone,
		cdoSuppressImages,
		cdoSuppressBGSounds,
		cdoSuppressFrames = 4,
		cdoSuppressObjects = 8,
		cdoSuppressStyleSheets = 16,
		cdoSuppressAll = 31
	}
}
