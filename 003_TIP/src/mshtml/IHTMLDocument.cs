using System;
using System.Runtime.InteropServices;

namespace mshtml
{
	/// <summary>
	/// The base document interface; IHTMLDocument2 adds the members used here.
	/// </summary>
	[ComImport]
	[Guid("626FC520-A41E-11CF-A731-00A0C9082637")]
	public interface IHTMLDocument
	{
	}

	/// <summary>
	/// The frames of a document, indexed through IHTMLFramesCollection2.
	/// </summary>
	[ComImport]
	[Guid("3050F7F6-98B5-11CF-BB82-00AA00BDCE0B")]
	public interface FramesCollection : IHTMLFramesCollection2
	{
	}

	[ComImport]
	[Guid("3050F25A-98B5-11CF-BB82-00AA00BDCE0B")]
	public interface IHTMLSelectionObject
	{
		/// <summary>
		/// Returned as IDispatch; cast it to IHTMLTxtRange for a text selection.
		/// </summary>
		[DispId(1001)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object createRange();

		/// <summary>
		/// "None", "Text" or "Control".
		/// </summary>
		[DispId(1004)]
		string type
		{
			[DispId(1004)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
	}

	[ComImport]
	[Guid("3050F220-98B5-11CF-BB82-00AA00BDCE0B")]
	public interface IHTMLTxtRange
	{
		[DispId(1003)]
		string htmlText
		{
			[DispId(1003)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
	}
}
