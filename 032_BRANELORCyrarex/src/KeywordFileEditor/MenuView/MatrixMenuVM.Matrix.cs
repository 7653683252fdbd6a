using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

using BRANELOR.Cyrarex.DataModels;
using BRANELOR.Cyrarex.Util;

namespace BRANELOR.Cyrarex.KeywordFileEditor.MenuView
{
    /// <summary>
    /// View model of a matrix menu: a table (for example of sea states) kept in the menu's data
    /// rows, one data row per cell with the fields column name (0), row name (1), value (2) and,
    /// where the menu has blocks and references, block (3) and reference mark ("yes", 4). The
    /// table's columns and rows are the distinct column and row names in the order the data rows
    /// give them. Resizing, inserting and removing rewrite the data rows row by row.
    /// </summary>
    public class MatrixMenuVM : MenuVM
    {
        private const string REFERENCE_YES = "yes";
        private const string REFERENCE_NO = "no";

        private readonly ObservableCollection<MenuRowDM> _dataRows;

        public event EventHandler BlocksChanged;

        public MatrixMenuVM(ObservableCollection<MenuRowDM> dataRows, bool canHaveBlocksOrReferences)
        {
            _dataRows = dataRows;
            CanHaveBlocksOrReferences = canHaveBlocksOrReferences;
            Columns = new ObservableCollection<MatrixMenuColumnVM>();
            Rows = new ObservableCollection<MatrixMenuRowVM>();
            SelectedCells = new ObservableCollection<MatrixMenuCellVM>();
            Build();
        }

        public bool CanHaveBlocksOrReferences { get; private set; }

        public ObservableCollection<MatrixMenuColumnVM> Columns { get; private set; }

        public ObservableCollection<MatrixMenuRowVM> Rows { get; private set; }

        /// <summary>
        /// The cells the user has selected (kept by the view).
        /// </summary>
        public ObservableCollection<MatrixMenuCellVM> SelectedCells { get; private set; }

        /// <summary>
        /// The blocks by name, with their bounds in row and column values.
        /// </summary>
        internal Dictionary<string, MatrixMenuBlock> Blocks { get; private set; }

        public int RowCount { get { return Rows.Count; } }

        public int ColumnCount { get { return Columns.Count; } }

        public bool CanDeleteColumns { get { return ColumnCount > 1; } }

        public bool CanDeleteRows { get { return RowCount > 1; } }

        #region Names

        /// <summary>
        /// The step between the last two column names; 1 with fewer than two columns or no step.
        /// </summary>
        public double GetNewColumnNameIncrement()
        {
            return GetIncrement(Columns.Select(c => NameValue(c.DataModelRows[0].Children[0])).ToList());
        }

        public double GetNewRowNameIncrement()
        {
            return GetIncrement(Rows.Select(r => NameValue(r.DataModelRows[0].Children[1])).ToList());
        }

        private static double GetIncrement(List<double> values)
        {
            double increment = values.Count < 2 ? 0 : values[values.Count - 1] - values[values.Count - 2];
            return increment == 0 ? 1 : increment;
        }

        /// <summary>
        /// The number a column or row name stands for; 0 for a name that is no number.
        /// </summary>
        private static double NameValue(MenuCellDM name)
        {
            double value;
            return BRANELORDoubleParser.TryParse(name.EvaluatedValue, out value) ? value : 0;
        }

        private List<string> ColumnNames()
        {
            return Columns.Select(c => c.DataModelRows[0].Children[0].Value).ToList();
        }

        private List<string> RowNames()
        {
            return Rows.Select(r => r.DataModelRows[0].Children[1].Value).ToList();
        }

        private static string FormatName(double value)
        {
            return value.ToString("G15", CultureInfo.InvariantCulture);
        }

        #endregion

        #region Resizing

        /// <summary>
        /// Adds columns and rows at the end, each named the last name plus the increment, or
        /// removes them from the end, until the table has the counts given.
        /// </summary>
        public void Resize(int columnCount, double columnIncrement, int rowCount, double rowIncrement)
        {
            var columns = ColumnNames();
            var rows = RowNames();
            Grow(columns, Columns.Select(c => NameValue(c.DataModelRows[0].Children[0])).LastOrDefault(), columnCount, columnIncrement);
            Grow(rows, Rows.Select(r => NameValue(r.DataModelRows[0].Children[1])).LastOrDefault(), rowCount, rowIncrement);
            Rewrite(columns, rows);
        }

        private static void Grow(List<string> names, double last, int count, double increment)
        {
            while (names.Count > Math.Max(count, 1))
                names.RemoveAt(names.Count - 1);
            while (names.Count < count)
            {
                last += increment;
                names.Add(FormatName(last));
            }
        }

        public void InsertColumn(MatrixMenuColumnVM column, MenuVM.InsertionDirection direction)
        {
            var names = ColumnNames();
            int index = Columns.IndexOf(column);
            InsertName(names, Columns.Select(c => NameValue(c.DataModelRows[0].Children[0])).ToList(), index, direction, GetNewColumnNameIncrement());
            Rewrite(names, RowNames());
        }

        public void InsertRow(MatrixMenuRowVM row, MenuVM.InsertionDirection direction)
        {
            var names = RowNames();
            int index = Rows.IndexOf(row);
            InsertName(names, Rows.Select(r => NameValue(r.DataModelRows[0].Children[1])).ToList(), index, direction, GetNewRowNameIncrement());
            Rewrite(ColumnNames(), names);
        }

        /// <summary>
        /// A new name beside the one at index: halfway to its neighbour on that side, or one
        /// increment beyond it at the end of the table.
        /// </summary>
        private static void InsertName(List<string> names, List<double> values, int index, MenuVM.InsertionDirection direction, double increment)
        {
            if (index < 0)
                return;
            int neighbour = direction == MenuVM.InsertionDirection.Before ? index - 1 : index + 1;
            double value = neighbour >= 0 && neighbour < values.Count
                ? (values[index] + values[neighbour]) / 2
                : values[index] + (direction == MenuVM.InsertionDirection.Before ? -increment : increment);
            names.Insert(direction == MenuVM.InsertionDirection.Before ? index : index + 1, FormatName(value));
        }

        public void RemoveColumn(MatrixMenuColumnVM column)
        {
            if (!CanDeleteColumns)
                return;
            Rewrite(ColumnNames().Where((name, i) => Columns[i] != column).ToList(), RowNames());
        }

        public void RemoveRow(MatrixMenuRowVM row)
        {
            if (!CanDeleteRows)
                return;
            Rewrite(ColumnNames(), RowNames().Where((name, i) => Rows[i] != row).ToList());
        }

        /// <summary>
        /// Writes the data rows for the columns and rows named, row by row, keeping the cells that
        /// exist and adding empty ones, then builds the table again.
        /// </summary>
        private void Rewrite(List<string> columns, List<string> rows)
        {
            var cells = _dataRows.GroupBy(r => Tuple.Create(r.Children[0].Value, r.Children[1].Value)).ToDictionary(g => g.Key, g => g.First());
            var rewritten = new List<MenuRowDM>();
            foreach (var row in rows)
            {
                foreach (var column in columns)
                {
                    MenuRowDM cell;
                    if (!cells.TryGetValue(Tuple.Create(column, row), out cell))
                        cell = CanHaveBlocksOrReferences ? new MenuRowDM(column, row, string.Empty, string.Empty, REFERENCE_NO) : new MenuRowDM(column, row, string.Empty);
                    rewritten.Add(cell);
                }
            }
            _dataRows.Clear();
            foreach (var cell in rewritten)
                _dataRows.Add(cell);
            Build();
        }

        private void Build()
        {
            foreach (var view in Rows.SelectMany(r => r.Cells ?? Enumerable.Empty<MatrixMenuCellVM>()).Cast<ViewModelBase>().Concat(Rows).Concat(Columns).ToList())
                view.Dispose();
            SelectedCells.Clear();
            Columns.Clear();
            Rows.Clear();

            UpdateBlocks();
            foreach (var column in _dataRows.GroupBy(r => r.Children[0].Value))
                Columns.Add(new MatrixMenuColumnVM(this, column.ToList()));
            foreach (var row in _dataRows.GroupBy(r => r.Children[1].Value))
                Rows.Add(new MatrixMenuRowVM(this, row.ToList()));
        }

        #endregion

        #region Blocks and references

        /// <summary>
        /// Reads the blocks again from the data rows: each block spans the rows and columns of its
        /// cells.
        /// </summary>
        public void UpdateBlocks()
        {
            if (!CanHaveBlocksOrReferences)
                return;
            Blocks = _dataRows
                .Where(r => !string.IsNullOrEmpty(r.Children[3].EvaluatedValue))
                .GroupBy(r => r.Children[3].EvaluatedValue)
                .ToDictionary(g => g.Key, g => new MatrixMenuBlock(
                    g.Min(r => RowValue(r)), g.Max(r => RowValue(r)), g.Min(r => ColumnValue(r)), g.Max(r => ColumnValue(r))));
            var handler = BlocksChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Makes the rectangle around the selected cells a new block, named by the next free
        /// number.
        /// </summary>
        public void MarkSelectionAsBlock()
        {
            if (!CanHaveBlocksOrReferences || SelectedCells.Count == 0)
                return;
            int number;
            string name = (Blocks.Keys.Select(k => int.TryParse(k, out number) ? number : 0).DefaultIfEmpty(0).Max() + 1).ToString(CultureInfo.InvariantCulture);
            var rows = SelectedCells.Select(c => RowValue(c.RowDataModel)).ToList();
            var columns = SelectedCells.Select(c => ColumnValue(c.RowDataModel)).ToList();
            foreach (var cell in _dataRows.Where(r => RowValue(r) >= rows.Min() && RowValue(r) <= rows.Max() && ColumnValue(r) >= columns.Min() && ColumnValue(r) <= columns.Max()))
                cell.Children[3].Value = name;
            UpdateBlocks();
        }

        /// <summary>
        /// Takes the block's cells (and its reference) out of it.
        /// </summary>
        public void ClearBlock(string block)
        {
            if (!CanHaveBlocksOrReferences)
                return;
            foreach (var cell in _dataRows.Where(r => r.Children[3].EvaluatedValue == block))
            {
                cell.Children[3].Value = string.Empty;
                cell.Children[4].Value = REFERENCE_NO;
            }
            UpdateBlocks();
        }

        /// <summary>
        /// Makes the cell the reference of its block; the block's former reference loses the mark.
        /// </summary>
        internal void MarkCellAsReference(MatrixMenuCellVM cell)
        {
            string block = cell.Block;
            foreach (var row in _dataRows.Where(r => r.Children[3].EvaluatedValue == block))
                row.Children[4].Value = REFERENCE_NO;
            cell.RowDataModel.Children[4].Value = REFERENCE_YES;
        }

        internal void RemoveReferenceMark(MatrixMenuCellVM cell)
        {
            cell.RowDataModel.Children[4].Value = REFERENCE_NO;
        }

        private static double RowValue(MenuRowDM row)
        {
            return BRANELORDoubleParser.Parse(row.Children[1].EvaluatedValue);
        }

        private static double ColumnValue(MenuRowDM row)
        {
            return BRANELORDoubleParser.Parse(row.Children[0].EvaluatedValue);
        }

        #endregion
    }
}
