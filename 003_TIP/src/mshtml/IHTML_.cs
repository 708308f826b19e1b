/*
 * Declares COM interop interfaces for HTML image, element, font, table row and table cell objects.
 * Each interface is bound to its COM type by its Guid, and its members are called through their
 * DispIds. Strings cross as BSTRs, and values marked UnmanagedType.Struct cross as VARIANTs that
 * surface as object. The interfaces share no state; a caller reaches one by casting a COM object
 * that implements it.
 */
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport, Guid("3050F240-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLImgElement
    {
        #region src

        /// <summary>
        /// The getter turns the returned BSTR into a managed string, and the setter sends the
        /// assigned string back as a BSTR under the same DispId.
        /// </summary>
        string src { [DispId(1003)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1003)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        #endregion src

    }


    [ComImport, Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLElement
    {
        #region function setAttribute

        /// <summary>
        /// If the caller omits lFlags, 1 is passed. AttributeValue is sent as a VARIANT, so any
        /// boxed value can be given.
        /// </summary>
        [DispId(-2147417611)]
        void setAttribute([In, MarshalAs(UnmanagedType.BStr)] string strAttributeName, [MarshalAs(UnmanagedType.Struct), In] object AttributeValue, [In] int lFlags = 1);

        #endregion function setAttribute

        #region function getAttribute

        /// <summary>
        /// The attribute comes back as a VARIANT converted to object, so callers must check its
        /// runtime type before casting. lFlags defaults to 0 here, not to the 1 used by
        /// setAttribute.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(-2147417610)] object getAttribute([In, MarshalAs(UnmanagedType.BStr)] string strAttributeName, [In] int lFlags = 0);

        #endregion function getAttribute

        #region tagName

        string tagName
        {
            [DispId(-2147417108)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        #endregion tagName

        #region outerHTML

        string outerHTML { [DispId(-2147417084)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(-2147417084)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        #endregion outerHTML

        #region children

        /// <summary>
        /// Returned only as an IDispatch object, so callers cast it to a collection interface such
        /// as IHTMLElementCollection before indexing.
        /// </summary>
        object children { [DispId(-2147417075)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        #endregion children

        #region all

        object all { [DispId(-2147417074)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        #endregion all

    }

    [ComImport, Guid("3050F1D9-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLFontElement
    {
        #region face

        string face { [DispId(-2147413094)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(-2147413094)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        #endregion face

        #region size

        /// <summary>
        /// Typed object because it is marshaled as a VARIANT; check the runtime type before
        /// converting.
        /// </summary>
        object size { [DispId(-2147413093)] [return: MarshalAs(UnmanagedType.Struct)] get; [DispId(-2147413093)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }

        #endregion size

    }

	[ComImport, Guid("3050F23C-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLTableRow
    {
        #region function deleteCell

        /// <summary>
        /// With no argument, -1 is passed as the index.
        /// </summary>
        [DispId(1004)]
		void deleteCell([In]int index = -1);

        #endregion function deleteCell

    }

    [ComImport, Guid("3050F23D-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLTableCell
    {
        #region rowSpan

        int rowSpan { [DispId(2001)] get; [param: In] [DispId(2001)] set; }

        #endregion rowSpan

        #region colSpan

        int colSpan { [DispId(2002)] get; [param: In] [DispId(2002)] set; }

        #endregion colSpan

        #region align

        string align { [DispId(-2147418040)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(-2147418040)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        #endregion align

        #region vAlign

        string vAlign { [DispId(-2147413081)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(-2147413081)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        #endregion vAlign

        #region borderColor

        /// <summary>
        /// Read and written as a VARIANT, so any value is boxed to object.
        /// </summary>
        object borderColor { [DispId(-2147413084)] [return: MarshalAs(UnmanagedType.Struct)] get; [DispId(-2147413084)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }

        #endregion borderColor

        #region cellIndex

        /// <summary>
        /// Read-only: there is no setter, so this index cannot be assigned.
        /// </summary>
        int cellIndex { [DispId(2003)] get; }

        #endregion cellIndex

    }
}
