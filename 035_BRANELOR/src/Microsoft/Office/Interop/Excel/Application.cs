namespace Microsoft.Office.Interop.Excel
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // The rest of the Excel binding of Excel.cs: the application, the workbook and worksheet
    // coclass interfaces and the file access values the program uses. Calls go through IDispatch by
    // DispId, as for the interfaces declared there.

    [ComImport]
    [Guid("000208D5-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    public interface _Application
    {
        [DispId(572)]
        Microsoft.Office.Interop.Excel.Workbooks Workbooks
        {
            [DispId(572)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(343)]
        bool DisplayAlerts
        {
            [DispId(343)]
            get;
            [DispId(343)]
            set;
        }

        [DispId(373)]
        Microsoft.Office.Interop.Excel.WorksheetFunction WorksheetFunction
        {
            [DispId(373)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(302)]
        void Quit();
    }

    [ComImport]
    [Guid("000208D5-0000-0000-C000-000000000046")]
    [CoClass(typeof(ApplicationClass))]
    [TypeIdentifier]
    public interface Application : _Application
    {
    }

    [ComImport]
    [Guid("00024500-0000-0000-C000-000000000046")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ApplicationClass
    {
    }

    [ComImport]
    [Guid("000208DA-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface Workbook : _Workbook
    {
    }

    [ComImport]
    [Guid("000208D8-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface Worksheet : _Worksheet
    {
    }

    [TypeIdentifier("00020813-0000-0000-C000-000000000046", "Microsoft.Office.Interop.Excel.XlFileAccess")]
    public enum XlFileAccess
    {
        xlReadWrite = 2,
        xlReadOnly = 3,
    }
}
