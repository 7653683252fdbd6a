/*
 * Loads a comma-separated sheet of nine named columns into a SpreadsheetGear workbook view, lets
 * the user edit it, and writes it back as UTF-8 text without a byte-order mark. When the window
 * loads, LoadCsv reads the file, creating a header-only template if the file is absent. Each cell
 * is filled as a number or as text, depending on its column. Edits raise RangeChanged, which marks
 * the sheet dirty, and isLoading keeps the program's own fill from counting as an edit. The save
 * buttons and the closing prompt all go through SaveCsv, which clears the dirty flag once the
 * write succeeds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Controls;

namespace ComponentAnalysisEditor
{
    public partial class Window3 : Window
    {
        /// <summary>
        /// Nine fields; columns 2 to 8 (Mz through RT) are the ones ShouldStoreAsNumber treats as
        /// numeric, and save always writes at least these nine columns.
        /// </summary>
        private const string HeaderLine = "Target Name,Polarity,Mz,ppm,Start,End,MzRef,Mz2,RT";

        private readonly string csvPath;
        private bool isDirty;
        /// <summary>
        /// True only while LoadCsv fills the sheet, so that WorkbookView_RangeChanged ignores those
        /// changes.
        /// </summary>
        private bool isLoading;

        public Window3()
        {
            csvPath = AppConfig.GetXicSheetPath();
            InitializeComponent();
            Loaded += Window3_Loaded;
        }

        public Window3(string path)
        {
            csvPath = path;
            InitializeComponent();
            Loaded += Window3_Loaded;
        }

        private void Window3_Loaded(object sender, RoutedEventArgs e)
        {
            LoadCsv();
        }

        private void LoadCsv()
        {
            if (string.IsNullOrWhiteSpace(csvPath))
            {
                MessageBox.Show("XIC sheet path is empty.");
                Close();
                return;
            }

            if (!File.Exists(csvPath))
            {
                CreateTemplate(csvPath);
            }

            // An existing but blank file yields no rows, so the header is put in to give the sheet
            // its first row.
            List<List<string>> rows = ReadCsvRows(csvPath);
            if (rows.Count == 0)
            {
                rows.Add(ParseCsvLine(HeaderLine));
            }

            // Starts at nine so the header's width is always covered. A wider row, for example one
            // with 11 fields, widens every row to 11 and pads the shorter ones with empty text.
            int columnCount = 9;
            foreach (List<string> row in rows)
            {
                if (row.Count > columnCount)
                {
                    columnCount = row.Count;
                }
            }

            isLoading = true;
            // Reads and writes on the workbook happen under the view's lock, which the finally
            // block always releases.
            WorkbookView.GetLock();
            try
            {
                IWorkbook workbook = WorkbookView.ActiveWorkbook;
                if (workbook == null)
                {
                    workbook = SpreadsheetGear.Factory.GetWorkbook();
                    WorkbookView.ActiveWorkbook = workbook;
                }

                IWorksheet worksheet = workbook.Worksheets[0];
                // A failed rename is ignored so that loading still goes ahead under the sheet's
                // existing name.
                try
                {
                    worksheet.Name = "XIC";
                }
                catch
                {
                }

                // Clears cells left over from any earlier load before the new rows are written.
                worksheet.Cells.Clear();

                for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
                {
                    List<string> row = rows[rowIndex];
                    for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                    {
                        string text = columnIndex < row.Count ? row[columnIndex] : "";
                        IRange cell = worksheet.Cells[rowIndex, columnIndex];
                        double numericValue;
                        if (ShouldStoreAsNumber(columnIndex, text, out numericValue))
                        {
                            cell.Value = numericValue;
                        }
                        else
                        {
                            cell.Value = text;
                        }
                    }
                }

                if (rows.Count > 0 && columnCount > 0)
                {
                    // Row 0 is shown as the header, and the column widths fit the loaded text.
                    worksheet.Cells[0, 0, 0, columnCount - 1].Font.Bold = true;
                    worksheet.Cells[0, 0, Math.Max(0, rows.Count - 1), columnCount - 1].Columns.AutoFit();
                }
            }
            finally
            {
                WorkbookView.ReleaseLock();
                isLoading = false;
            }

            // Set after the finally block, so a freshly loaded sheet starts clean even if the fill
            // raised change events.
            isDirty = false;
            UpdateStatus();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveCsv();
                MessageBox.Show("XIC sheet saved.");
            }
            catch (Exception ex)
            {
                MessageBox.Show("XIC sheet の保存に失敗しました: " + ex.Message);
            }
        }

        private void SaveCloseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveCsv();
                // Close runs Window_Closing, but SaveCsv has already cleared isDirty, so there is
                // no second prompt.
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("XIC sheet の保存に失敗しました: " + ex.Message);
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void WorkbookView_RangeChanged(object sender, RangeChangedEventArgs e)
        {
            if (isLoading)
            {
                return;
            }

            isDirty = true;
            UpdateStatus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!isDirty)
            {
                return;
            }

            // Yes saves, No closes and drops the edits, and Cancel keeps the window open.
            MessageBoxResult result = MessageBox.Show(
                "XIC sheet に未保存の変更があります。保存しますか？",
                "XIC Sheet Editor",
                MessageBoxButton.YesNoCancel,
                MessageBoxImage.Question);

            if (result == MessageBoxResult.Cancel)
            {
                e.Cancel = true;
                return;
            }

            if (result == MessageBoxResult.Yes)
            {
                try
                {
                    SaveCsv();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("XIC sheet の保存に失敗しました: " + ex.Message);
                    // A failed save keeps the window open, so the edits are not lost.
                    e.Cancel = true;
                }
            }
        }

        private void SaveCsv()
        {
            if (string.IsNullOrWhiteSpace(csvPath))
            {
                throw new InvalidOperationException("XIC sheet path is empty.");
            }

            List<string> output = new List<string>();
            WorkbookView.GetLock();
            try
            {
                IWorkbook workbook = WorkbookView.ActiveWorkbook;
                if (workbook == null)
                {
                    output.Add(HeaderLine);
                }
                else
                {
                    IWorksheet worksheet = workbook.Worksheets[0];
                    IRange usedRange = worksheet.UsedRange;
                    // Row plus RowCount counts from row 0 to the end of the used range. A range
                    // that starts at row 2 and spans 3 rows gives 5, so leading empty rows stay in
                    // place.
                    int rowCount = Math.Max(1, usedRange.Row + usedRange.RowCount);
                    int columnCount = Math.Max(9, usedRange.Column + usedRange.ColumnCount);
                    List<string[]> values = new List<string[]>();

                    // These track the last non-blank row and column, so that trailing blank rows
                    // and columns are trimmed, while blank rows in between are kept as rows of
                    // commas.
                    int lastRowWithData = -1;
                    int lastColumnWithData = -1;
                    for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                    {
                        string[] rowValues = new string[columnCount];
                        bool hasData = false;

                        for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                        {
                            string cellText = GetCellText(worksheet.Cells[rowIndex, columnIndex]);
                            rowValues[columnIndex] = cellText;
                            if (!string.IsNullOrWhiteSpace(cellText))
                            {
                                hasData = true;
                                if (columnIndex > lastColumnWithData)
                                {
                                    lastColumnWithData = columnIndex;
                                }
                            }
                        }

                        if (hasData)
                        {
                            lastRowWithData = rowIndex;
                        }

                        values.Add(rowValues);
                    }

                    // A sheet with no data at all is saved as the header alone, never as an empty
                    // file.
                    if (lastRowWithData < 0)
                    {
                        output.Add(HeaderLine);
                    }
                    else
                    {
                        // Keeps every written row at least nine fields wide (indices 0 to 8), even
                        // when the right-hand columns are empty.
                        lastColumnWithData = Math.Max(lastColumnWithData, 8);
                        for (int rowIndex = 0; rowIndex <= lastRowWithData; rowIndex++)
                        {
                            string[] rowValues = values[rowIndex];
                            List<string> fields = new List<string>();
                            for (int columnIndex = 0; columnIndex <= lastColumnWithData; columnIndex++)
                            {
                                string text = columnIndex < rowValues.Length ? rowValues[columnIndex] : "";
                                fields.Add(EscapeCsvField(text));
                            }

                            output.Add(string.Join(",", fields));
                        }
                    }
                }
            }
            finally
            {
                WorkbookView.ReleaseLock();
            }

            // Creates a missing parent folder so that the write does not fail on a new path.
            string directory = Path.GetDirectoryName(csvPath);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            File.WriteAllLines(csvPath, output, new UTF8Encoding(encoderShouldEmitUTF8Identifier: false));
            // Cleared only after the write succeeds. If the write throws, the sheet stays dirty
            // and the caller shows the error.
            isDirty = false;
            UpdateStatus();
        }

        private void UpdateStatus()
        {
            // The window title and the status text both show the file name, with a trailing
            // asterisk while there are unsaved edits.
            string name = string.IsNullOrWhiteSpace(csvPath) ? "(no file)" : Path.GetFileName(csvPath);
            StatusText.Text = name + (isDirty ? " *" : "");
            Title = "XIC Sheet Editor - " + name + (isDirty ? " *" : "");
        }

        private static void CreateTemplate(string path)
        {
            string directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            File.WriteAllText(path, HeaderLine + Environment.NewLine, new UTF8Encoding(encoderShouldEmitUTF8Identifier: false));
        }

        private static List<List<string>> ReadCsvRows(string path)
        {
            List<List<string>> rows = new List<List<string>>();
            string[] lines = ReadAllLinesWithFallback(path);
            string pending = null;
            foreach (string line in lines)
            {
                // A field in quotes can span several physical lines. Lines are joined with a
                // newline until the number of quote characters is even, which means every quote
                // that was opened is closed again.
                string current = pending == null ? line : pending + "\n" + line;
                if (current.Count(ch => ch == '"') % 2 != 0)
                {
                    pending = current;
                    continue;
                }

                pending = null;
                // Blank lines outside quoted fields are skipped, so they never become empty rows.
                if (string.IsNullOrWhiteSpace(current))
                {
                    continue;
                }

                rows.Add(ParseCsvLine(current));
            }

            // A quote that is never closed before the end of the file still yields a row from the
            // text collected so far.
            if (pending != null)
            {
                rows.Add(ParseCsvLine(pending));
            }

            return rows;
        }

        private static string[] ReadAllLinesWithFallback(string path)
        {
            try
            {
                // Strict UTF-8 throws on invalid bytes instead of replacing them. Only that
                // failure triggers the second read with code page 932.
                return File.ReadAllLines(path, new UTF8Encoding(encoderShouldEmitUTF8Identifier: false, throwOnInvalidBytes: true));
            }
            catch (DecoderFallbackException)
            {
                return File.ReadAllLines(path, Encoding.GetEncoding(932));
            }
        }

        private static List<string> ParseCsvLine(string line)
        {
            List<string> values = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool inQuotes = false;

            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '"')
                {
                    // Inside quotes, a doubled quote stands for one literal quote. For example,
                    // "a""b" parses to a"b, and the index skips the second quote.
                    if (inQuotes && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        sb.Append('"');
                        i++;
                    }
                    else
                    {
                        inQuotes = !inQuotes;
                    }
                }
                else if (c == ',' && !inQuotes)
                {
                    // A comma ends a field only outside quotes, so "x,y",z gives the two fields
                    // x,y and z. Each field is trimmed of surrounding whitespace.
                    values.Add(sb.ToString().Trim());
                    sb.Clear();
                }
                else
                {
                    sb.Append(c);
                }
            }

            // The text after the last comma is always added, so a line with n commas gives n+1
            // fields, and an empty line gives one empty field.
            values.Add(sb.ToString().Trim());
            return values;
        }

        private static string EscapeCsvField(string value)
        {
            value = value ?? "";
            // Only fields that contain a comma, a quote or a line break are quoted. Inner quotes
            // are doubled, so a"b becomes "a""b", which ParseCsvLine reads back as a"b.
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
            {
                return value;
            }

            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        private static string GetCellText(IRange cell)
        {
            object value = cell.Value;
            if (value == null)
            {
                return "";
            }

            if (value is double)
            {
                // G15 with the invariant culture writes a period as the decimal separator and
                // drops binary noise. For example, 0.1+0.2 is saved as 0.3 rather than
                // 0.30000000000000004.
                return ((double)value).ToString("G15", CultureInfo.InvariantCulture);
            }

            if (value is float)
            {
                return ((float)value).ToString("G9", CultureInfo.InvariantCulture);
            }

            if (value is decimal)
            {
                return ((decimal)value).ToString(CultureInfo.InvariantCulture);
            }

            if (value is bool)
            {
                bool boolValue = (bool)value;
                // Booleans are written in the spreadsheet's TRUE/FALSE style and not as .NET's
                // True/False.
                return boolValue ? "TRUE" : "FALSE";
            }

            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
        }

        private static bool ShouldStoreAsNumber(int columnIndex, string value, out double number)
        {
            number = 0;
            // Columns 0 and 1 and anything past column 8 always stay text, so names such as 001
            // keep their leading zeros, and blank cells stay empty text.
            if (columnIndex < 2 || columnIndex > 8 || string.IsNullOrWhiteSpace(value))
            {
                return false;
            }

            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return true;
            }

            // The current culture is tried only when the invariant parse fails. Under a
            // comma-decimal culture this accepts 1,5 as 1.5, and the value is written back as 1.5
            // on save.
            return double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out number);
        }
    }
}
