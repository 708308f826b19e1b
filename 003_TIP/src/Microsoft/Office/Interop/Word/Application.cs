/*
 * Declares the part of Word's COM interfaces needed to read text from a running Word: enumerating
 * Application.Windows reaches each Window, whose Selection gives the selected text and whose
 * Document gives, through Content, a Range holding the full text. The two enums declare one value
 * each.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
	/// <summary>
	/// Only the members used here: the open windows, each with its selection and document.
	/// </summary>
	[ComImport]
	[Guid("00020970-0000-0000-C000-000000000046")]
	public interface Application
	{
		/// <summary>
		/// Typed as IEnumerable so that foreach can walk the windows; each element comes back as
		/// object and has to be cast to Window before its members are read.
		/// </summary>
		[DispId(2)]
		IEnumerable Windows
		{
			[DispId(2)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	[ComImport]
	[Guid("00020962-0000-0000-C000-000000000046")]
	public interface Window
	{
		[DispId(4)]
		Selection Selection
		{
			[DispId(4)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(2)]
		Document Document
		{
			[DispId(2)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	[ComImport]
	[Guid("00020975-0000-0000-C000-000000000046")]
	public interface Selection
	{
		[DispId(0)]
		string Text
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
	}

	[ComImport]
	[Guid("0002095E-0000-0000-C000-000000000046")]
	public interface Range
	{
		[DispId(0)]
		string Text
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
	}

	/// <summary>
	/// The document class, used through _Document; Content is the whole text.
	/// </summary>
	[ComImport]
	[Guid("0002096B-0000-0000-C000-000000000046")]
	public interface Document : _Document
	{
		[DispId(1)]
		Range Content
		{
			[DispId(1)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	public enum WdSaveFormat
	{
		wdFormatDocument = 0
	}
}

namespace Microsoft.Office.Core
{
	public enum MsoEncoding
	{
		msoEncodingUSASCII = 20127
	}
}
