using System;
using System.Runtime.InteropServices;

namespace CDO
{
	/// <summary>
	/// The CDO message class, used through IMessage.
	/// </summary>
	[ComImport]
	[Guid("CD000020-8B95-11D1-82DB-00C04FB1625D")]
	public interface Message : IMessage
	{
	}
}
