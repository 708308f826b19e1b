/*
 * COM message interface: CreateMHTMLBody builds the message body from a URL as MHTML, with
 * optional suppression flags and credentials, and GetStream returns the message as an ADODB
 * stream.
 */
using System;
using System.Runtime.InteropServices;

namespace CDO
{
	[ComImport]
	[Guid("CD000020-8B95-11D1-82DB-00C04FB1625D")]
	public interface IMessage
	{
		[DispId(110)]
		bool MimeFormatted
		{
			[DispId(110)]
			get;
			[DispId(110)]
			[param: In]
			set;
		}

		[DispId(152)]
		void CreateMHTMLBody([In][MarshalAs(UnmanagedType.BStr)] string URL, [In][Optional][DefaultParameterValue(CdoMHTMLFlags.cdoSuppressNone)] CdoMHTMLFlags Flags, [In][Optional][MarshalAs(UnmanagedType.BStr)] string UserName, [In][Optional][MarshalAs(UnmanagedType.BStr)] string Password);

		[DispId(159)]
		[return: MarshalAs(UnmanagedType.Interface)]
		ADODB.Stream GetStream();
	}
}
