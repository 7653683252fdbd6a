// Stand-in for SpreadsheetGear's IRange (not served): a block of cells of an NPOI sheet. Indexers are relative to the
// block's top-left cell; addresses are absolute ("$C$2", "$C$2:$E$2") and ToString() gives the address, so a range
// can be written into a formula.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace SpreadsheetGear
{
    public enum SortOrientation { Rows }
    public enum SortOrder { Ascending }
    public enum SortDataOption { TextAsNumber }

    public class SortKey
    {
        /// <summary>Column of the sorted range (0 = its first column) to sort by.</summary>
        public SortKey(int key, SortOrder order, SortDataOption dataOption)
        {
            Key = key;
            Order = order;
            DataOption = dataOption;
        }

        public int Key { get; }
        public SortOrder Order { get; }
        public SortDataOption DataOption { get; }
    }

    public interface IFont
    {
        bool Bold { get; set; }
    }

    public interface IInterior
    {
        Color Color { get; set; }
    }

    public interface IRange
    {
        IRange this[int row, int column] { get; }
        IRange this[int row1, int column1, int row2, int column2] { get; }
        /// <summary>"A2:ZZ5000", "B7", "A:B" (whole columns) or "3:3" (whole rows), relative to this range.</summary>
        IRange this[string address] { get; }
        /// <summary>The top-left cell's value (double, string, bool, or the result of its formula); null when empty.
        /// Setting it sets every cell of the range; a text is entered as typed, as Formula takes it.</summary>
        object Value { get; set; }
        /// <summary>"=..." enters a formula, a number text a number, anything else text.</summary>
        string Formula { get; set; }
        /// <summary>The top-left cell's value as displayed ("" when empty, "#DIV/0!" for that error).</summary>
        string Text { get; }
        string Address { get; }
        int Row { get; }
        int Column { get; }
        int RowCount { get; }
        int ColumnCount { get; }
        IRange Columns { get; }
        IRange EntireRow { get; }
        IRange EntireColumn { get; }
        IFont Font { get; }
        IInterior Interior { get; }
        IFormatConditions FormatConditions { get; }
        /// <summary>Widens the range's columns to their longest text.</summary>
        void AutoFit();
        /// <summary>Removes the cells' contents and formats.</summary>
        void Clear();
        /// <summary>Deletes the range's whole columns when it spans every row, otherwise its whole rows; the rest moves up
        /// (or left).</summary>
        void Delete();
        /// <summary>Inserts as many empty columns (when the range spans every row) or rows as it holds, moving the
        /// others down (or right).</summary>
        void Insert();
        /// <summary>Sorts the range's rows by the keys; empty rows go last.</summary>
        void Sort(SortOrientation orientation, bool matchCase, params SortKey[] keys);
    }

    internal sealed class Range : IRange, IFont, IInterior
    {
        private readonly Worksheet owner;

        internal Range(Worksheet owner, int row, int column, int rowCount, int columnCount)
        {
            this.owner = owner;
            Row = row;
            Column = column;
            RowCount = rowCount;
            ColumnCount = columnCount;
        }

        public int Row { get; }
        public int Column { get; }
        public int RowCount { get; }
        public int ColumnCount { get; }
        private ISheet Sheet => owner.Sheet;
        private int LastRow => Row + RowCount - 1;
        private int LastColumn => Column + ColumnCount - 1;
        private bool AllRows => Row == 0 && RowCount == Worksheet.MaxRows;

        public IRange this[int row, int column] => new Range(owner, Row + row, Column + column, 1, 1);

        public IRange this[int row1, int column1, int row2, int column2] =>
            new Range(owner, Row + row1, Column + column1, row2 - row1 + 1, column2 - column1 + 1);

        public IRange this[string address]
        {
            get
            {
                string[] ends = address.Replace("$", "").ToUpperInvariant().Split(':');
                var first = Regex.Match(ends[0], "^([A-Z]*)([0-9]*)$");
                var last = Regex.Match(ends[ends.Length - 1], "^([A-Z]*)([0-9]*)$");
                if (!first.Success || !last.Success) throw new ArgumentException("Invalid address: " + address);
                int c1 = 0, c2 = Worksheet.MaxColumns - 1, r1 = 0, r2 = Worksheet.MaxRows - 1;
                if (first.Groups[1].Length > 0) { c1 = CellReference.ConvertColStringToIndex(first.Groups[1].Value); c2 = CellReference.ConvertColStringToIndex(last.Groups[1].Value); }
                if (first.Groups[2].Length > 0) { r1 = int.Parse(first.Groups[2].Value) - 1; r2 = int.Parse(last.Groups[2].Value) - 1; }
                return new Range(owner, Row + r1, Column + c1, r2 - r1 + 1, c2 - c1 + 1);
            }
        }

        public object Value
        {
            get
            {
                ICell cell = Sheet.GetRow(Row)?.GetCell(Column);
                if (cell == null) return null;
                switch (cell.CellType)
                {
                    case CellType.Numeric: return cell.NumericCellValue;
                    case CellType.String: return cell.StringCellValue;
                    case CellType.Boolean: return cell.BooleanCellValue;
                    case CellType.Error: return FormulaError.ForInt(cell.ErrorCellValue).String;
                    case CellType.Formula:
                        CellValue result = owner.Owner.Evaluator.Evaluate(cell);
                        switch (result.CellType)
                        {
                            case CellType.Numeric: return result.NumberValue;
                            case CellType.String: return result.StringValue;
                            case CellType.Boolean: return result.BooleanValue;
                            case CellType.Error: return FormulaError.ForInt(result.ErrorValue).String;
                        }
                        return null;
                }
                return null;
            }
            set
            {
                if (value is string text) Formula = text;
                else ForEachCell(cell => SetValue(cell, value));
            }
        }

        public string Formula
        {
            get => Sheet.GetRow(Row)?.GetCell(Column)?.CellType == CellType.Formula ? "=" + Sheet.GetRow(Row).GetCell(Column).CellFormula : Text;
            set => ForEachCell(cell =>
            {
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number)) cell.SetCellValue(number);
                else if (string.IsNullOrEmpty(value)) cell.SetBlank();
                else SetValue(cell, value);
            });
        }

        public string Text
        {
            get
            {
                ICell cell = Sheet.GetRow(Row)?.GetCell(Column);
                return cell == null ? "" : new DataFormatter(CultureInfo.InvariantCulture).FormatCellValue(cell, owner.Owner.Evaluator);
            }
        }

        public string Address
        {
            get
            {
                string first = "$" + CellReference.ConvertNumToColString(Column) + "$" + (Row + 1);
                if (RowCount == 1 && ColumnCount == 1) return first;
                return first + ":$" + CellReference.ConvertNumToColString(LastColumn) + "$" + (LastRow + 1);
            }
        }

        public override string ToString() => Address;

        public IRange Columns => this;
        public IRange EntireRow => new Range(owner, Row, 0, RowCount, Worksheet.MaxColumns);
        public IRange EntireColumn => new Range(owner, 0, Column, Worksheet.MaxRows, ColumnCount);
        public IFont Font => this;
        public IInterior Interior => this;
        public IFormatConditions FormatConditions => new FormatConditions(owner, new CellRangeAddress(Row, LastRow, Column, LastColumn));

        public bool Bold
        {
            get => Sheet.GetRow(Row)?.GetCell(Column)?.CellStyle.GetFont(owner.Owner.Book).IsBold ?? false;
            set => ForEachCell(cell => cell.CellStyle = owner.Owner.Style(value, FillOf(cell)));
        }

        public Color Color
        {
            get
            {
                ICell cell = Sheet.GetRow(Row)?.GetCell(Column);
                return (cell == null ? null : FillOf(cell)) ?? Color.FromArgb(255, 255, 255);
            }
            set => ForEachCell(cell => cell.CellStyle = owner.Owner.Style(cell.CellStyle.GetFont(owner.Owner.Book).IsBold, value));
        }

        public void AutoFit()
        {
            for (int column = Column; column <= Math.Min(LastColumn, MaxUsedColumn()); column++)
            {
                int longest = 0;
                foreach (IRow row in RowsIn())
                {
                    ICell cell = row.GetCell(column);
                    if (cell != null) longest = Math.Max(longest, new Range(owner, row.RowNum, column, 1, 1).Text.Length);
                }
                if (longest > 0) Sheet.SetColumnWidth(column, Math.Min(255, longest + 2) * 256);
            }
        }

        public void Clear()
        {
            foreach (IRow row in RowsIn().ToList())
                foreach (ICell cell in row.Cells.Where(c => c.ColumnIndex >= Column && c.ColumnIndex <= LastColumn).ToList())
                    row.RemoveCell(cell);
            owner.Owner.Changed();
        }

        public void Delete()
        {
            if (AllRows)
            {
                Clear();
                int lastColumn = MaxUsedColumn();
                SpreadsheetGear.FormatConditions.Move(owner, false, Column, -ColumnCount, () =>
                {
                    if (LastColumn < lastColumn) ((XSSFSheet)Sheet).ShiftColumns(LastColumn + 1, lastColumn, -ColumnCount);
                });
            }
            else
            {
                foreach (IRow row in RowsIn().ToList()) Sheet.RemoveRow(row);
                SpreadsheetGear.FormatConditions.Move(owner, true, Row, -RowCount, () =>
                {
                    if (LastRow < Sheet.LastRowNum) Sheet.ShiftRows(LastRow + 1, Sheet.LastRowNum, -RowCount);
                });
            }
            owner.Owner.Changed();
        }

        public void Insert()
        {
            if (AllRows)
            {
                int lastColumn = MaxUsedColumn();
                SpreadsheetGear.FormatConditions.Move(owner, false, Column, ColumnCount, () =>
                {
                    if (Column <= lastColumn) ((XSSFSheet)Sheet).ShiftColumns(Column, lastColumn, ColumnCount);
                });
            }
            else
            {
                SpreadsheetGear.FormatConditions.Move(owner, true, Row, RowCount, () =>
                {
                    if (Row <= Sheet.LastRowNum && Sheet.PhysicalNumberOfRows > 0) Sheet.ShiftRows(Row, Sheet.LastRowNum, RowCount);
                });
            }
            owner.Owner.Changed();
        }

        public void Sort(SortOrientation orientation, bool matchCase, params SortKey[] keys)
        {
            int lastColumn = Math.Min(LastColumn, MaxUsedColumn());
            var rows = new List<Snapshot[]>();
            foreach (IRow row in RowsIn())
            {
                var cells = new Snapshot[lastColumn - Column + 1];
                for (int column = Column; column <= lastColumn; column++)
                    cells[column - Column] = Snapshot.Of(this[row.RowNum - Row, column - Column] as Range, row.GetCell(column));
                rows.Add(cells);
            }

            // Stable: rows with equal keys keep their order. Empty keys sort last.
            var sorted = rows.Select((cells, index) => new { cells, index }).ToList();
            sorted.Sort((a, b) =>
            {
                foreach (SortKey key in keys)
                {
                    int order = CompareKeys(a.cells.ElementAtOrDefault(key.Key)?.Value, b.cells.ElementAtOrDefault(key.Key)?.Value, matchCase);
                    if (order != 0) return order;
                }
                return a.index.CompareTo(b.index);
            });

            new Range(owner, Row, Column, RowCount, lastColumn - Column + 1).Clear();
            int target = Row;
            foreach (var item in sorted)
            {
                for (int i = 0; i < item.cells.Length; i++) item.cells[i]?.WriteTo(Sheet, target, Column + i);
                target++;
            }
            owner.Owner.Changed();
        }

        /// <summary>Numbers (and, with TextAsNumber, texts that read as numbers) before texts before logical values;
        /// empty cells last.</summary>
        private static int CompareKeys(object a, object b, bool matchCase)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : 1) : -1;
            a = AsNumber(a);
            b = AsNumber(b);
            int rankA = Rank(a), rankB = Rank(b);
            if (rankA != rankB) return rankA.CompareTo(rankB);
            if (a is string textA) return string.Compare(textA, (string)b, matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
            return ((IComparable)a).CompareTo(b);
        }

        private static object AsNumber(object value) =>
            value is string text && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number) ? number : value;

        private static int Rank(object value) => value is double ? 0 : value is string ? 1 : 2;

        private void ForEachCell(Action<ICell> action)
        {
            for (int r = Row; r <= LastRow; r++)
            {
                IRow row = Sheet.GetRow(r) ?? Sheet.CreateRow(r);
                for (int c = Column; c <= LastColumn; c++)
                    action(row.GetCell(c) ?? row.CreateCell(c));
            }
            owner.Owner.Changed();
        }

        private static void SetValue(ICell cell, object value)
        {
            switch (value)
            {
                case null: cell.SetBlank(); break;
                case string text when text.Length > 1 && text[0] == '=': cell.SetCellFormula(text.Substring(1)); break;
                case string text: cell.SetCellValue(text); break;
                case bool flag: cell.SetCellValue(flag); break;
                case IConvertible number when !(value is char): cell.SetCellValue(number.ToDouble(CultureInfo.InvariantCulture)); break;
                default: cell.SetCellValue(value.ToString()); break;
            }
        }

        private static Color? FillOf(ICell cell)
        {
            var style = (XSSFCellStyle)cell.CellStyle;
            byte[] rgb = style.FillPattern == FillPattern.SolidForeground ? style.FillForegroundXSSFColor?.RGB : null;
            return rgb == null ? null : Color.FromArgb(rgb[0], rgb[1], rgb[2]);
        }

        private IEnumerable<IRow> RowsIn()
        {
            int last = Math.Min(LastRow, Sheet.LastRowNum);
            for (int r = Row; r <= last; r++)
            {
                IRow row = Sheet.GetRow(r);
                if (row != null) yield return row;
            }
        }

        private int MaxUsedColumn()
        {
            int last = -1;
            foreach (IRow row in Sheet) last = Math.Max(last, row.LastCellNum - 1);
            return last;
        }

        /// <summary>A cell's content and style, kept while a sort moves rows.</summary>
        private sealed class Snapshot
        {
            internal object Value;
            private CellType type;
            private string formula;
            private object constant;
            private ICellStyle style;

            internal static Snapshot Of(Range range, ICell cell)
            {
                if (cell == null) return null;
                return new Snapshot
                {
                    Value = cell.CellType == CellType.Blank ? null : range.Value,
                    type = cell.CellType,
                    formula = cell.CellType == CellType.Formula ? cell.CellFormula : null,
                    constant = cell.CellType == CellType.Numeric ? cell.NumericCellValue
                        : cell.CellType == CellType.Boolean ? cell.BooleanCellValue
                        : cell.CellType == CellType.String ? (object)cell.StringCellValue : null,
                    style = cell.CellStyle,
                };
            }

            internal void WriteTo(ISheet sheet, int row, int column)
            {
                ICell cell = (sheet.GetRow(row) ?? sheet.CreateRow(row)).CreateCell(column);
                cell.CellStyle = style;
                if (type == CellType.Formula) cell.SetCellFormula(formula);
                else if (constant is string text) cell.SetCellValue(text);
                else SetValue(cell, constant);
            }
        }
    }
}
