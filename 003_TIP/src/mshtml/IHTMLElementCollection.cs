using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace mshtml
{
	/// <summary>
	/// Exposes the elements collection of a given HTML document.
	/// </summary>
	[Guid("3050F21F-98B5-11CF-BB82-00AA00BDCE0B"), DefaultMember("item"), ComImport]
	public interface IHTMLElementCollection : IEnumerable
    {
		/// <summary>
		/// Get: Sets or retrieves the number of objects in a collection. <br/>
		/// Set: Generally not used.
		/// </summary>


		#region function length

		int length { [DispId(1500)] get; [DispId(1500)] [param: In] set; }

		#endregion function length


		#region function GetEnumerator


		/// <summary>
		/// Retrieves an object that iterates through the collection.
		/// </summary>
		/// <returns>
		/// Returns a pointer to a newly created instance of the scripting
		/// object [IEnumVariant] which exposes the IEnumVARIANT
		/// interface. This interface is an automation-compatible variant
		/// type, that can be used with the Visual Basic "For Each" statement.
		/// </returns>
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();

        #endregion function GetEnumerator
    }
}
