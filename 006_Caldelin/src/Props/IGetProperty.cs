using System;

namespace Caldelin.Props
{
	/// <summary>
	/// Reads a named property; null when it is not set.
	/// </summary>
	public interface IGetProperty
	{
		string GetProperty(string name);
	}

	public interface IPutProperty
	{
		void PutProperty(string name, string val);
	}
}
