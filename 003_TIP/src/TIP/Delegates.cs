/*
 * General delegate shapes for reading or writing a bool, int or string, for a callback with no
 * arguments, and for a cancel notification.
 */
using System;
using TIP.UI;

namespace TIP
{
	public delegate bool GetBoolDelegate();
	public delegate int GetIntDelegate();
	public delegate string GetStringDelegate();

	public delegate void SetBoolDelegate(bool val);
	public delegate void SetIntDelegate(int i);
	public delegate void SetStringDelegate(string val);

	public delegate void VoidDelegate();

	public delegate void CancelHandler(EventArgs a);
}
