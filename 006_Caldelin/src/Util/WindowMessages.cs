/*
 * Win32 message ids; WM_HOTKEY arrives when a registered hot key is pressed.
 */
namespace Caldelin.Util
{
	public enum WindowMessages
	{
		WM_HOTKEY = 0x0312
	}
}
