/*
 * Takes a snapshot of a native window's title and class name through user32 calls when the object
 * is constructed. It then maps the class name to a WindowType so callers can tell IE, Word and
 * Outlook windows apart. The values are not refreshed afterwards, and ToString formats them for
 * logging.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Caldelin.Util
{
	public class WindowInfo
	{
        private const string WINDOWCLASS_IE = "IEFrame";
        private const string WINDOWCLASS_WORD = "OpusApp";
        private const string WINDOWCLASS_OUTLOOK = "rctrl_renwnd32";

        [DllImport("user32.dll")]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);
        
        [DllImport("user32.dll")]
        private static extern int GetWindowTextLength(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder text, int count);

        public WindowInfo(IntPtr hwnd)
        {
            hwnd_ = hwnd;
            // One extra character leaves room for the terminating null that GetWindowText writes.
            int len = GetWindowTextLength(hwnd) + 1;
            StringBuilder str = new StringBuilder(len);
            // A zero return covers both a window with no title and a failed call, and in either
            // case Text stays null.
            if (GetWindowText(hwnd, str, len) > 0)
            {
                text_ = str.ToString();
            }

            // The class name is read into a fixed 1024-character buffer.
            int clen = 1024;
            StringBuilder cstr = new StringBuilder(clen);
            if (GetClassName(hwnd, cstr, clen) > 0)
            {
                cls_ = cstr.ToString();
            }

            // Matching is exact and case-sensitive. A null class name, left when GetClassName
            // fails, falls to the default branch and gives UNKNOWN.
            switch (cls_)
            {
                case WINDOWCLASS_IE:
                    type_ = WindowType.IE;
                    break;
                case WINDOWCLASS_WORD:
                    type_ = WindowType.WORD;
                    break;
                case WINDOWCLASS_OUTLOOK:
                    type_ = WindowType.OUTLOOK;
                    break;
                default:
                    type_ = WindowType.UNKNOWN;
                    break;
            }
        }

        public IntPtr HWnd
        {
            get { return hwnd_; }
        }
        
        public string Class
        {
            get { return cls_; }
        }

        public string Text
        {
            get { return text_; }
        }

        public WindowType Type
        {
            get { return type_; }
        }

        public override string ToString()
        {
            return "hwnd=" + HWnd
                    + " class=" + Class
                    + " text='" + Text + "'"
                    + " type=" + Type;
        }
        
        private IntPtr hwnd_;
        private string cls_ = null;
        private string text_ = null;
        private WindowType type_ = WindowType.UNKNOWN;
    }
}
