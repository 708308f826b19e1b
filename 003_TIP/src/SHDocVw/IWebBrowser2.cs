/*
 * Web browser COM interface: Navigate loads a URL with optional flags, target frame, POST data and
 * headers, all passed by reference, and Document returns the loaded page as a late-bound IDispatch
 * object.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace SHDocVw
{
	[ComImport]
	[Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E")]
	[DefaultMember("Name")]
	public interface IWebBrowser2 : IWebBrowserApp, IWebBrowser
	{
		[DispId(104)]
		void Navigate([In][MarshalAs(UnmanagedType.BStr)] string URL, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object Flags, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object TargetFrameName, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object PostData, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object Headers);

		[DispId(203)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object Document
		{
			[DispId(203)]
			get;
		}
	}
}
