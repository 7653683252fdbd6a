/*
 * Builds a result workbook from per-compound peak measurements, then derives summary,
 * internal-standard and calibration sheets from it. The constructor loads the template into the
 * wiz4 workbook control. It writes Area, RT, height, Peak_Width and Garuda from DataManager's
 * samples, using one row plan from BuildReportRows so a row means the same compound peak on every
 * metric sheet. The button handlers then work on that workbook alone: Button_Lipid_Index_Click
 * turns the metric sheets into Summary, Calibration_Click turns Summary into Calibration, and
 * Weighting_Click rescales and recolors the layout Calibration_Click leaves, so each reads what
 * the one before it wrote. Each handler wraps its workbook work in the control's lock. Column and
 * row extents are found by scanning for the first empty header or name cell, not stored between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using SpreadsheetGear;
using SpreadsheetGear.Themes;

namespace ComponentAnalysisEditor
{
    /// <summary>
    /// Window4.xaml の相互作用ロジック
    /// </summary>
    public partial class Window4 : System.Windows.Window
    {

        /// <summary>
        /// Returns the largest argument by the non-generic CompareTo, or default(T) (0 for double)
        /// when called with no arguments. A running result is kept only while it is strictly
        /// greater, so on a tie the later argument is taken. The _quanmax merge calls it with two
        /// parsed cell values, e.g. Max(40.0, 55.0) returns 55.
        /// </summary>
        public T Max<T>(params T[] nums) where T : IComparable
        {
            if (nums.Length == 0) return default(T);
            var result = nums[0];
            for (int i = 1; i < nums.Length; i++)
                result = result.CompareTo(nums[i]) > 0 ? result : nums[i];
            return result;
        }
        /// <summary>
        /// Mirror of Max: keeps the running result only while it is strictly smaller, returns
        /// default(T) for no arguments and is used by the _quanmin merge, e.g. Min(40.0, 55.0)
        /// returns 40.
        /// </summary>
        public T Min<T>(params T[] nums) where T : IComparable
        {
            if (nums.Length == 0) return default(T);
            var result = nums[0];
            for (int i = 1; i < nums.Length; i++)
                result = result.CompareTo(nums[i]) < 0 ? result : nums[i];
            return result;
        }
		/// <summary>
		/// Fills five sheets from DataManager.Instance.Samples. Each sample becomes a column on
		/// Area, RT, height and Peak_Width and a row on Garuda. Each planned report row, one per
		/// compound and peak index, becomes a row on the metric sheets, so a given cell position on
		/// those four sheets describes the same compound peak of the same sample.
		/// </summary>
		public Window4()
		{
            this.InitializeComponent();
            // The workbook with the seven result sheets ships beside the program.
            wiz4.ActiveWorkbook = SpreadsheetGear.Factory.GetWorkbook(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ResultTemplate.xlsx"));
            
            // The status box is display-only; it starts with a creation stamp, and the handlers
            // below overwrite it with save paths and input-error messages.
            TextBox_update.IsEnabled = false;
            TextBox_update.Text = "Result " + DateTime.Now.ToString();
            var wb = wiz4.ActiveWorkbook;

            // Ordering by Name fixes the left-to-right order of sample columns on the metric
            // sheets and the top-to-bottom order of Garuda rows.
            var specifiedSamples = DataManager.Instance.Samples
                                   .OrderBy(a => a.Name);

            // GetLock and ReleaseLock sit in try/finally so the control is unlocked even when a
            // lookup or cell write throws; every handler in this class uses the same pattern.
            wiz4.GetLock();
            try
            {
                // All five sheets are looked up by name, so the template has to provide Area, RT,
                // height, Peak_Width and Garuda. The WindowInfo objects carry the frozen-pane
                // settings applied after each sample.
                var ws_Area = wb.Worksheets["Area"];
                var cells_Area = ws_Area.Cells;
                var workbookView_Area = ws_Area.WindowInfo;

                var ws_RT = wb.Worksheets["RT"];
                var cells_RT = ws_RT.Cells;
                var workbookView_RT = ws_RT.WindowInfo;

                var ws_height = wb.Worksheets["height"];
                var cells_height = ws_height.Cells;
                var workbookView_height = ws_height.WindowInfo;

                var ws_Width = wb.Worksheets["Peak_Width"];
                var cells_Width = ws_Width.Cells;
                var workbookView_Width = ws_Width.WindowInfo;

                var ws_Garuda = wb.Worksheets["Garuda"];
                var cells_Garuda = ws_Garuda.Cells;
                var workbookView_Garuda = ws_Garuda.WindowInfo;

                // Garuda is transposed relative to the metric sheets: one row per sample from row
                // 1, the name prefix in column 0, the full name in column 1, and one area column
                // per report row from column 2.
                cells_Garuda[0, 0].Value = "Sample Name";
                cells_Garuda[0, 1].Value = "Data Name";

                string[] temp = new string[500];

                var samples = specifiedSamples.ToList();
                // The row plan is computed once for all samples, so every sample column uses the
                // same row positions; a sample without a given compound or peak leaves that row
                // blank or ND instead of shifting its data.
                var rows = BuildReportRows(samples);
                // y counts samples from 1. On Area, RT and height a sample's column is y + 1, so
                // the first sample lands in column 2 after name and comment; on Peak_Width it is y
                // + 5, column 6, after six descriptor columns; on Garuda y is the row.
                int y = 1;
                foreach (var item in samples)
                {
                    cells_Area[0, 0].Value = "Compound name";
                    cells_RT[0, 0].Value = "Compound name";
                    cells_height[0, 0].Value = "Compound name";
                    cells_Width[0, 0].Value = "Compound name";

                    cells_Area[0, 1].Value = "Comment";
                    cells_RT[0, 1].Value = "Comment";
                    cells_height[0, 1].Value = "Comment";
                    cells_Width[0, 1].Value = "Comment";

                    // Peak_Width alone carries the four extra descriptor columns 2 to 5 (ISTD,
                    // MRM, calibration target, second comment), which is why its sample columns
                    // are shifted four places further right.
                    cells_Width[0, 2].Value = "ISTD name";
                    cells_Width[0, 3].Value = "MRM tansition";
                    cells_Width[0, 5].Value = "Comment2";
                    cells_Width[0, 4].Value = "Calibration target name";

                    cells_Area[0, y + 1].Value = item.Name;
                    cells_RT[0, y + 1].Value = item.Name;
                    cells_height[0, y + 1].Value = item.Name;
                    cells_Width[0, y + 1 + 4].Value = item.Name;
                    cells_Garuda[y, 1].Value = item.Name;

                    // Split returns at least one element, so temp[0] always exists; with no
                    // underscore it is the whole name. A name like "S01_rep2" puts "S01" in Garuda
                    // column 0.
                    temp = item.Name.Split('_');

                    cells_Garuda[y, 0].Formula = temp[0];

                    // j indexes the shared report rows; rowOffset = j + 1 keeps row 0 free for
                    // headers, and on Garuda the same j maps to column j + 2.
                    for (int j = 0; j < rows.Count; j++)
                    {
                        var rowInfo = rows[j];
                        int rowOffset = j + 1;
                        // A sample with no Data list, or with fewer compounds than the longest
                        // sample, leaves this row's cells untouched, i.e. blank rather than ND.
                        if (item.Data == null || rowInfo.CompoundIndex >= item.Data.Count)
                        {
                            continue;
                        }

                        var data = item.Data[rowInfo.CompoundIndex];
                        // area is null when this sample has fewer peaks for the compound than the
                        // row's AreaIndex; every metric below then reads ND.
                        var area = GetReportArea(data, rowInfo.AreaIndex);
                        var comment = FormatReportComment(data, rowInfo, area);

                        // An integral of exactly 0 counts as no peak: Area shows ND, while Garuda
                        // gets a numeric 0, so the Garuda data cells written here are numbers
                        // only.
                        if (area == null || area.Integral == 0)
                        {
                            cells_Area[rowOffset, y + 1].Value = "ND";
                            cells_Garuda[y, j + 1 + 1].Value = 0;
                        }
                        else
                        {
                            cells_Area[rowOffset, y + 1].Value = area.Integral;
                            cells_Garuda[y, j + 1 + 1].Value = area.Integral;
                        }

                        // A missing area passes "0", which falls through to the white default, so
                        // a reused cell loses any earlier fill.
                        SetReportCellColor(cells_Area[rowOffset, y + 1], area == null ? "0" : area.Ja);

                        // RT is reported after subtracting the compound's Alignment, and a result
                        // of zero or below is ND. E.g. RT 5.2 with Alignment 0.3 writes about 4.9;
                        // RT 0.2 with Alignment 0.3 writes ND.
                        if (area == null || area.RT - data.Alignment <= 0)
                        {
                            cells_RT[rowOffset, y + 1].Value = "ND";
                        }
                        else
                        {
                            cells_RT[rowOffset, y + 1].Value = area.RT - data.Alignment;
                        }

                        // Only the RT sheet marks checked compounds; Area's fill comes from the Ja
                        // code instead.
                        if (data.IsChecked)
                        {
                            cells_RT[rowOffset, y + 1].Interior.Color = SpreadsheetGear.Color.FromArgb(200, 200, 255);
                        }

                        if (area == null || area.Maxvalue == 0)
                        {
                            cells_height[rowOffset, y + 1].Value = "ND";
                        }
                        else
                        {
                            cells_height[rowOffset, y + 1].Value = area.Maxvalue;
                        }

                        if (area == null || area.Peak_Width == 0)
                        {
                            cells_Width[rowOffset, y + 1 + 4].Value = "ND";
                        }
                        else
                        {
                            cells_Width[rowOffset, y + 1 + 4].Value = area.Peak_Width;
                        }

                        // Descriptor cells are rewritten by every sample that has this compound,
                        // so where samples disagree on name, comment, ISTD or transitions, the
                        // last sample in name order wins.
                        cells_Area[rowOffset, 0].Formula = data.Compound.Name;
                        cells_Area[rowOffset, 1].Formula = comment;

                        cells_RT[rowOffset, 0].Formula = data.Compound.Name;
                        cells_RT[rowOffset, 1].Formula = comment;

                        cells_height[rowOffset, 0].Formula = data.Compound.Name;
                        cells_height[rowOffset, 1].Formula = comment;

                        cells_Width[rowOffset, 0].Formula = data.Compound.Name;
                        cells_Width[rowOffset, 1].Formula = comment;

                        cells_Width[rowOffset, 2].Formula = data.ISTD;
                        // The MRM cell joins Q1 and Q3 with ">", e.g. Q1 500.3 and Q3 184.1 give
                        // "500.3>184.1".
                        cells_Width[rowOffset, 3].Formula = data.Q1 + ">" + data.Q3;
                        cells_Width[rowOffset, 5].Formula = data.Comment2;
                        cells_Width[rowOffset, 4].Formula = data.Calib;

                        // Garuda columns are labelled by the comment alone, while the metric
                        // sheets label rows by compound name and comment.
                        cells_Garuda[0, j + 1 + 1].Formula = comment;
                    }

                    // Pane settings are reapplied on every pass with identical values. Area, RT
                    // and height freeze the header row and the name and comment columns;
                    // Peak_Width freezes six columns so its descriptors stay in view while
                    // scrolling across samples.
                    workbookView_Area.ScrollRow = 0;
                    workbookView_Area.ScrollColumn = 0;
                    workbookView_Area.SplitRows = 1;
                    workbookView_Area.SplitColumns = 2;
                    workbookView_Area.FreezePanes = true;

                    workbookView_RT.ScrollRow = 0;
                    workbookView_RT.ScrollColumn = 0;
                    workbookView_RT.SplitRows = 1;
                    workbookView_RT.SplitColumns = 2;
                    workbookView_RT.FreezePanes = true;

                    workbookView_height.ScrollRow = 0;
                    workbookView_height.ScrollColumn = 0;
                    workbookView_height.SplitRows = 1;
                    workbookView_height.SplitColumns = 2;
                    workbookView_height.FreezePanes = true;

                    workbookView_Width.ScrollRow = 0;
                    workbookView_Width.ScrollColumn = 0;
                    workbookView_Width.SplitRows = 1;
                    workbookView_Width.SplitColumns = 6;
                    workbookView_Width.FreezePanes = true;

                    // Only the descriptor columns are auto-fitted; the sample columns keep their
                    // existing widths.
                    cells_Area["A:B"].Columns.AutoFit();
                    cells_RT["A:B"].Columns.AutoFit();
                    cells_height["A:B"].Columns.AutoFit();
                    cells_Width["A:F"].Columns.AutoFit();


                    y += 1;
                }
            }
            finally
            {
                wiz4.ReleaseLock();
            }
        }

        /// <summary>
        /// Plans the metric-sheet rows as (compound index, peak index) pairs. Compound indexes run
        /// up to the longest Data list; null samples and null Data lists are skipped, and with none
        /// left the plan is empty. For each compound, the row count is the largest report-area
        /// count any sample has at that index.
        /// </summary>
        private static List<ReportRowInfo> BuildReportRows(List<Sample> samples)
        {
            var rows = new List<ReportRowInfo>();
            int maxCompoundCount = samples
                .Where(sample => sample != null && sample.Data != null)
                .Select(sample => sample.Data.Count)
                .DefaultIfEmpty(0)
                .Max();

            for (int compoundIndex = 0; compoundIndex < maxCompoundCount; compoundIndex++)
            {
                int areaCount = samples
                    .Where(sample => sample != null && sample.Data != null && compoundIndex < sample.Data.Count)
                    .Select(sample => GetReportAreas(sample.Data[compoundIndex]).Count)
                    .DefaultIfEmpty(1)
                    .Max();

                // A maximum of 0 means every sample has an empty area list here; one row is still
                // planned so the compound appears, with ND. E.g. sample A with 2 peaks and sample
                // B with 1 at compound 0 give rows (0,0) and (0,1), and B reads ND in the second.
                if (areaCount <= 0)
                {
                    areaCount = 1;
                }

                for (int areaIndex = 0; areaIndex < areaCount; areaIndex++)
                {
                    rows.Add(new ReportRowInfo
                    {
                        CompoundIndex = compoundIndex,
                        AreaIndex = areaIndex,
                        AreaCount = areaCount
                    });
                }
            }

            return rows;
        }

        /// <summary>
        /// Returns the peaks reported for one compound. A non-empty Areas list is used as is, cut
        /// to the configured maximum with GetRange, which returns a new list of the first entries,
        /// e.g. 5 areas with a maximum of 3 yield the first 3. With no Areas, one area is built
        /// from the compound's own peak fields, but only when TimeTo is after TimeFrom; otherwise
        /// the list is empty and the compound reports ND.
        /// </summary>
        private static List<AreaData> GetReportAreas(CompoundData data)
        {
            if (data.Areas != null && data.Areas.Count > 0)
            {
                int maxAreaCount = CompoundData.GetConfiguredMaxAreaCount();
                if (data.Areas.Count > maxAreaCount)
                {
                    return data.Areas.GetRange(0, maxAreaCount);
                }

                return data.Areas;
            }

            var areas = new List<AreaData>();
            if (data.TimeTo > data.TimeFrom)
            {
                areas.Add(new AreaData
                {
                    TimeFrom = data.TimeFrom,
                    TimeTo = data.TimeTo,
                    Integral = data.Integral,
                    RT = data.RT,
                    Maxvalue = data.Maxvalue,
                    Peak_Width = data.Peak_Width,
                    Ja = data.Ja,
                    Area_value = data.Area_value,
                    Intensity_threshold = data.Intensity_threshold
                });
            }

            return areas;
        }

        /// <summary>
        /// Index-checked lookup: a negative or past-the-end index gives null instead of throwing,
        /// and the constructor turns that null into ND cells. The area list is rebuilt on every
        /// call.
        /// </summary>
        private static AreaData GetReportArea(CompoundData data, int areaIndex)
        {
            var areas = GetReportAreas(data);
            if (areaIndex >= 0 && areaIndex < areas.Count)
            {
                return areas[areaIndex];
            }

            return null;
        }

        /// <summary>
        /// The text depends on the compound's Comment alone, trimmed, with null giving an empty
        /// string, so all peak rows of a compound share one comment; the merge step later keys on
        /// tags inside this comment.
        /// </summary>
        private static string FormatReportComment(CompoundData data, ReportRowInfo row, AreaData area)
        {
            if (data.Comment == null)
            {
                return "";
            }

            return data.Comment.Trim();
        }

        /// <summary>
        /// "1" to "4" each map to their own fill; any other code, including the "0" passed for a
        /// missing area, resets the cell to white.
        /// </summary>
        private static void SetReportCellColor(IRange cell, string ja)
        {
            switch (ja)
            {
                case "1":
                    cell.Interior.Color = SpreadsheetGear.Color.FromArgb(255, 220, 220);
                    break;
                case "2":
                    cell.Interior.Color = SpreadsheetGear.Color.FromArgb(255, 255, 210);
                    break;
                case "3":
                    cell.Interior.Color = SpreadsheetGear.Color.FromArgb(230, 255, 230);
                    break;
                case "4":
                    cell.Interior.Color = SpreadsheetGear.Color.FromArgb(200, 200, 200);
                    break;
                default:
                    cell.Interior.Color = SpreadsheetGear.Color.FromArgb(255, 255, 255);
                    break;
            }
        }

        /// <summary>
        /// One planned metric-sheet row: which entry of each sample's Data list it shows, which of
        /// that compound's peaks, and how many peak rows the compound has.
        /// </summary>
        private class ReportRowInfo
        {
            public int CompoundIndex { get; set; }
            public int AreaIndex { get; set; }
            public int AreaCount { get; set; }
        }


        /// <summary>
        /// Saves the whole workbook to a chosen path. FilterIndex is 1-based, so the dialog opens
        /// on the all-files filter. The content is always written as an .xlsx Open XML workbook,
        /// whatever extension the name carries.
        /// </summary>
        private void Button_save_Click(object sender, RoutedEventArgs e)
        {
            var wb = wiz4.ActiveWorkbook;

            SaveFileDialog dlg = new SaveFileDialog();
            dlg.FileName = "newfile.xlsx";
            dlg.InitialDirectory = System.Environment.CurrentDirectory;
            dlg.Filter = "Excel file|*.xlsx|all file(*.*)|*.*";
            dlg.FilterIndex = 2;
            dlg.Title = "Please select the file you wish to save to";
            dlg.RestoreDirectory = true;
            dlg.OverwritePrompt = true;
            dlg.CheckPathExists = true;

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // A name typed without any extension gets ".xlsx" appended; cancelling the dialog
                // changes neither the workbook nor the status text.
                if (Path.GetExtension(dlg.FileName) == "")
                {
                    dlg.FileName += ".xlsx";
                }
                TextBox_update.Text = "Save file " + dlg.FileName.ToString();

                wiz4.GetLock();
                try
                {
                    wb.SaveAs(dlg.FileName, FileFormat.OpenXMLWorkbook);
                }
                finally
                {
                    wiz4.ReleaseLock();
                }
            }
        }

        /// <summary>
        /// Sorts the data rows of Area, RT, height and Peak_Width, each sheet on its own, by column
        /// B (comment) and then column A (compound name), ascending. The range starts at row 2, so
        /// headers stay put, and whole rows move, including descriptor and statistics columns. All
        /// four sheets carry the same name and comment on each row, so the same keys over the same
        /// starting order keep their rows lined up.
        /// </summary>
        private void Button_sort_Click(object sender, RoutedEventArgs e)
        {
            var wb = wiz4.ActiveWorkbook;
            wiz4.GetLock();
            try
            {
                var ws_Area = wb.Worksheets["Area"];
                var cells_Area = ws_Area.Cells;

                var ws_RT = wb.Worksheets["RT"];
                var cells_RT = ws_RT.Cells;

                var ws_height = wb.Worksheets["height"];
                var cells_height = ws_height.Cells;


                var ws_Width = wb.Worksheets["Peak_Width"];
                var cells_Width = ws_Width.Cells;

                // Rows past 5000 and columns past ZZ are outside the sorted range and do not move.
                var range = cells_Area["A2:ZZ5000"];
                var range2 = cells_RT["A2:ZZ5000"];
                var range3 = cells_height["A2:ZZ5000"];
                var range4 = cells_Width["A2:ZZ5000"];
                // Key indexes are offsets within the range: 1 is column B, 0 is column A.
                // TextAsNumber lets numeric-looking text compare as numbers.
                var SK1 = new SpreadsheetGear.SortKey(1, SpreadsheetGear.SortOrder.Ascending, SpreadsheetGear.SortDataOption.TextAsNumber);
                var SK2 = new SpreadsheetGear.SortKey(0, SpreadsheetGear.SortOrder.Ascending, SpreadsheetGear.SortDataOption.TextAsNumber);
                range.Sort(SpreadsheetGear.SortOrientation.Rows, false, SK1, SK2);
                range2.Sort(SpreadsheetGear.SortOrientation.Rows, false, SK1, SK2);
                range3.Sort(SpreadsheetGear.SortOrientation.Rows, false, SK1, SK2);
                range4.Sort(SpreadsheetGear.SortOrientation.Rows, false, SK1, SK2);
            }
            finally
            {
                wiz4.ReleaseLock();
            }
            
        }


        /// <summary>
        /// Rebuilds Summary from the metric sheets as they stand, so an earlier sort or edit
        /// changes the outcome. In order it copies descriptors, copies the data headers, adds
        /// per-row Average/SD/RSD to Area, RT and height, and writes detection-limit-filtered
        /// values. It then folds tagged rows into the row above, turns values of zero or below into
        /// ND, resolves ISTD and calibration-target names to row numbers, and writes
        /// ISTD-normalized formulas to a block on the right.
        /// </summary>
        private void Button_Lipid_Index_Click(object sender, RoutedEventArgs e)
        {
            string lip_text = TextBox_update3.Text;
            double cur_Lip;
            double dummey_Lip = 0;
            // The detection limit must parse as a double; otherwise only the status text changes
            // and the workbook is left alone, since the return comes before the lock.
            if (double.TryParse(lip_text, out dummey_Lip))
            {
                cur_Lip = dummey_Lip;
            }
            else
            {
                TextBox_update.Text = "Detection Limit value Error " + DateTime.Now.ToString();
                return;
            }
            var quan = listbox_quan.SelectedItem;
            var quan2 = listbox_quan2.SelectedItem;
            wiz4.GetLock();
            try
            {
                var wb = wiz4.ActiveWorkbook;
                var specifiedSamples = DataManager.Instance.Samples;
                var ws_Area = wb.Worksheets["Area"];
                var cells_Area = ws_Area.Cells;

                var ws_RT = wb.Worksheets["RT"];
                var cells_RT = ws_RT.Cells;

                var ws_height = wb.Worksheets["Height"];
                var cells_height = ws_height.Cells;


                var ws_Width = wb.Worksheets["Peak_Width"];
                var cells_Width = ws_Width.Cells;

                var ws_Summary = wb.Worksheets["Summary"];
                var cells_Summary = ws_Summary.Cells;


                var ws_Calibration = wb.Worksheets["Calibration"];
                var cells_Calibration = ws_Calibration.Cells;

                // Both sheets start empty on every run, so any earlier Calibration output is lost
                // and has to be built again from the new Summary.
                ws_Summary.Cells.Clear();
                ws_Calibration.Cells.Clear();

                // Summary columns 0 to 9 hold descriptors; metric-sheet data column c goes to
                // Summary column c + 10, so the first data column, 2, lands in column 12.
                int def_comment = 10;

                foreach (var item in specifiedSamples)
                {

                    // The loop ends at the first Peak_Width row whose name cell is empty.
                    for (int k = 0; cells_Width[k + 1, 0].Value != null; k++)
                    {
                        // These fields are copied once only, because the loop breaks after the
                        // first sample. Width columns 3, 2 and 4 (MRM, ISTD, calibration target)
                        // go to Summary columns 5, 2 and 7. The loop runs over the Peak_Width
                        // rows, which are the report rows the Summary rows come from.
                        cells_Summary[k + 1, 5].Formula = cells_Width[k + 1, 3].Text;
                        cells_Summary[k + 1, 2].Formula = cells_Width[k + 1, 2].Text;
                        cells_Summary[k + 1, 7].Formula = cells_Width[k + 1, 4].Text;
                    }

                    break;
                }

                // define sample row as the number of samples analyzed
                int sample_row = 1;
                // define compound row as the number of compounds measured
                int compound_row = 2;
                string[] temp2;

                // Scans Area's header row from column 2 to the first empty cell, leaving
                // compound_row one past the last data column: data in columns 2 to 4 gives 5. The
                // later Summary offsets are all derived from this value.
                while (cells_Area[0, compound_row].Value != null)
                {
                    cells_Summary[0, compound_row + def_comment].Formula = cells_Area[0, compound_row].Text;
                    compound_row++;
                }

                // Walks Area rows from row 1 until column 0 is empty; Summary row n is built from
                // Area row n, and from Peak_Width row n above.
                while (cells_Area[sample_row, 0].Value != null)
                {
                    IRange range_Area = ws_Area.Cells[sample_row, 2, sample_row, compound_row - 1];
                    IRange range_RT = ws_RT.Cells[sample_row, 2, sample_row, compound_row - 1];
                    IRange range_height = ws_height.Cells[sample_row, 2, sample_row, compound_row - 1];

                    // Statistics go two to four columns after the last data column, leaving column
                    // compound_row empty; on a rerun, that gap stops the header scan at the same
                    // place, so Average, SD and RSD are never read as data. SD is the population
                    // form and RSD is SD / mean * 100, e.g. mean 50 and SD 5 give 10. FIXED
                    // returns text, with two decimals by default.
                    cells_RT[sample_row, compound_row + 1].Value = "=FIXED(Average(" + range_RT + "))";
                    cells_RT[sample_row, compound_row + 2].Value = "=FIXED(Stdev.p(" + range_RT + "))";
                    cells_RT[sample_row, compound_row + 3].Value = "=FIXED(Stdev.p(" + range_RT + ") / Average(" + range_RT + ")*100)";

                    cells_Area[sample_row, compound_row + 1].Value = "=FIXED(Average(" + range_Area + "))";
                    cells_Area[sample_row, compound_row + 2].Value = "=FIXED(Stdev.p(" + range_Area + "))";
                    cells_Area[sample_row, compound_row + 3].Value = "=FIXED(Stdev.p(" + range_Area + ") / Average(" + range_Area + ")*100)";

                    cells_height[sample_row, compound_row + 1].Value = "=FIXED(Average(" + range_height + "))";
                    cells_height[sample_row, compound_row + 2].Value = "=FIXED(Stdev.p(" + range_height + "))";
                    cells_height[sample_row, compound_row + 3].Value = "=FIXED(Stdev.p(" + range_height + ") / Average(" + range_height + ")*100)";

                    cells_RT[0, compound_row + 1].Value = "Average";
                    cells_Area[0, compound_row + 1].Value = "Average";
                    cells_height[0, compound_row + 1].Value = "Average";

                    cells_RT[0, compound_row + 2].Value = "SD";
                    cells_Area[0, compound_row + 2].Value = "SD";
                    cells_height[0, compound_row + 2].Value = "SD";

                    cells_RT[0, compound_row + 3].Value = "RSD";
                    cells_Area[0, compound_row + 3].Value = "RSD";
                    cells_height[0, compound_row + 3].Value = "RSD";

                    // AVERAGE over a row with no numeric cell, all ND for instance, yields a
                    // division-by-zero error; in that case the "mean±SD" RT text is not written.
                    if (!cells_RT[sample_row, compound_row + 1].Text.Contains("#DIV"))
                    {
                        cells_Summary[sample_row, 4].Value =
                            cells_RT[sample_row, compound_row + 1].Text + "±" +
                            cells_RT[sample_row, compound_row + 2].Text;
                    }



                    cells_Summary[sample_row, 0].Value = cells_Area[sample_row, 0].Text;
                    cells_Summary[sample_row, 1].Value = cells_Area[sample_row, 1].Text;

                    int x = 2;
                    while (x < compound_row)
                    {



                        string the_text_height = cells_height[sample_row, x].Text;
                        string the_text_Area = cells_Area[sample_row, x].Text;

                        // ND, and the blank cell of a sample without this compound, are read as
                        // 0, so double.Parse accepts them and the value then falls under any
                        // detection limit of zero or more.
                        if (the_text_Area == "ND" || the_text_Area == "")
                        {
                            the_text_Area = "0";
                        }
                        if (the_text_height == "ND" || the_text_height == "")
                        {
                            the_text_height = "0";
                        }

                        double the_text_double;
                        double the_2;
                        // listbox_quan picks the quantity: index 0 reports Area but tests height
                        // against the limit, index 1 reports and tests height, and any other
                        // index, including -1 for no selection, writes 0.
                        if (listbox_quan.SelectedIndex == 0)
                        {
                            the_text_double = double.Parse(the_text_Area);
                            the_2 = double.Parse(the_text_height);
                        }
                        else if (listbox_quan.SelectedIndex == 1)
                        {
                            the_text_double = double.Parse(the_text_height);
                            the_2 = double.Parse(the_text_height);
                        }
                        else
                        {
                            the_text_double = 0;
                            the_2 = 0;
                        }


                        // Values whose test quantity is at or below the limit become 0. E.g. with
                        // limit 100, area 5000 with height 80 becomes 0, and with height 150 stays
                        // 5000. Cell text other than a number, ND or blank makes double.Parse
                        // throw, leaving the handler through finally with Summary partly written.
                        if (the_2 <= cur_Lip)
                        {
                            the_text_double = 0;
                        }

                        cells_Summary[sample_row, x + def_comment].Value = the_text_double;

                        x = x + 1;
                    }
                    sample_row = sample_row + 1;
                }

                // Folds each row whose comment contains a tag into the row above, then deletes it
                // and steps i back, so the row that moves up is checked at the same index.
                // Consecutive tagged rows thus all fold into the same untagged row, e.g. A,
                // B_quan, C_quan sums A, B and C when all are positive. sample_row is not reduced
                // by deletions, so the last passes meet empty rows, whose blank comment matches no
                // tag. Longer tags are tested before _qual and _quan because they contain them.
                for (int i = 1; i <= sample_row; i++)
                {

                    string temp11 = cells_Summary[i, 1].Text;
                    // _qualplus adds this row's quan MRM to the qual MRM list (column 6) of the
                    // row above and keeps each value above only when both rows are positive, else
                    // 0. E.g. 1200 above and 300 here keep 1200; 1200 and 0 give 0. The
                    // qualifier's own values leave with its row.
                    if (temp11.Contains("_qualplus"))
                    {

                        if (cells_Summary[i - 1, 6].Text == "")
                        {
                            cells_Summary[i - 1, 6].Formula = cells_Summary[i, 5].Text;
                        }
                        else
                        {
                            cells_Summary[i - 1, 6].Formula = cells_Summary[i - 1, 6].Text + " , " + cells_Summary[i, 5].Text;
                        }
                        int o = 2;
                        while (cells_Summary[i, o + def_comment].Value != null)
                        {
                            double K1 = double.Parse(cells_Summary[i - 1, o + def_comment].Text);
                            double k2 = double.Parse(cells_Summary[i, o + def_comment].Text);
                            if (K1 <= 0 || k2 <= 0)
                            {
                                cells_Summary[i - 1, o + def_comment].Value = 0;
                            }
                            else
                            {
                                cells_Summary[i - 1, o + def_comment].Value = K1;
                            }
                            o = o + 1;
                        }
                        cells_Summary[i, 1].EntireRow.Delete();
                        i = i - 1;
                    }
                    else if (temp11.Contains("_qualbetween"))
                    {
                        // The two numbers after _qualbetween are percentages, the first the upper
                        // and the second the lower bound for this row's value relative to the row
                        // above: "_qualbetween120_80" gives 1.2 and 0.8. Without a separator and
                        // second number the match fails and only the MRM is recorded.
                        Match max_m = Regex.Match(temp11, @"_qualbetween(\d+)[^0-9]+(\d+)");
                        if (max_m.Success)
                        {
                            double maxValue_2 = double.Parse(max_m.Groups[1].Value) / 100;
                            double minValue_2 = double.Parse(max_m.Groups[2].Value) / 100;
                            int o = 2;
                            while (cells_Summary[i, o + def_comment].Value != null)
                            {
                                double K1 = double.Parse(cells_Summary[i - 1, o + def_comment].Text);
                                double k2 = double.Parse(cells_Summary[i, o + def_comment].Text);
                                // A ratio inside the bounds leaves the cell as is. Otherwise the
                                // row above turns yellow when the value is at least half the lower
                                // bound and K1 * max is at least 1.5 times the value, and red in
                                // all other cases. With 100 above and bounds 0.8 and 1.2, 60 is
                                // yellow (40 ≤ 60, 120 ≥ 90) and 30 is red. A value above the
                                // upper bound always ends red, since 1.5 times it exceeds K1 * max
                                // too.
                                if ((K1 * minValue_2 <= k2) && (K1 * maxValue_2 >= k2))
                                {

                                }
                                else
                                {
                                    if ((K1 * minValue_2 * 0.5 <= k2) && (K1 * maxValue_2 >= k2 * 1.5))
                                    {
                                        cells_Summary[i - 1, o + def_comment].Interior.Color = SpreadsheetGear.Color.FromArgb(255, 255, 80);
                                    }
                                    else
                                    {
                                        cells_Summary[i - 1, o + def_comment].Interior.Color = SpreadsheetGear.Color.FromArgb(255, 80, 80);
                                    }

                                }
                                o = o + 1;
                            }
                        }
                        // Unlike _qualplus, the values of the row above are only colored here,
                        // never changed.
                        if (cells_Summary[i - 1, 6].Text == "")
                        {
                            cells_Summary[i - 1, 6].Formula = cells_Summary[i, 5].Text;
                        }
                        else
                        {
                            cells_Summary[i - 1, 6].Formula = cells_Summary[i - 1, 6].Text + " , " + cells_Summary[i, 5].Text;
                        }
                        cells_Summary[i, 1].EntireRow.Delete();
                        i = i - 1;
                    }

                    else if (temp11.Contains("_qual"))
                    {
                        // _qual only records this row's MRM on the row above; its values are
                        // discarded with the row.
                        if (cells_Summary[i - 1, 6].Text == "")
                        {
                            cells_Summary[i - 1, 6].Formula = cells_Summary[i, 5].Text;
                        }
                        else
                        {
                            cells_Summary[i - 1, 6].Formula = cells_Summary[i - 1, 6].Text + " , " + cells_Summary[i, 5].Text;
                        }
                        cells_Summary[i, 1].EntireRow.Delete();
                        i = i - 1;
                    }
                    else if (temp11.Contains("_quanplus"))
                    {
                        // _quanplus adds the two rows unconditionally, zeros from the detection
                        // limit included, and appends this row's MRM to the quan MRM list of the
                        // row above, joined by " , ".
                        int o = 2;
                        while (cells_Summary[i, o + def_comment].Value != null)
                        {
                            cells_Summary[i - 1, o + def_comment].Value = double.Parse(cells_Summary[i - 1, o + def_comment].Text) + double.Parse(cells_Summary[i, o + def_comment].Text);
                            o = o + 1;
                        }
                        cells_Summary[i - 1, 5].Formula = cells_Summary[i - 1, 5].Text + " , " + cells_Summary[i, 5].Text;
                        cells_Summary[i, 1].EntireRow.Delete();
                        i = i - 1;
                    }
                    else if (temp11.Contains("_quanmin"))
                    {
                        // _quanmin and _quanmax keep the smaller or the larger value per column,
                        // e.g. 40 and 55 give 40 or 55.
                        int o = 2;
                        while (cells_Summary[i, o + def_comment].Value != null)
                        {
                            cells_Summary[i - 1, o + def_comment].Value = Min(double.Parse(cells_Summary[i - 1, o + def_comment].Text), double.Parse(cells_Summary[i, o + def_comment].Text));
                            o = o + 1;
                        }
                        cells_Summary[i - 1, 5].Formula = cells_Summary[i - 1, 5].Text + " , " + cells_Summary[i, 5].Text;
                        cells_Summary[i, 1].EntireRow.Delete();
                        i = i - 1;
                    }
                    else if (temp11.Contains("_quanmax"))
                    {
                        int o = 2;
                        while (cells_Summary[i, o + def_comment].Value != null)
                        {
                            cells_Summary[i - 1, o + def_comment].Value = Max(double.Parse(cells_Summary[i - 1, o + def_comment].Text), double.Parse(cells_Summary[i, o + def_comment].Text));
                            o = o + 1;
                        }
                        cells_Summary[i - 1, 5].Formula = cells_Summary[i - 1, 5].Text + " , " + cells_Summary[i, 5].Text;
                        cells_Summary[i, 1].EntireRow.Delete();
                        i = i - 1;
                    }
                    else if (temp11.Contains("_quansubt"))
                    {
                        // _quansubt stores the row above minus this row, which can go negative;
                        // the ND pass below turns any result of zero or less into ND, e.g. 500 -
                        // 650 = -150 becomes ND.
                        int o = 2;
                        while (cells_Summary[i, o + def_comment].Value != null)
                        {
                            double K1 = double.Parse(cells_Summary[i - 1, o + def_comment].Text);
                            double k2 = double.Parse(cells_Summary[i, o + def_comment].Text);


                            cells_Summary[i - 1, o + def_comment].Value = K1 - k2;
                            o = o + 1;
                        }
                        cells_Summary[i - 1, 5].Formula = cells_Summary[i - 1, 5].Text + " , " + cells_Summary[i, 5].Text;
                        cells_Summary[i, 1].EntireRow.Delete();
                        i = i - 1;
                    }
                    else if (temp11.Contains("_quan"))
                    {

                        // _quan sums like _quanplus but gives 0 when either value is zero or
                        // below, so one transition lost under the detection limit makes the
                        // combined value ND. E.g. 300 and 200 give 500; 300 and 0 give 0.
                        int o = 2;
                        while (cells_Summary[i, o + def_comment].Value != null)
                        {
                            double K1 = double.Parse(cells_Summary[i - 1, o + def_comment].Text);
                            double k2 = double.Parse(cells_Summary[i, o + def_comment].Text);
                            if (K1 <= 0 || k2 <= 0)
                            {
                                cells_Summary[i - 1, o + def_comment].Value = 0;
                            }
                            else
                            {
                                cells_Summary[i - 1, o + def_comment].Value = K1 + k2;
                            }
                            o = o + 1;
                        }
                        cells_Summary[i - 1, 5].Formula = cells_Summary[i - 1, 5].Text + " , " + cells_Summary[i, 5].Text;
                        cells_Summary[i, 1].EntireRow.Delete();
                        i = i - 1;


                    }

                }
                // ND text is written only after all merges, because the merge arithmetic above
                // parses these cells as numbers.
                for (int i = 1; i <= sample_row; i++)
                {
                    int m = 2;
                    while (cells_Summary[i, m + def_comment].Value != null)
                    {
                        if (double.Parse(cells_Summary[i, m + def_comment].Text) <= 0)
                        {
                            cells_Summary[i, m + def_comment].Formula = "ND";
                        }
                        m = m + 1;
                    }
                }
                // Lookup tables indexed by Summary row: temp holds the ISTD name, alo the compound
                // name, alo_2 the comment, alo_3 the calibration target; temp_2 and temp3 receive
                // the matched ISTD and calibration rows. Their size of 10000 caps the row count; a
                // row number of 10000 or more throws IndexOutOfRangeException.
                string[] temp = new string[10000];
                int[] temp_2 = new int[10000];
                string[] alo = new string[10000];
                string[] alo_2 = new string[10000];
                string[] alo_3 = new string[10000];
                int[] temp3 = new int[10000];


                sample_row = 1;
                while (cells_Summary[sample_row, 0].Value != null)
                {
                    alo[sample_row] = cells_Summary[sample_row, 0].Text.Trim();

                    // With any listbox_quan2 index other than 0, names and comments are also
                    // copied to Calibration, one row lower than in Summary.
                    if (listbox_quan2.SelectedIndex != 0)
                    {
                        cells_Calibration[sample_row + 1, 0].Formula = cells_Summary[sample_row, 0].Text;
                        cells_Calibration[sample_row + 1, 1].Formula = cells_Summary[sample_row, 1].Text;
                    }

                    alo_2[sample_row] = cells_Summary[sample_row, 1].Text.Trim();
                    temp[sample_row] = cells_Summary[sample_row, 2].Text.Trim();
                    alo_3[sample_row] = cells_Summary[sample_row, 7].Text.Trim();
                    sample_row = sample_row + 1;
                }

                // Every row's ISTD reference and calibration target is compared with each Summary
                // row's name and comment; a match stores that row index plus one, the
                // spreadsheet's 1-based row number. Later rows overwrite earlier matches, so a
                // duplicated name resolves to its last occurrence. A calibration target is only
                // tried for rows that also have an ISTD name.
                int istd_row = 1;
                string[] seperator = { @"##" };
                while (cells_Summary[istd_row, 0].Value != null)
                {
                    for (int i = 0; i < sample_row + 1; i++)
                    {
                        if (temp[i] != null && temp[i] != "")
                        {
                            // A "name##factor" reference matches on the part before "##". A
                            // reference containing "_self_" and longer than six characters drops
                            // its first six, the length of "_self_", so "_self_X" looks up "X".
                            // Anything else must match in full.
                            if (temp[i].Contains("##"))
                            {
                                temp2 = temp[i].Split(seperator, System.StringSplitOptions.None);
                            }
                            else if (temp[i].Contains("_self_") && temp[i].Length > 6)
                            {
                                temp2 = new string[1];
                                temp2[0] = temp[i].Substring(6).Trim();
                            }
                            else
                            {
                                temp2 = new string[1];
                                temp2[0] = temp[i];
                            }
                            if (temp2[0].Trim() == cells_Summary[istd_row, 0].Text.Trim() || temp2[0].Trim() == cells_Summary[istd_row, 1].Text.Trim())
                            {

                                temp_2[i] = istd_row + 1;
                            }
                            if (alo_3[i] != null && alo_3[i] != "")
                            {
                                if (alo_3[i].Trim() == cells_Summary[istd_row, 0].Text.Trim() || alo_3[i].Trim() == cells_Summary[istd_row, 1].Text.Trim())
                                {
                                    temp3[i] = istd_row + 1;

                                }
                            }
                        }


                    }

                    istd_row = istd_row + 1;
                }

                cells_Summary[0, 0].Value = "Compound name";
                cells_Summary[0, 1].Value = "comment";
                cells_Summary[0, 2].Value = "ISTD name";
                cells_Summary[0, 3].Value = "ISTD row";
                cells_Summary[0, 4].Value = "RT";
                cells_Summary[0, 5].Value = "MRM(quan)";
                cells_Summary[0, 6].Value = "MRM(qual)";
                cells_Summary[0, 7].Value = "Calibration target name";
                cells_Summary[0, 8].Value = "Calib row";
                // The normalized block repeats the data headers with an "_ISTD" suffix, shifted
                // right by compound_row columns: Summary column 10 + k maps to 10 + compound_row +
                // k. With compound_row 5, data in 12 to 14 map to 17 to 19.
                int sup_ISTD_Area = 10;

                for (int i = 1; i < compound_row; i++)
                {
                    if (cells_Summary[0, def_comment + i].Text != "")
                    {
                        cells_Summary[0, sup_ISTD_Area + compound_row + i].Value = cells_Summary[0, def_comment + i].Value + ("_ISTD");
                    }
                }


                sample_row = 1;



                while (cells_Summary[sample_row, 0].Text != "")
                {
                    // Column 8 gets the matched calibration row, or 0 when the target name matched
                    // no Summary row.
                    if (alo_3[sample_row] != null & alo_3[sample_row] != "")
                    {
                        cells_Summary[sample_row, 8].Value = temp3[sample_row];
                    }


                    // A row whose ISTD name contains "_self_" gets its raw values copied into the
                    // normalized block, so it is not divided by a reference.
                    for (int i = 1; i < istd_row; i++)
                    {
                        for (int k = 1; k < compound_row; k++)
                        {
                            if (cells_Summary[sample_row, 2].Text.Contains("_self_"))
                            {
                                cells_Summary[sample_row, sup_ISTD_Area + compound_row + k].Value = cells_Summary[sample_row, def_comment + k].Text;
                            }
                        }
                        // Row i is this Summary row itself or another with the same name and
                        // comment; its resolved ISTD row (0 when unresolved) goes to column 3, and
                        // a 0 skips the normalization below.
                        if (cells_Summary[sample_row, 0].Text.Trim() == alo[i] && cells_Summary[sample_row, 1].Text.Trim() == alo_2[i])
                        {

                            if (temp[i] != "")
                            {
                                cells_Summary[sample_row, 3].Value = temp_2[i];



                                for (int k = 1; k < compound_row; k++)
                                {
                                    if (cells_Summary[sample_row, def_comment + k].Value != null && temp_2[i] != 0)
                                    {
                                        double currentValue;
                                        double ISTDValue;
                                        // A formula =value/ISTD*factor is written only when both
                                        // cells parse and neither is 0. The factor is the number
                                        // after "##" in the ISTD name, or 1 when it is absent or
                                        // fails to convert. E.g. "IS##0.5" with value 2000 and
                                        // ISTD 4000 gives 0.25. The formula references both cells,
                                        // so later edits to them recalculate.
                                        if (double.TryParse(cells_Summary[sample_row, def_comment + k].Text, out currentValue) && double.TryParse(cells_Summary[temp_2[i] - 1, def_comment + k].Text, out ISTDValue) && ISTDValue != 0 && currentValue != 0)
                                        {
                                            double sup_ISTD_Area_Contents = 1;
                                            if (temp[i].Contains("##"))
                                            {
                                                string[] gui = temp[i].Split(seperator, System.StringSplitOptions.None);

                                                try
                                                {
                                                    sup_ISTD_Area_Contents = Convert.ToDouble(gui[1]);
                                                }
                                                catch
                                                {
                                                    sup_ISTD_Area_Contents = 1;
                                                }
                                            }
                                            if (sup_ISTD_Area_Contents > 0)
                                            {
                                                currentValue = currentValue * sup_ISTD_Area_Contents;
                                            }

                                            cells_Summary[sample_row, sup_ISTD_Area + compound_row + k].Value = "=" + cells_Summary[sample_row, def_comment + k].Address + "/" + cells_Summary[temp_2[i] - 1, def_comment + k].Address + "*" + sup_ISTD_Area_Contents.ToString();
                                        }

                                        // A numeric value against a non-numeric ISTD such as ND
                                        // gives "ISTD er"; a non-numeric value against a numeric
                                        // ISTD gives ND; when both are non-numeric the cell is
                                        // left as is.
                                        if ((double.TryParse(cells_Summary[sample_row, def_comment + k].Text, out currentValue)) && (!double.TryParse(cells_Summary[temp_2[i] - 1, def_comment + k].Text, out ISTDValue)))
                                        {
                                            cells_Summary[sample_row, sup_ISTD_Area + compound_row + k].Value = "ISTD er";
                                        }
                                        if ((!double.TryParse(cells_Summary[sample_row, def_comment + k].Text, out currentValue)) && (double.TryParse(cells_Summary[temp_2[i] - 1, def_comment + k].Text, out ISTDValue)))
                                        {
                                            cells_Summary[sample_row, sup_ISTD_Area + compound_row + k].Value = "ND";
                                        }
                                    }
                                }


                            }
                        }
                    }
                    sample_row = sample_row + 1;
                }
                ws_Summary.Cells["A2:ZZ2"].Columns.AutoFit();

            }
            finally
            {
                wiz4.ReleaseLock();
            }
        }
        /// <summary>
        /// Builds Calibration from Summary as the Summary step left it. Columns 0 to 3 copy name,
        /// comment, calibration target and its row; row 1 holds nominal concentrations; data rows
        /// start at row 2, one below their Summary row, and take values from Summary's
        /// ISTD-normalized block. After statistics and range checks, "X" columns move right of the
        /// statistics with back-calculated values, and a blank row goes in at row 3.
        /// </summary>
        private void Calibration_Click(object sender, RoutedEventArgs e)
        {
            string lip_text = TextBox_update3.Text;
            double cur_Lip;
            double dummey_Lip = 0;
            // An unparsable detection limit stops this handler as well, with the same status
            // message and the workbook unchanged.
            if (double.TryParse(lip_text, out dummey_Lip))
            {
                cur_Lip = dummey_Lip;
            }
            else
            {
                TextBox_update.Text = "Detection Limit value Error " + DateTime.Now.ToString();
                return;
            }
            var quan = listbox_quan.SelectedItem;
            var quan2 = listbox_quan2.SelectedItem;
            wiz4.GetLock();
            try
            {
                var wb = wiz4.ActiveWorkbook;
                var specifiedSamples = DataManager.Instance.Samples;
                var ws_Area = wb.Worksheets["Area"];
                var cells_Area = ws_Area.Cells;

                var ws_RT = wb.Worksheets["RT"];
                var cells_RT = ws_RT.Cells;

                var ws_height = wb.Worksheets["Height"];
                var cells_height = ws_height.Cells;


                var ws_Width = wb.Worksheets["Peak_Width"];
                var cells_Width = ws_Width.Cells;

                var ws_Summary = wb.Worksheets["Summary"];
                var cells_Summary = ws_Summary.Cells;


                var ws_Calibration = wb.Worksheets["Calibration"];
                var cells_Calibration = ws_Calibration.Cells;

                ws_Calibration.Cells.Clear();

                int def_comment = 10;



                // define sample row as the number of samples analyzed
                int sample_row = 1;
                // define compound row as the number of compounds measured
                int compound_row = 2;
                string[] temp = new string[10000];
                int[] temp2 = new int[10000];
                string[] temp3 = new string[10000];
                string[] temp4 = new string[10000];
                string[] temp5 = new string[10000];
                int[] temp6 = new int[10000];


                // Same header scan as the Summary step, so compound_row and every offset derived
                // from it line up with Summary as long as Area's header row has not changed in
                // between.
                while (cells_Area[0, compound_row].Value != null)
                {
                    compound_row = compound_row + 1;
                }


                sample_row = 1;
                while (cells_Summary[sample_row, 0].Value != null)
                {
                    cells_Calibration[sample_row + 1, 0].Formula = cells_Summary[sample_row, 0].Text;
                    cells_Calibration[sample_row + 1, 1].Formula = cells_Summary[sample_row, 1].Text;
                    cells_Calibration[sample_row + 1, 2].Formula = cells_Summary[sample_row, 7].Text;
                    cells_Calibration[sample_row + 1, 3].Formula = cells_Summary[sample_row, 8].Text;
                    sample_row = sample_row + 1;
                }

                string[] seperator = { @"##" };
                cells_Calibration[0, 0].Value = "Compound name";
                cells_Calibration[0, 1].Value = "comment";
                cells_Calibration[1, 5].Value = "Conc.";
                cells_Calibration[0, 2].Value = "Used Calibration";

                // Row 1 gets each column's concentration: the number after "##" in the data name,
                // 0 when that text does not parse, or "X" when there is no "##". E.g. "Std_3##25"
                // gives 25. Summary column 10 + i maps to Calibration column 4 + i, so data start
                // at column 6.
                int cur_Calib_defalt = 0;
                for (int i = 1; i < compound_row; i++)
                {
                    if (cells_Summary[0, def_comment + i].Text != "")
                    {
                        cells_Calibration[0, 4 + i].Value = cells_Summary[0, def_comment + i].Value;
                        if (cells_Summary[0, def_comment + i].Text.Contains("##"))
                        {
                            double dst2;
                            if (double.TryParse(cells_Summary[0, def_comment + i].Text.Split(seperator, System.StringSplitOptions.None)[1], out dst2))
                            {
                                cells_Calibration[1, 4 + i].Formula = dst2.ToString();
                            }
                            else
                            {
                                dst2 = cur_Calib_defalt;
                                cells_Calibration[1, 4 + i].Formula = dst2.ToString();
                            }
                        }
                        else
                        {
                            cells_Calibration[1, 4 + i].Formula = "X";
                        }
                    }
                }
                // Statistics sit at compound_row + 6 to + 11, two empty columns after the last
                // data column at compound_row + 3.
                cells_Calibration[0, compound_row + 6].Value = "Slope (Intercept=0)";
                cells_Calibration[0, compound_row + 7].Value = "Slope";
                cells_Calibration[0, compound_row + 8].Value = "Intercept";
                cells_Calibration[0, compound_row + 9].Value = "R^2 (Intercept=0)";
                cells_Calibration[0, compound_row + 10].Value = "R^2";
                cells_Calibration[0, compound_row + 11].Value = "Correl";

                

                sample_row = 1;
                while (cells_Summary[sample_row, 0].Text != "")
                {
                    // range is the concentration row and range2 this row's values over the same
                    // columns, 6 to compound_row + 3; both go to CalibrationStatistics.Write along
                    // with sample_row and compound_row.
                    IRange range = ws_Calibration.Cells[1, 6, 1, 3 + compound_row];
                    IRange range2 = ws_Calibration.Cells[sample_row + 1, 6, sample_row + 1, 3 + compound_row];

                    CalibrationStatistics.Write(cells_Calibration, sample_row, compound_row, range, range2);



                    for (int k = 1; k < compound_row; k++)
                    {
                        // With no calibration-target row in column 8, the compound's own
                        // ISTD-normalized values are used. Otherwise, standard ("##") columns take
                        // values from the target row. Column 8 stores that row 1-based, hence the
                        // first_-1; 0 there means no row matched the target name, and those
                        // columns are left empty.
                        if (cells_Summary[sample_row, 8].Text == "")
                        {
                            cells_Calibration[sample_row + 1, k + 4].Value = cells_Summary[sample_row, def_comment + k + compound_row].Text;
                        }
                        else
                        {
                            if (cells_Calibration[0, k + 4].Text.Contains("##"))
                            {
                                int first_;
                                if (int.TryParse(cells_Summary[sample_row, 8].Text, out first_) && first_ > 0)
                                {
                                    cells_Calibration[sample_row + 1, k + 4].Value = cells_Summary[first_ - 1, def_comment + k + compound_row].Text;
                                }
                            }
                            else
                            {
                                cells_Calibration[sample_row + 1, k + 4].Value = cells_Summary[sample_row, def_comment + k + compound_row].Text;
                            }
                        }
                    }

                    double the_text_double;
                    double the_2;
                    // listbox_quan2 index 0 uses Slope (compound_row + 7) and Intercept (+ 8); any
                    // other index uses the intercept-0 slope (+ 6) with intercept 0. Empty or
                    // unparsable cells count as 0.
                    var mem_cal_1 = cells_Calibration[sample_row + 1, compound_row + 7].Value;
                    if (listbox_quan2.SelectedIndex != 0)
                    {
                        mem_cal_1 = cells_Calibration[sample_row + 1, compound_row + 6].Value;
                    }
                    if (mem_cal_1 ==null || !(double.TryParse(mem_cal_1.ToString(), out the_text_double)))
                    {
                        the_text_double = 0;
                    }
                    var mem_cal_2 = cells_Calibration[sample_row + 1, compound_row + 8].Value;
                    if (listbox_quan2.SelectedIndex != 0 || mem_cal_2 ==null || !(double.TryParse(mem_cal_2.ToString(), out the_2 )))
                    {
                        the_2 = 0;
                    }


                    // the_3 is the measured value and the_4 the nominal concentration; either
                    // failing to parse, "X" included, sets both to 0, which with a nonzero slope
                    // matches neither color test. A zero slope does not throw: the double division
                    // gives infinity, or NaN for 0/0, and NaN fails every comparison. Cells in
                    // range keep any earlier fill.
                    for (int x = 2; x < compound_row; x++)
                    {
                        double the_3, the_4;
                        if (((cells_Calibration[sample_row + 1, x + 4].Value)?.ToString() != null) & ((cells_Calibration[1, 4 + x].Value)?.ToString() != null))
                        {
                            if (!double.TryParse(cells_Calibration[sample_row + 1, x + 4].Value.ToString(), out the_3))
                            {
                                the_3 = 0;
                                the_4 = 0;
                            }
                            if (!double.TryParse(cells_Calibration[1, 4 + x].Value.ToString(), out the_4))
                            {
                                the_3 = 0;
                                the_4 = 0;
                            }
                        }
                        else
                        {
                            the_3 = 0;
                            the_4 = 0;
                        }

                        // Each value is back-calculated as (response - intercept) / slope, or as
                        // response / intercept-0 slope with "Intercept=0" selected, and
                        // compared with the nominal concentration in row 1. Red means the nominal
                        // lies outside 50-150% of the back-calculated value; pink means it lies
                        // outside 80-120%. Example: slope 2, intercept 0, response 10 gives 5. A
                        // nominal of 3 is below 5*0.8=4, so the cell turns pink.
                        if ((the_3 - the_2) / the_text_double * 0.5 > the_4 || (the_3 - the_2) / the_text_double * 1.5 < the_4)
                        {

                            cells_Calibration[sample_row + 1, x + 4].Interior.Color = SpreadsheetGear.Color.FromArgb(255, 108, 108);
                        }
                        else if ((the_3 - the_2) / the_text_double * 0.8 > the_4 || (the_3 - the_2) / the_text_double * 1.2 < the_4)
                        {

                            cells_Calibration[sample_row + 1, x + 4].Interior.Color = SpreadsheetGear.Color.FromArgb(255, 208, 208);
                        }
                    }
                    sample_row = sample_row + 1;
                }

                // Moves each "X" column to a block from compound_row + 13: copies header, marker
                // and values, deletes the original, steps x2 back to recheck the column that slid
                // in, and lowers compound_row because the statistics shifted left too. As
                // compound_row drops by one and x_size_n rises by one, copies land side by side:
                // with compound_row 8 the first goes to 21, sits at 20 after the delete, and the
                // next goes to 7 + 13 + 1 = 21. The scan ends at the first empty row-1 cell.
                int x2 = 6;
                int x_size_n = 0;
                while (cells_Calibration[1, x2].Text != "")
                {
                    if (cells_Calibration[1, x2].Text == "X")
                    {
                        cells_Calibration[0, compound_row + 13 + x_size_n].Value = cells_Calibration[0, x2].Text;
                        cells_Calibration[1, compound_row + 13 + x_size_n].Value = cells_Calibration[1, x2].Text;
                        sample_row = 2;
                        while (cells_Calibration[sample_row, 0].Text != "")
                        {
                            cells_Calibration[sample_row, compound_row + 13 + x_size_n].Value = cells_Calibration[sample_row, x2].Text;
                            sample_row = sample_row + 1;
                        }

                        cells_Calibration[1, x2].EntireColumn.Delete();
                        x2 = x2 - 1;
                        compound_row = compound_row - 1;
                        x_size_n = x_size_n + 1;
                    }
                    x2 = x2 + 1;
                }

                double[] temp10_x = new double[10000];
                double[] temp10_Slope = new double[10000];
                double[] temp10_Inter = new double[10000];

                // Grades each row's fit statistics: above 0.99 light green, above 0.9 yellow,
                // otherwise pink, and grey when the cell is not a number. E.g. 0.995 is green,
                // 0.95 yellow, 0.85 pink. The same thresholds apply to R² with intercept 0, R² and
                // Correl below.
                sample_row = 2;
                while (cells_Calibration[sample_row, 0].Text != "")
                {
                    double y;
                    if (double.TryParse(cells_Calibration[sample_row, compound_row + 9].Text, out y))
                    {

                        temp10_x[sample_row] = double.Parse(cells_Calibration[sample_row, compound_row + 6].Text);
                        if (!double.TryParse(cells_Calibration[sample_row, compound_row + 7].Text, out temp10_Slope[sample_row]))
                        {
                            temp10_Slope[sample_row] = 0;
                            temp10_Inter[sample_row] = 0;
                        }
                        if (!double.TryParse(cells_Calibration[sample_row, compound_row + 8].Text, out temp10_Inter[sample_row]))
                        {
                            temp10_Slope[sample_row] = 0;
                            temp10_Inter[sample_row] = 0;
                        }
                        if (y > 0.99)
                        {

                            cells_Calibration[sample_row, compound_row + 9].Interior.Color = SpreadsheetGear.Color.FromArgb(224, 255, 224);
                        }
                        else if (y > 0.9)
                        {
                            cells_Calibration[sample_row, compound_row + 9].Interior.Color = SpreadsheetGear.Color.FromArgb(255, 255, 175);
                        }
                        else
                        {

                            cells_Calibration[sample_row, compound_row + 9].Interior.Color = SpreadsheetGear.Color.FromArgb(255, 208, 208);
                        }
                    }
                    else
                    {
                        cells_Calibration[sample_row, compound_row + 9].Interior.Color = SpreadsheetGear.Color.FromArgb(224, 224, 224);
                    }
                    double z;
                    if (double.TryParse(cells_Calibration[sample_row, compound_row + 10].Text, out z))
                    {
                        if (z > 0.99)
                        {

                            cells_Calibration[sample_row, compound_row + 10].Interior.Color = SpreadsheetGear.Color.FromArgb(224, 255, 224);
                        }
                        else if (z > 0.9)
                        {

                            cells_Calibration[sample_row, compound_row + 10].Interior.Color = SpreadsheetGear.Color.FromArgb(255, 255, 175);
                        }
                        else
                        {

                            cells_Calibration[sample_row, compound_row + 10].Interior.Color = SpreadsheetGear.Color.FromArgb(255, 208, 208);
                        }
                    }
                    else
                    {
                        cells_Calibration[sample_row, compound_row + 10].Interior.Color = SpreadsheetGear.Color.FromArgb(224, 224, 224);
                    }
                    double s;
                    if (double.TryParse(cells_Calibration[sample_row, compound_row + 11].Text, out s))
                    {
                        if (s > 0.99)
                        {

                            cells_Calibration[sample_row, compound_row + 11].Interior.Color = SpreadsheetGear.Color.FromArgb(224, 255, 224);
                        }
                        else if (s > 0.9)
                        {

                            cells_Calibration[sample_row, compound_row + 11].Interior.Color = SpreadsheetGear.Color.FromArgb(255, 255, 175);
                        }
                        else
                        {

                            cells_Calibration[sample_row, compound_row + 11].Interior.Color = SpreadsheetGear.Color.FromArgb(255, 208, 208);
                        }
                    }
                    else
                    {
                        cells_Calibration[sample_row, compound_row + 11].Interior.Color = SpreadsheetGear.Color.FromArgb(224, 224, 224);
                    }


                    sample_row = sample_row + 1;
                }

                // Adds a back-calculated column for each moved "X" column, x_size_n + 2 columns to
                // its right, past the moved block and two empty columns, so the header scan stops
                // before reaching the new ones. With three moved columns at z to z + 2, results go
                // to z + 5 to z + 7.
                int z2 = compound_row + 8 + 5;
                while (cells_Calibration[0, z2].Text != "")
                {

                    if (cells_Calibration[1, z2].Text == "X")
                    {
                        cells_Calibration[0, z2 + x_size_n + 2].Value = cells_Calibration[0, z2].Text + "_calc";
                        cells_Calibration[1, z2 + x_size_n + 2].Value = "calc";

                        sample_row = 2;
                        while (cells_Calibration[sample_row, 0].Text != "")
                        {

                            double ab;
                            // Index 0 writes =(value - Intercept)/Slope and index 1 writes
                            // =value/intercept-0 slope, both pointing at this row's statistics
                            // cells; other indexes and non-numeric values leave the cell empty.
                            // E.g. 10 with slope 2 and intercept 0 gives 5.
                            if (double.TryParse(cells_Calibration[sample_row, z2].Text, out ab))
                            {
                                if (listbox_quan2.SelectedIndex == 0)
                                {
                                    cells_Calibration[sample_row, z2 + x_size_n + 2].Value = "=(" + ab.ToString() + "-" + cells_Calibration[sample_row, compound_row + 8].Address + " )/" + cells_Calibration[sample_row, compound_row + 7].Address;
                                }
                                else if (listbox_quan2.SelectedIndex == 1)
                                {
                                    cells_Calibration[sample_row, z2 + x_size_n + 2].Value = "=" + ab.ToString() + " /" + cells_Calibration[sample_row, compound_row + 6].Address;
                                }
                            }
                            sample_row = sample_row + 1;
                        }
                    }
                    z2 = z2 + 1;
                }



                // Inserting row 3 (index 2) pushes the data down and leaves an empty row under the
                // concentrations; Weighting_Click writes the original concentrations there and
                // reads data from row 3 on.
                cells_Calibration["3:3"].Insert();
                ws_Summary.Cells["A2:ZZ2"].Columns.AutoFit();
            }
            finally
            {
                wiz4.ReleaseLock();
            }
        }

        /// <summary>
        /// Replaces every conditional format on the active sheet with one data bar over the whole
        /// sheet, scaled between the numbers in the min and max boxes; with 0 and 1000, a 500 draws
        /// about half a bar. Either box failing to parse shows a status message and leaves the
        /// sheet unchanged.
        /// </summary>
        private void Button_Data_Bar_Click(object sender, RoutedEventArgs e)
        {
            string text = TextBox_update2.Text;
            string text2 = TextBox_update_sachi.Text;
            double dataBarMinValue;
            double dummey = 0;
            if (double.TryParse(text, out dummey))
            {
                dataBarMinValue = dummey;
            }
            else
            {
                TextBox_update.Text = "Data bar Min value Error " + DateTime.Now.ToString();
                return;
            }

            double dataBarMaxValue;
            if (double.TryParse(text2, out dummey))
            {
                dataBarMaxValue = dummey;
            }
            else
            {
                TextBox_update.Text = "Data bar Max value Error " + DateTime.Now.ToString();
                return;
            }

            wiz4.GetLock();
            try
            {
                var cells = wiz4.ActiveWorksheet.Cells;//下記の範囲をセット
                var conds = cells.FormatConditions;

                // 条件付き書式を全て削除
                conds.Delete();

                IFormatConditions conditions = conds;
                IDatabar databar = conditions.AddDatabar().Databar;

                IDataBarBorder databarBorder = databar.BarBorder;
                databarBorder.Type = DataBarBorderType.Solid;
                databarBorder.Color.ThemeColor = ColorSchemeIndex.Accent1;

                databar.MinPoint.Modify(ConditionValueTypes.Number, dataBarMinValue);
                databar.MaxPoint.Modify(ConditionValueTypes.Number, dataBarMaxValue);
            }
            finally
            {
                wiz4.ReleaseLock();
            }
        }

        /// <summary>
        /// Scales low standard concentrations on Calibration by a power of ten and recolors every
        /// value against its fit. It expects the layout Calibration_Click leaves: data headers in
        /// row 0 from column 6, concentrations in row 1, data from row 3, with "X" columns already
        /// moved out of the data area.
        /// </summary>
        private void Weighting_Click(object sender, RoutedEventArgs e)
        {
            wiz4.GetLock();
            try
            {
                var wb = wiz4.ActiveWorkbook;
                var specifiedSamples = DataManager.Instance.Samples;


                var ws_Calibration = wb.Worksheets["Calibration"];
                var cells_Calibration = ws_Calibration.Cells;
                int sample_row = 1;
                int compound_row = 6;
                double x;
                double y;
                // The factor is ten to the combo-box index: 0 gives 1, 2 gives 100, and an index
                // of -1 gives 0.1.
                double number_value = Math.Pow(10, numberComboBox.SelectedIndex);

                cells_Calibration[1, 5].Value = "On the calculation";
                cells_Calibration[2, 5].Value = "Conc.";
                while (cells_Calibration[0, compound_row].Text != "")
                {
                    // Only standard ("##") columns are touched, and row 2 keeps the original
                    // concentration. When that is below the factor, each non-ND value and the
                    // row-1 concentration become formulas multiplying the shown text by the
                    // factor: with 100, 0.5 becomes =0.5*100 and a value 0.02 becomes =0.02*100. A
                    // non-numeric concentration makes double.Parse throw.
                    if (cells_Calibration[0, compound_row].Text.Contains("##"))
                    {
                        cells_Calibration[2, compound_row].Value = cells_Calibration[1, compound_row].Text;

                        if (double.Parse(cells_Calibration[1, compound_row].Text) < number_value)
                        {
                            sample_row = 3;

                            while (cells_Calibration[sample_row, compound_row].Text != "")
                            {
                                if (cells_Calibration[sample_row, compound_row].Text != "ND")
                                {
                                    cells_Calibration[sample_row, compound_row].Value = "="+cells_Calibration[sample_row, compound_row].Text+"*"+ number_value.ToString();
                                }
                                sample_row = sample_row + 1;
                            }
                            cells_Calibration[2, compound_row].Value = cells_Calibration[1, compound_row].Text;
                            cells_Calibration[1, compound_row].Value = "=" + cells_Calibration[1, compound_row].Text + "*" + number_value.ToString();
                        }

                    }

                    compound_row = compound_row + 1;
                }
                // Walks data rows from row 3 until column 0 is empty and recolors each value from
                // column 6 to the first empty header; unlike Calibration_Click, a value within 80
                // to 120 % is reset to white, so earlier marks are cleared.
                sample_row = 0;

                while (cells_Calibration[sample_row + 3, 0].Text != "")
                {

                    double ab = 0;
                    double ab2 = 0;
                    // After the header scan, compound_row is the first empty header column. The
                    // statistics start two columns later: +2 is the intercept-0 slope, +3 the
                    // slope and +4 the intercept. With "Slope and Intercept" selected, the plain
                    // slope and the intercept are used; otherwise the intercept-0 slope and no
                    // intercept.
                    var mem_cal_1 = cells_Calibration[sample_row + 3, compound_row + 2].Value;
                    if (listbox_quan2.SelectedIndex == 0)
                    {
                        mem_cal_1 = cells_Calibration[sample_row + 3, compound_row + 3].Value;
                    }
                    if (mem_cal_1 == null || !(double.TryParse(mem_cal_1.ToString(), out x)))
                    {
                        x = 0;
                    }
                    var mem_cal_2 = cells_Calibration[sample_row + 3, compound_row + 4].Value;
                    if (listbox_quan2.SelectedIndex != 0 || mem_cal_2 == null || !(double.TryParse(mem_cal_2.ToString(), out y)))
                    {
                        y = 0;
                    }

                    // ab is the value and ab2 the row-1 concentration after any scaling above; a
                    // failed parse sets both to 0. Bounds match Calibration_Click: slope 2,
                    // intercept 1 and value 11 give 5, and a concentration of 9 lies above 5 * 1.5
                    // = 7.5, so the cell turns red.
                    for (int i = 6; i < compound_row; i++)
                    {
                        if (((cells_Calibration[sample_row + 3, i].Value)?.ToString() != null) & ((cells_Calibration[1, i].Value)?.ToString() != null))
                        {
                            if (!double.TryParse(cells_Calibration[sample_row + 3, i].Value.ToString(), out ab))
                            {
                                ab = 0;
                                ab2 = 0;
                            }
                            if (!double.TryParse(cells_Calibration[1, i].Value.ToString(), out ab2))
                            {
                                ab = 0;
                                ab2 = 0;
                            }
                        }
                        else
                        {
                            ab = 0;
                            ab2 = 0;
                        }

                        if ((ab - y) / x * 0.5 > ab2 || (ab - y) / x * 1.5 < ab2)
                        {

                            cells_Calibration[sample_row + 3, i].Interior.Color = SpreadsheetGear.Color.FromArgb(255, 108, 108);
                        }
                        else if ((ab - y) / x * 0.8 > ab2 || (ab - y) / x * 1.2 < ab2)
                        {

                            cells_Calibration[sample_row + 3, i].Interior.Color = SpreadsheetGear.Color.FromArgb(255, 208, 208);
                        }
                        else
                        {
                            cells_Calibration[sample_row + 3, i].Interior.Color = SpreadsheetGear.Color.FromArgb(255, 255, 255);
                        }


                    }
                    sample_row = sample_row + 1;
                }


            }
            finally
            {
                wiz4.ReleaseLock();
            }

        }
    }
}
