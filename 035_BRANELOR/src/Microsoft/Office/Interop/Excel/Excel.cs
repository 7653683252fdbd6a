/*
 * Declares a minimal slice of the Excel COM object model: a workbook collection to open files, a
 * workbook and its sheet collection, a worksheet's range indexer, ranges with rows, columns,
 * counts and cell values, and worksheet functions that test cell values. Each interface carries
 * Excel's GUID and TypeIdentifier, so the runtime can treat it as equivalent to the same-GUID
 * Excel type, while declaring only the members used here. Dispatch IDs tie each member to Excel's
 * member, and placeholder methods hold the skipped vtable slots. A typical path runs from
 * Workbooks.Open to a workbook's Worksheets, to a sheet's Range indexer, and then to the Range
 * members.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    #region Range

    /// <summary>
    /// Range is an IDispatch-only interface, so each call is dispatched by the DispId on the member
    /// rather than by its position.
    /// </summary>
    [ComImportAttribute]
    [Guid("00020846-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    [SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidMixOfDefaultAndOptionalParametersOnComMembers")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1400:AccessModifierMustBeDeclared", Justification = "Auto generated interop layer")]
    public interface Range
    {
        [SpecialName]
        void _VtblGap1_31(); // Skip 31 members of the interface.

        [DispId(241)]
        Microsoft.Office.Interop.Excel.Range Columns
        {
            // Returns the range's columns as another Range, marshalled as a COM interface pointer;
            // Rows below works the same way for rows.
            [DispId(241), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [SpecialName]
        void _VtblGap2_6(); // Skip 6 members of the interface.

        /// <summary>
        /// Counts cells of the range it is read on; for a block of 3 rows by 4 columns, Count gives
        /// 12, Rows.Count gives 3 and Columns.Count gives 4.
        /// </summary>
        [DispId(118)]
        int Count
        {
            [DispId(118), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [SpecialName]
        void _VtblGap3_6(); // Skip 6 members of the interface.

        /// <summary>
        /// DispId 0 is the default member, and IndexerName keeps the C# indexer under that name in
        /// metadata; both indexes are optional VARIANTs, and the dynamic result makes any member
        /// used on it late-bound.
        /// </summary>
        [IndexerName("_Default")]
        [DispId(0)]
        dynamic this[[In, Optional, MarshalAs(UnmanagedType.Struct)] object RowIndex, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ColumnIndex]
        {
            [DispId(0), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;

            // Writing through the indexer goes to the same DispId 0 as reading, passing the value
            // as a VARIANT.
            [DispId(0), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In, Optional, MarshalAs(UnmanagedType.Struct)]
            set;
        }
        
        [SpecialName]
        void _VtblGap4_96(); // Skip 96 members of the interface.

        [DispId(258)]
        Microsoft.Office.Interop.Excel.Range Rows
        {
            [DispId(258), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
    }

    #endregion Range

    #region Workbook

    /// <summary>
    /// No InterfaceType attribute is given, so this interface is dual by default and its calls go
    /// through vtable slots.
    /// </summary>
    [ComImport]
    [Guid("000208DA-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    [SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidMixOfDefaultAndOptionalParametersOnComMembers")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1400:AccessModifierMustBeDeclared", Justification = "Auto generated interop layer")]
    public interface _Workbook
    {
        /// <summary>
        /// Gap sizes and declaration order fix each slot: Close lands 20 slots in and the
        /// Worksheets getter 20 + 1 + 103 = 124 slots in, so removing a gap or reordering members
        /// would shift every later member.
        /// </summary>
        [SpecialName]
        void _VtblGap1_20(); // Skip 20 members of the interface.

        /// <summary>
        /// LCIDConversion(3) makes the runtime pass the locale ID as the fourth unmanaged argument,
        /// after the three declared ones; arguments left out reach Excel as missing values.
        /// </summary>
        [LCIDConversion(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(277)]
        void Close([In, Optional, MarshalAs(UnmanagedType.Struct)] object SaveChanges, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Filename, [In, Optional, MarshalAs(UnmanagedType.Struct)] object RouteWorkbook);
        
        [SpecialName]
        void _VtblGap2_103(); // Skip 103 members of the interface.

        /// <summary>
        /// Returns the workbook's sheet collection, from which a single sheet is taken through the
        /// Sheets indexer.
        /// </summary>
        [DispId(494)]
        Microsoft.Office.Interop.Excel.Sheets Worksheets
        {
            [DispId(494), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    #endregion Workbook

    #region Workbooks

    /// <summary>
    /// Deriving from IEnumerable lets foreach walk the collection through COM enumeration.
    /// </summary>
    [ComImport]
    [Guid("000208DB-0000-0000-C000-000000000046")]
    [DefaultMember("_Default")]
    [TypeIdentifier]
    [SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidMixOfDefaultAndOptionalParametersOnComMembers")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1400:AccessModifierMustBeDeclared", Justification = "Auto generated interop layer")]
    public interface Workbooks : IEnumerable
    {
        [SpecialName]
        void _VtblGap1_12(); // Skip 12 members of the interface

        /// <summary>
        /// Only Filename is required; LCIDConversion(15) places the locale ID after all fifteen
        /// declared parameters, as the sixteenth unmanaged argument.
        /// </summary>
        [DispId(1923)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [LCIDConversion(15)]
        Microsoft.Office.Interop.Excel.Workbook Open([In, MarshalAs(UnmanagedType.BStr)] string Filename, [In, Optional, MarshalAs(UnmanagedType.Struct)] object UpdateLinks, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ReadOnly, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Format, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Password, [In, Optional, MarshalAs(UnmanagedType.Struct)] object WriteResPassword, [In, Optional, MarshalAs(UnmanagedType.Struct)] object IgnoreReadOnlyRecommended, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Origin, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Delimiter, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Editable, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Notify, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Converter, [In, Optional, MarshalAs(UnmanagedType.Struct)] object AddToMru, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Local, [In, Optional, MarshalAs(UnmanagedType.Struct)] object CorruptLoad);
    }

    #endregion Workbooks

    #region Sheets

    [ComImport]
    [Guid("000208D7-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    [SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidMixOfDefaultAndOptionalParametersOnComMembers")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1400:AccessModifierMustBeDeclared", Justification = "Auto generated interop layer")]
    public interface Sheets : IEnumerable
    {
        [SpecialName]
        void _VtblGap1_18(); // Skip 18 members of the interface.

        /// <summary>
        /// Excel takes either a one-based position or a sheet name here; the sheet comes back as an
        /// IDispatch pointer typed dynamic, so the caller casts it to the worksheet type it needs.
        /// </summary>
        [IndexerName("_Default")]
        [DispId(0)]
        dynamic this[[In, MarshalAs(UnmanagedType.Struct)] object Index]
        {
            [DispId(0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
    }

    #endregion Sheets

    #region Worksheet

    [ComImport]
    [Guid("000208D8-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    [SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidMixOfDefaultAndOptionalParametersOnComMembers")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1400:AccessModifierMustBeDeclared", Justification = "Auto generated interop layer")]
    public interface _Worksheet
    {
        [SpecialName]
        void _VtblGap1_93(); // Skip 93 members of the interface.

        /// <summary>
        /// The indexer is exposed under the name Range with DispId 197; Cell1 alone names one cell
        /// or area, and with Cell2 the result spans the rectangle between them, so "A1" to "C2"
        /// gives 3 columns by 2 rows and a Count of 6.
        /// </summary>
        [IndexerName("Range")]
        [DispId(197)]
        Microsoft.Office.Interop.Excel.Range this[[In, MarshalAs(UnmanagedType.Struct)] object Cell1, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Cell2]
        {
            [DispId(197), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    #endregion Worksheet

    #region WorksheetFunction

    /// <summary>
    /// Also IDispatch-only, so IsError and IsNA are reached by their DispIds.
    /// </summary>
    [ComImport]
    [Guid("00020845-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    [SuppressMessage("Microsoft.Interoperability", "CA1406:AvoidMixOfDefaultAndOptionalParametersOnComMembers")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1400:AccessModifierMustBeDeclared", Justification = "Auto generated interop layer")]
    public interface WorksheetFunction
    {
        [SpecialName]
        void _VtblGap1_6(); // Skip 6 members of the interface

        /// <summary>
        /// True for any Excel error value in the cell or value passed, including #N/A.
        /// </summary>
        [DispId(16387)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool IsError([In, MarshalAs(UnmanagedType.Struct)] object Arg1);

        /// <summary>
        /// True only for the #N/A error, unlike IsError.
        /// </summary>
        [DispId(16386)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool IsNA([In, MarshalAs(UnmanagedType.Struct)] object Arg1);
    }

    #endregion WorksheetFunction
}
