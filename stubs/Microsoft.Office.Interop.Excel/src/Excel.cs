// Stand-in for Excel reached through COM, a program this machine does not have. Starting Excel fails as on a machine
// without it: new Application() throws COMException 0x80040154 (class not registered), and
// Marshal.GetActiveObject("Excel.Application") finds no running Excel. The other types carry the members 048's
// "Copy to Clip ... Excel" path calls, so the code compiles; no instance of them is ever made here.
// MsoTriState belongs to office.dll; it is kept in this assembly.
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            throw new COMException("Excel is not installed on this machine (class not registered).", unchecked((int)0x80040154));
        }

        public bool Visible { get; set; }
        public Workbooks Workbooks { get; } = new Workbooks();
        public Workbook ActiveWorkbook => Workbooks.Count > 0 ? Workbooks[1] : null;
    }

    public class Workbooks
    {
        private readonly List<Workbook> books = new List<Workbook>();

        public int Count => books.Count;

        /// <summary>1-based, as in Excel.</summary>
        public Workbook this[int index] => books[index - 1];

        public Workbook Add()
        {
            var book = new Workbook();
            books.Add(book);
            return book;
        }
    }

    public class Workbook
    {
        public Workbook()
        {
            Worksheets.Add();
        }

        public Sheets Worksheets { get; } = new Sheets();
        public object ActiveSheet => Worksheets.Active;
    }

    public class Sheets : IEnumerable
    {
        private readonly List<Worksheet> sheets = new List<Worksheet>();

        internal Worksheet Active { get; private set; }

        public object Add()
        {
            Active = new Worksheet { Name = "Sheet" + (sheets.Count + 1) };
            sheets.Insert(0, Active);
            return Active;
        }

        public IEnumerator GetEnumerator() => sheets.GetEnumerator();
    }

    public class Worksheet
    {
        public string Name { get; set; }
        public Range Cells { get; } = new Range(1, 1);
        public Shapes Shapes { get; } = new Shapes();

        /// <summary>Pastes the clipboard as a new shape.</summary>
        public void Paste()
        {
            Shapes.Added.Add(new Shape());
        }
    }

    public class Range
    {
        private readonly Dictionary<(int, int), Range> cells;

        internal Range(int row, int column, Dictionary<(int, int), Range> cells = null)
        {
            Row = row;
            Column = column;
            this.cells = cells ?? new Dictionary<(int, int), Range>();
        }

        public int Row { get; }
        public int Column { get; }
        public object Value2 { get; set; }

        /// <summary>1-based row and column.</summary>
        public Range this[int row, int column]
        {
            get
            {
                if (!cells.TryGetValue((row, column), out Range cell))
                    cells[(row, column)] = cell = new Range(row, column, cells);
                return cell;
            }
        }

        public object Select() => true;
    }

    public class Shapes
    {
        internal readonly List<Shape> Added = new List<Shape>();

        public int Count => Added.Count;

        /// <summary>1-based.</summary>
        public Shape Item(object index) => Added[(int)index - 1];
    }

    public class Shape
    {
        public MsoTriState LockAspectRatio { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
    }
}

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoFalse = 0 }
}
