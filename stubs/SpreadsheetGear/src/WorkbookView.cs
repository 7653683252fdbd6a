// Stand-in for SpreadsheetGear's WPF WorkbookView (not served): shows each sheet of its workbook on a tab as a grid
// of the cells' displayed texts; typing into a cell enters it as a formula, number or text and raises RangeChanged.
// Code that changes the workbook holds GetLock()/ReleaseLock(); the grid is redrawn on the last ReleaseLock().
using System;
using System.Data;
using System.Threading;
using System.Windows.Controls;
using NPOI.SS.Util;

namespace SpreadsheetGear.Windows.Controls
{
    public class RangeChangedEventArgs : EventArgs
    {
        public RangeChangedEventArgs(IRange range)
        {
            Range = range;
        }

        public IRange Range { get; }
    }

    public delegate void RangeChangedEventHandler(object sender, RangeChangedEventArgs e);

    public class WorkbookView : ContentControl
    {
        private readonly object gate = new object();
        private readonly TabControl tabs = new TabControl();
        private IWorkbook activeWorkbook;
        private int lockCount;

        public WorkbookView()
        {
            Content = tabs;
            tabs.SelectionChanged += (sender, e) =>
            {
                if (e.OriginalSource == tabs && activeWorkbook is Workbook book && tabs.SelectedIndex >= 0)
                    book.Book.SetActiveSheet(tabs.SelectedIndex);
            };
        }

        public event RangeChangedEventHandler RangeChanged;

        public IWorkbook ActiveWorkbook
        {
            get => activeWorkbook;
            set
            {
                activeWorkbook = value;
                Redraw();
            }
        }

        public IWorksheet ActiveWorksheet => activeWorkbook?.ActiveWorksheet;

        public void GetLock()
        {
            Monitor.Enter(gate);
            lockCount++;
        }

        public void ReleaseLock()
        {
            try
            {
                if (--lockCount == 0) Redraw();
            }
            finally
            {
                Monitor.Exit(gate);
            }
        }

        private void Redraw()
        {
            tabs.Items.Clear();
            if (activeWorkbook == null) return;
            for (int i = 0; i < activeWorkbook.Worksheets.Count; i++)
            {
                IWorksheet sheet = activeWorkbook.Worksheets[i];
                IRange used = sheet.UsedRange;
                var table = new DataTable();
                int columns = used.Column + used.ColumnCount + 5, rows = used.Row + used.RowCount + 20;
                for (int c = 0; c < columns; c++) table.Columns.Add(CellReference.ConvertNumToColString(c));
                for (int r = 0; r < rows; r++)
                {
                    DataRow row = table.NewRow();
                    for (int c = 0; c < columns; c++) row[c] = sheet.Cells[r, c].Text;
                    table.Rows.Add(row);
                }
                var grid = new DataGrid { ItemsSource = table.DefaultView, CanUserAddRows = false, CanUserSortColumns = false };
                grid.CellEditEnding += (sender, e) =>
                {
                    if (e.EditAction != DataGridEditAction.Commit || !(e.EditingElement is TextBox box)) return;
                    IRange cell = sheet.Cells[e.Row.GetIndex(), e.Column.DisplayIndex];
                    GetLock();
                    try { cell.Formula = box.Text; }
                    finally { lockCount--; Monitor.Exit(gate); }
                    RangeChanged?.Invoke(this, new RangeChangedEventArgs(cell));
                };
                tabs.Items.Add(new TabItem { Header = sheet.Name, Content = grid });
            }
            if (activeWorkbook is Workbook book) tabs.SelectedIndex = book.Book.ActiveSheetIndex;
        }
    }
}
