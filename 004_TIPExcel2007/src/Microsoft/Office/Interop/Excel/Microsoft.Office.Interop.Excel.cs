/*
 * Declares, for COM interop with Excel, the small part of its object model the add-in uses: the
 * application with its active sheet, window and workbook, and then workbooks, worksheets, charts,
 * ranges and the enum constants passed into them. Each interface carries Excel's GUID and each
 * member its dispatch ID. Renaming a member is harmless, but changing a DispId or GUID breaks the
 * binding. A caller goes from _Application to a Worksheet, asks it for a Range or its
 * ChartObjects, and walks collections with foreach through the enumerator marshaler. Enum values
 * cross COM as plain ints, so they must equal Excel's own constants.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Resources;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Passed as the last argument of Workbook.SaveAs, where xlNoChange is the default and leaves
    /// the workbook's access mode unchanged.
    /// </summary>
    public enum XlSaveAsAccessMode : int
    {
        xlExclusive = 3,
        xlNoChange = 1,
        xlShared = 2,
    }

    /// <summary>
    /// Chooses the direction in which Range.get_End jumps to the edge of a data block. The negative
    /// values are Excel's constants and must stay exactly as written.
    /// </summary>
    public enum XlDirection : int
    {
        xlDown = -4121,
        xlToLeft = -4159,
        xlToRight = -4161,
        xlUp = -4162,
    }

    /// <summary>
    /// Reaches SaveAs through its object-typed FileFormat parameter, so the enum is boxed and sent
    /// as its int value.
    /// </summary>
    public enum XlFileFormat : int
    {
        xlOpenXMLWorkbook = 51,
    }

    /// <summary>
    /// _Application has no InterfaceType attribute, so it takes the runtime's default interface
    /// type, unlike the IDispatch-only interfaces below.
    /// </summary>
    [Guid("000208D5-0000-0000-C000-000000000046")]
    [ComImport()]
    [DefaultMember("_Default")]
    public interface _Application
    {
        /// <summary>
        /// Typed object because the active sheet may be a worksheet or a chart sheet, so callers
        /// must cast it to the type they expect.
        /// </summary>
        object ActiveSheet { [DispId(307)][return: MarshalAs(UnmanagedType.IDispatch)] get; }
        Window ActiveWindow { [DispId(759)][return: MarshalAs(UnmanagedType.Interface)] get; }
        Workbook ActiveWorkbook { [DispId(308)][return: MarshalAs(UnmanagedType.Interface)] get; }
        Sheets Sheets { [DispId(485)][return: MarshalAs(UnmanagedType.Interface)] get; }
        int Hwnd { [DispId(1950)] get; }
    }

    [Guid("000208CF-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface ChartObject
    {
        Chart Chart { [MethodImpl(MethodImplOptions.PreserveSig)][DispId(7)][return: MarshalAs(UnmanagedType.Interface)] get; }
    }


    /// <summary>
    /// Chart below repeats this GUID and adds no members, so a COM object cast to Chart exposes
    /// exactly these members.
    /// </summary>
    [Guid("000208D6-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface _Chart
    {
        string Name
        {
            [DispId(110)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(110)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Writes the chart as a file at Filename. FilterName and Interactive may be left out, and
        /// the returned bool reports whether the export succeeded.
        /// </summary>
        [DispId(1414)]
        bool Export([In, MarshalAs(UnmanagedType.BStr)] string Filename, [In, MarshalAs(UnmanagedType.Struct), Optional] object FilterName, [In, MarshalAs(UnmanagedType.Struct), Optional] object Interactive);
    }

    [Guid("000208D6-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface Chart : _Chart
    {
    }

    [Guid("000208DA-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface Workbook
    {
        string Name { [DispId(110)][return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// Saves under a new name, which the workbook carries from then on. The arguments left out
        /// keep Excel's defaults.
        /// </summary>
        [DispId(1925)]
        void SaveAs([In, MarshalAs(UnmanagedType.Struct), Optional] object Filename, [In, MarshalAs(UnmanagedType.Struct), Optional] object FileFormat, [In, MarshalAs(UnmanagedType.Struct), Optional] object Password, [In, MarshalAs(UnmanagedType.Struct), Optional] object WriteResPassword, [In, MarshalAs(UnmanagedType.Struct), Optional] object ReadOnlyRecommended, [In, MarshalAs(UnmanagedType.Struct), Optional] object CreateBackup, [In] XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange);
    }

    [Guid("000208D8-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface Worksheet
    {
        string Name { [DispId(110)][return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// Cell1 is an address ("A1" or "A1:C3") or a Range; Cell2, when given, is the opposite corner.
        /// </summary>
        [DispId(197)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [SpecialName]
        Range get_Range([In, MarshalAs(UnmanagedType.Struct)] object Cell1, [In, MarshalAs(UnmanagedType.Struct), Optional] object Cell2);
        /// <summary>
        /// Without an index, the collection of the sheet's embedded charts.
        /// </summary>
        [DispId(1060)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object ChartObjects([In, MarshalAs(UnmanagedType.Struct), Optional] object Index);
        /// <summary>
        /// Spans from the first to the last cell that holds data or formatting, so it may start
        /// below or to the right of A1.
        /// </summary>
        Range UsedRange { [DispId(412)][return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [Guid("000208D0-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface ChartObjects : System.Collections.IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard COM new-enum ID. The custom marshaler wraps the returned
        /// IEnumVARIANT as a .NET IEnumerator, which is what lets foreach work on this collection.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, " +
                    "CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();
    }

    [Guid("000208D7-0000-0000-C000-000000000046")]
    [ComImport()]
    [DefaultMember("_Default")]
    public interface Sheets : System.Collections.IEnumerable
    {
        /// <summary>
        /// Uses the same enumerator marshaling as ChartObjects, so a workbook's sheets can be
        /// visited with foreach; each item may be a worksheet or a chart.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, " +
                    "CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();
    }

    [Guid("00020893-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface Window
    {
        /// <summary>
        /// Gives the selected cell range even when a drawing object is what is currently selected.
        /// </summary>
        Range RangeSelection { [MethodImpl(MethodImplOptions.PreserveSig)][DispId(1189)][return: MarshalAs(UnmanagedType.Interface)] get; }
    }


    [Guid("00020846-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface Range
    {
        /// <summary>
        /// Without a Destination, Excel copies the range to the clipboard; with one, it pastes
        /// straight into that range.
        /// </summary>
        [DispId(551)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        object Copy([MarshalAs(UnmanagedType.Struct), In, Optional] object Destination);
        int Count { [MethodImpl(MethodImplOptions.PreserveSig)][DispId(118)] get; }
        /// <summary>
        /// Row and Column are 1-based and refer to the range's top-left cell.
        /// </summary>
        int Row { [DispId(257)] get; }
        int Column { [DispId(240)] get; }
        /// <summary>
        /// DispId 0 makes this the default member. For example, range[2, 3] reads or writes the
        /// cell in the second row and third column, counting the top-left cell as 1,1, and values
        /// cross COM as VARIANTs.
        /// </summary>
        [IndexerName("_Default")]
        object this[[MarshalAs(UnmanagedType.Struct), In, Optional] object RowIndex, [MarshalAs(UnmanagedType.Struct), In, Optional] object ColumnIndex]
        { [MethodImpl(MethodImplOptions.PreserveSig)][DispId(0)][return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.PreserveSig)][DispId(0)][param: In, MarshalAs(UnmanagedType.Struct), Optional] set; }
        /// <summary>
        /// Returns the cell where a Ctrl+arrow jump in Direction would stop. For example, from A1
        /// with xlDown over data filling A1:A10, it returns A10.
        /// </summary>
        [DispId(500)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [SpecialName]
        Range get_End([In] XlDirection Direction);
    }
}
