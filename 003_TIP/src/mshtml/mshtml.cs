/*
 * HTML document COM interfaces reached by dispatch id: IHTMLDocument2 gives the body, title,
 * frames, current selection and URL, and IHTMLDocument3 gives the document's root element.
 */
using System;
using System.Runtime.InteropServices;

namespace mshtml
{
	[ComImport]
	[Guid("332C4425-26CB-11D0-B483-00C04FD90119")]
	public interface IHTMLDocument2 : IHTMLDocument
	{
		[DispId(1004)]
		IHTMLElement body
		{
			[DispId(1004)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(1012)]
		string title
		{
			[DispId(1012)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(1012)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(1019)]
		FramesCollection frames
		{
			[DispId(1019)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(1017)]
		IHTMLSelectionObject selection
		{
			[DispId(1017)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(1025)]
		string url
		{
			[DispId(1025)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(1025)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
	}

	[ComImport]
	[Guid("3050F485-98B5-11CF-BB82-00AA00BDCE0B")]
	public interface IHTMLDocument3
	{
		/// <summary>
		/// The root element contains the whole page, including the body that IHTMLDocument2
		/// returns.
		/// </summary>
		IHTMLElement documentElement
		{
			[DispId(1075)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}
}
