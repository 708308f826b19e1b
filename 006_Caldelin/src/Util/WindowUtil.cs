using System;
using System.Runtime.InteropServices;

namespace Caldelin.Util
{
	/// <summary>
	/// Thin wrappers over the user32 calls that bring windows to the front.
	/// </summary>
	public class WindowUtil
	{
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Lets the process with this id (-1: any process) set the foreground window.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool AllowSetForegroundWindow(int dwProcessId);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// A snapshot of the window in the foreground, or null when there is none.
        /// </summary>
        public static WindowInfo GetForegroundWindowInfo()
        {
            IntPtr hwnd = GetForegroundWindow();
            return hwnd == IntPtr.Zero ? null : new WindowInfo(hwnd);
        }
	}
}
