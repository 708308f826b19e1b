/*
 * Writes a string as quoted-printable text. CRLF pairs pass through as hard line breaks, printable
 * ASCII is copied, other values up to 255 become =XX escapes, and larger ones become HTML numeric
 * references. Soft breaks ('=' then CRLF) keep each line at 76 characters or fewer. The writer's
 * NewLine is restored at the end.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;
using mshtml;
using Caldelin.Net;
using System.IO;
using CDO;
using ADODB;
using Caldelin;
using Caldelin.Util;
using StringExt;

namespace TIP.Mhtml
{
	// convert a string to a MIME-encoded block.
	public class MimeEncoder
	{
		/// <summary>
		/// Bounds check first, so a CR in the last position is not read as a pair.
		/// </summary>
		private static bool isCRLF(char[] c, int i)
		{
			return i + 1 < c.Length && c[i] == '\r' && c[i + 1] == '\n';
		}

		public static void WriteQuotedPrintable(TextWriter output, string str)
		{			
			string savedNewLine = output.NewLine;
			output.NewLine = "\r\n";
			int lineLength = 0;
			char[] arr = str.ToCharArray();			

			for (int i = 0; i < arr.Length; i++)
			{
				if (isCRLF(arr, i))
				{
					output.WriteLine();
					lineLength = 0;
					i++;				
				}
				else
				{
					char ch = arr[i];
					long b = ch;
					// A surrogate pair is one character, and so one numeric reference below.
					if (char.IsHighSurrogate(ch) && i + 1 < arr.Length && char.IsLowSurrogate(arr[i + 1])) b = char.ConvertToUtf32(ch, arr[++i]);

					// Tab, space and printable ASCII pass through, except '=' (61), which must be
					// escaped as =3D.
					if (b == 9 || (b >= 32 && b <= 60) || (b >= 62 && b <= 126))
					{
						output.Write(ch);
						lineLength++;
					}
					else
					{
						if (b<0) b = 32768 + (32768 + b);

						string str2;
						// Chars above 255 become HTML numeric references, for example 'é' stays
						// =E9 but U+20AC becomes &#8364;.
						if (b>255) str2 = "&#" + b + ";";
						else
						{
							// Hex digits are padded to two, for example 10 gives "A" and becomes
							// =0A.
							str2 = Convert.ToString((int)b, 16).ToUpper();
							if (str2.Length == 1) str2 = "=0" + str2;
							else str2 = "=" + str2;
						}
						// An escape is never split: if it would reach column 76, a soft break
						// comes first.
						if (lineLength + str2.Length >= 76)
						{
							output.WriteLine('=');
							lineLength = 0;							
						}
						output.Write(str2);						
						lineLength += str2.Length;

						if (b == 10)
						{
							output.WriteLine('=');
							lineLength = 0;							
						}
					}

					// At 75 characters a soft break ends the line, so with its '=' it is 76 long.
					if (lineLength >= 75)
					{
						output.WriteLine('=');
						lineLength = 0;						
					}						
				}				
			}

			output.NewLine = savedNewLine;
		}
	}
}
