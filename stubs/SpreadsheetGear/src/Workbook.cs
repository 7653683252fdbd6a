// Stand-in for SpreadsheetGear's workbook API, which no registry here serves: the members that 048's windows call,
// over an NPOI workbook. Sheets are found by name without regard to case (as in Excel), cells keep values, formulas
// (evaluated by NPOI, with CORREL, SLOPE, INTERCEPT and LINEST from Functions.cs) and the bold/fill formats the callers set, and workbooks are read from and saved to xlsx files.
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace SpreadsheetGear
{
    public enum FileFormat { OpenXMLWorkbook }

    public static class Factory
    {
        /// <summary>A new workbook with one empty sheet, "Sheet1".</summary>
        public static IWorkbook GetWorkbook()
        {
            var book = new XSSFWorkbook();
            book.CreateSheet("Sheet1");
            return new Workbook(book);
        }

        /// <summary>Opens an xlsx workbook.</summary>
        public static IWorkbook GetWorkbook(string fileName)
        {
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new Workbook(new XSSFWorkbook(stream));
        }
    }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }
        IWorksheet ActiveWorksheet { get; }
        void SaveAs(string fileName, FileFormat fileFormat);
    }

    public interface IWorksheets
    {
        int Count { get; }
        IWorksheet this[int index] { get; }
        /// <summary>The sheet of that name, compared without regard to case; null when there is none.</summary>
        IWorksheet this[string name] { get; }
    }

    public interface IWorksheet
    {
        string Name { get; set; }
        IRange Cells { get; }
        IRange UsedRange { get; }
        IWorksheetWindowInfo WindowInfo { get; }
    }

    public interface IWorksheetWindowInfo
    {
        int ScrollRow { get; set; }
        int ScrollColumn { get; set; }
        int SplitRows { get; set; }
        int SplitColumns { get; set; }
        /// <summary>True freezes the first SplitRows rows and SplitColumns columns.</summary>
        bool FreezePanes { get; set; }
    }

    internal sealed class Workbook : IWorkbook, IWorksheets
    {
        internal readonly XSSFWorkbook Book;
        private readonly Dictionary<ISheet, Worksheet> sheets = new Dictionary<ISheet, Worksheet>();
        private readonly Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();
        private IFormulaEvaluator evaluator;

        static Workbook()
        {
            WorksheetFunctions.Register();
        }

        internal Workbook(XSSFWorkbook book)
        {
            Book = book;
        }

        public IWorksheets Worksheets => this;
        public IWorksheet ActiveWorksheet => Count == 0 ? null : Wrap(Book.GetSheetAt(Book.ActiveSheetIndex));
        public int Count => Book.NumberOfSheets;
        public IWorksheet this[int index] => Wrap(Book.GetSheetAt(index));

        public IWorksheet this[string name]
        {
            get
            {
                for (int i = 0; i < Book.NumberOfSheets; i++)
                    if (string.Equals(Book.GetSheetName(i), name, StringComparison.OrdinalIgnoreCase))
                        return Wrap(Book.GetSheetAt(i));
                return null;
            }
        }

        public void SaveAs(string fileName, FileFormat fileFormat)
        {
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                Book.Write(stream, true);
        }

        internal IFormulaEvaluator Evaluator => evaluator ?? (evaluator = Book.GetCreationHelper().CreateFormulaEvaluator());

        /// <summary>Formula results are computed again after any change.</summary>
        internal void Changed() => evaluator?.ClearAllCachedResultValues();

        internal Worksheet Wrap(ISheet sheet)
        {
            if (!sheets.TryGetValue(sheet, out Worksheet worksheet))
                sheets[sheet] = worksheet = new Worksheet(this, sheet);
            return worksheet;
        }

        /// <summary>One shared style per bold/fill combination (a workbook holds a limited number of styles).</summary>
        internal ICellStyle Style(bool bold, Color? fill)
        {
            string key = bold + "/" + fill;
            if (!styles.TryGetValue(key, out ICellStyle style))
            {
                var created = (XSSFCellStyle)Book.CreateCellStyle();
                if (bold)
                {
                    NPOI.SS.UserModel.IFont font = Book.CreateFont();
                    font.IsBold = true;
                    created.SetFont(font);
                }
                if (fill.HasValue)
                {
                    created.SetFillForegroundColor(new XSSFColor(new[] { fill.Value.R, fill.Value.G, fill.Value.B }));
                    created.FillPattern = FillPattern.SolidForeground;
                }
                styles[key] = style = created;
            }
            return style;
        }
    }

    internal sealed class Worksheet : IWorksheet, IWorksheetWindowInfo
    {
        internal const int MaxRows = 1048576, MaxColumns = 16384;
        internal readonly Workbook Owner;
        internal readonly ISheet Sheet;
        private bool freezePanes;

        internal Worksheet(Workbook owner, ISheet sheet)
        {
            Owner = owner;
            Sheet = sheet;
        }

        public string Name
        {
            get => Sheet.SheetName;
            set => Owner.Book.SetSheetName(Owner.Book.GetSheetIndex(Sheet), value);
        }

        public IRange Cells => new Range(this, 0, 0, MaxRows, MaxColumns);

        /// <summary>The smallest block holding every non-empty cell; A1 on an empty sheet.</summary>
        public IRange UsedRange
        {
            get
            {
                int top = -1, bottom = -1, left = int.MaxValue, right = -1;
                foreach (IRow row in Sheet)
                    foreach (ICell cell in row)
                    {
                        if (cell.CellType == CellType.Blank) continue;
                        if (top < 0) top = row.RowNum;
                        bottom = row.RowNum;
                        left = Math.Min(left, cell.ColumnIndex);
                        right = Math.Max(right, cell.ColumnIndex);
                    }
                return top < 0 ? new Range(this, 0, 0, 1, 1) : new Range(this, top, left, bottom - top + 1, right - left + 1);
            }
        }

        public IWorksheetWindowInfo WindowInfo => this;
        public int ScrollRow { get; set; }
        public int ScrollColumn { get; set; }
        public int SplitRows { get; set; }
        public int SplitColumns { get; set; }

        public bool FreezePanes
        {
            get => freezePanes;
            set
            {
                freezePanes = value;
                if (value) Sheet.CreateFreezePane(SplitColumns, SplitRows, SplitColumns + ScrollColumn, SplitRows + ScrollRow);
                else Sheet.CreateFreezePane(0, 0);
            }
        }
    }
}
