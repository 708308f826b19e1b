using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace SHDocVw
{
	[ComImport]
	[Guid("EAB22AC1-30C1-11CF-A7EB-0000C05BAE0B")]
	public interface IWebBrowser
	{
	}

	[ComImport]
	[Guid("0002DF05-0000-0000-C000-000000000046")]
	public interface IWebBrowserApp
	{
		/// <summary>
		/// The handle of the browser's top window.
		/// </summary>
		[DispId(-515)]
		int HWND
		{
			[DispId(-515)]
			get;
		}
	}

	/// <summary>
	/// One open browser window, as the shell lists it.
	/// </summary>
	[ComImport]
	[Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E")]
	public interface InternetExplorer : IWebBrowser2
	{
	}

	/// <summary>
	/// The shell's open windows; enumerating it gives InternetExplorer objects among others.
	/// </summary>
	[ComImport]
	[Guid("85CB6900-4D95-11CF-960C-0080C7F4EE85")]
	public interface ShellWindows : IEnumerable
	{
	}
}
