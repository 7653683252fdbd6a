/*
 * Reads peak-area settings from an Excel workbook in the layout SimpleAreaWriter produces and
 * applies them to samples that are already loaded. Each sheet is matched to a sample by the name
 * in its top-left cell, and each data row to a compound by the numeric id in its first column. The
 * row's time window, alignment, options and labels are copied onto that CompoundData, and the peak
 * is recalculated through CalculateBaseline and CalculateAll. The per-range columns rebuild the
 * compound's area list in either a 12-column or a 3-column layout. The cell helpers turn blank or
 * odd cells into fallbacks; anything that still throws makes ReadArea return false.
 */
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.IO;

namespace ComponentAnalysisEditor
{
    public class SimpleAreaReader : IAreaReader
    {
        /// <summary>
        /// The first range block starts at column 24, right after Range_count in column 23. Each
        /// later block follows at a stride of 12 columns in the current layout or 3 in the legacy
        /// one.
        /// </summary>
        private const int AreaDetailStartColumn = 24;
        private const int LegacyAreaDetailColumnCount = 3;
        private const int AreaDetailColumnCount = 12;

        /// <summary>
        /// Samples are changed in place; the ref list itself is never reassigned. The method
        /// returns true only when every sheet is processed without an exception. On false,
        /// compounds handled before the failure keep their new values.
        /// </summary>
        public bool ReadArea(ref List<Sample> samples, string filePath)
        {
            IWorkbook workBook;
            string ext = Path.GetExtension(filePath);
            try
            {
                // ファイルを読み込む
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // ファイルストリームを Excel ブックに変換
                    if (ext == ".xls")
                    {
                        workBook = new HSSFWorkbook(fs);
                    }
                    else if (ext == ".xlsx")
                    {
                        workBook = new XSSFWorkbook(fs);
                    }
                    else
                    {
                        throw new System.ApplicationException("CreateNewBook: invalid extension");
                    }

                    //シートループ
                    for (int numSheet = 0; numSheet < workBook.NumberOfSheets; numSheet++)
                    {
                        ISheet sheet = workBook.GetSheetAt(numSheet);
                        Sample sample = null;

                        // The first sample whose Name equals the sheet's A1 text wins. A sheet
                        // with no matching sample is skipped, and a sample with no sheet is left
                        // unchanged.
                        foreach (Sample s in samples)
                        {
                            if (s.Name == sheet.GetRow(0).GetCell(0).StringCellValue)
                            {
                                sample = s;
                                break;
                            }
                        }
                        if (sample != null)
                        {
                            bool hasDetailedAreaColumns = HasDetailedAreaColumns(sheet);
                            // The row count comes from sample.Data.Count, not from the sheet. The
                            // sheet therefore needs at least that many data rows after the header,
                            // because a missing row makes the lookup below throw and ReadArea
                            // returns false.
                            for (int row = 0; row < sample.Data.Count; row++)
                            {
                                IRow data = sheet.GetRow(row + 1);

                                //化合物名のIDを化合物に変換する。IDでソートせずにこの方式で挿入すれば結果的にソートされた状態になる
                                int id = (int)data.GetCell(0).NumericCellValue;
                                // Rows are found by id, so their order on the sheet doesn't
                                // matter. A row whose id isn't in the sample is skipped.
                                CompoundData compData = sample.GetCompoundData(id);
                                if (compData != null)
                                {
                                    compData.Samplename = sheet.GetRow(0).GetCell(0).StringCellValue;
                                    //Especial Role
                                    ICell timeFromcell = data.GetCell(1);
                                    ICell timeTocell = data.GetCell(2);
                                    ICell endcell = data.GetCell(3);
                                    ICell cellComp = data.GetCell(9);
                                    ICell comment_cell = data.GetCell(10);
                                    ICell chromato_color_cell = data.GetCell(11);
                                    ICell cell_ID = data.GetCell(9);

                                    //(non)
                                    var cell_q2 = data.GetCell(12);

                                    ICell cell_q1 = data.GetCell(13);
                                    ICell cell_q3 = data.GetCell(14);

                                    //
                                    ICell cell_alignment = data.GetCell(15);
                                    ICell cell_jadgement = data.GetCell(16);
                                    ICell cell_istd = data.GetCell(17);
                                    ICell cell_comment2 = data.GetCell(18);
                                    ICell cell_calib = data.GetCell(21);
                                    ICell cell_Ja = data.GetCell(20);
                                    ICell cell_name = data.GetCell(19);//"Area_value"
                                    ICell cell_maxis_value = data.GetCell(22);//"IsChecked"
                                    ICell cell_range_count = data.GetCell(23);//"Range_count"

                                    if (cell_name != null)
                                    { compData.Area_value = cell_name.StringCellValue; }
                                    else { compData.Area_value = ""; }//if blank

                                    // When the IsChecked cell is missing, the compound keeps the
                                    // IsChecked value it already had.
                                    if (cell_maxis_value != null)
                                    {
                                        if (cell_maxis_value.BooleanCellValue == true)
                                        {
                                            compData.IsChecked = true;
                                        }
                                        else
                                        {
                                            compData.IsChecked = false;
                                        }
                                    }

                                    // A missing threshold becomes "0" so that the double.Parse
                                    // passed to CalculateAll below gets a number.
                                    if (cell_Ja != null)
                                    { compData.Intensity_threshold = cell_Ja.StringCellValue; }
                                    else { compData.Intensity_threshold = "0"; }//if blank

                                    //Special Parse
                                    string comp_Id = cellComp.StringCellValue;//化合物名を読み取り
                                    if (comment_cell != null)
                                    { compData.Comment = comment_cell.StringCellValue; }
                                    else { compData.Comment = ""; }
                                    // The label text before "##" becomes the comment only when the
                                    // comment cell is empty and "##" is not the first character.
                                    // "Caffeine ##MRM…" gives "Caffeine", while "##MRM…" leaves
                                    // the comment empty.
                                    if (((comp_Id.IndexOf("##")) > 0) && (compData.Comment == ""))
                                    { compData.Comment = comp_Id.Substring(0, comp_Id.IndexOf("##")).Trim(); }

                                    if (cell_comment2 != null)
                                    { compData.Comment2 = cell_comment2.StringCellValue; }
                                    else
                                    { compData.Comment2 = ""; }

                                    if (chromato_color_cell != null)
                                    { compData.Chromato_color = chromato_color_cell.StringCellValue; }
                                    else { compData.Chromato_color = "Yellow"; } //set default value for transition

                                    // For "Caffeine##MRM Q1=195.1 Q3=138.1 CE=25", the tokens give
                                    // Q1 "195.1", Q3 "138.1" and Q2 "25", all kept as strings. Q3
                                    // and CE are taken from the fourth character of their token,
                                    // so those keys must start the token.
                                    string[] mzValues = cell_ID.StringCellValue.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                    foreach (string str in mzValues)
                                    {
                                        if (str.Contains("Q1="))
                                        { compData.Q1 = str.Substring(str.IndexOf("Q1=") + 3); }
                                        if (str.Contains("Q3="))
                                        { compData.Q3 = str.Substring(3); }
                                        if (str.Contains("CE="))
                                        { compData.Q2 = (str.Substring(3)); }
                                    }

                                    // Clearing a leftover alignment first means a blank alignment
                                    // cell, which matches neither case of the switch below, ends
                                    // as 0 instead of the previous value.
                                    if (compData.Alignment != 0.0d)
                                    {
                                        compData.Alignment = 0.0d;
                                        UIManager.Instance.UpdateChartSingle();
                                        UIManager.Instance.UpdateCompoundListParam();
                                    }

                                    // cell_alignment は手動の待避処理 後続の処理を正常に行うため
                                    switch (cell_alignment.CellType)
                                    {
                                        case CellType.Numeric:
                                            compData.Alignment = cell_alignment.NumericCellValue;
                                            break;
                                        case CellType.String:
                                            if (cell_alignment.StringCellValue.Contains("#"))
                                            { compData.Alignment = 0.0d; }//if (cell.StringCellValueがExcelのエラー値)
                                            else
                                            { compData.Alignment = double.Parse(cell_alignment.StringCellValue); }
                                            break;
                                    }
                                    // A blank start or end cell keeps the time the compound
                                    // already had.
                                    switch (timeFromcell.CellType)
                                    {
                                        case CellType.Numeric:
                                            compData.TimeFrom = timeFromcell.NumericCellValue;
                                            break;
                                        case CellType.String:
                                            if (timeFromcell.StringCellValue.Contains("#"))
                                            { compData.TimeFrom = 0.0d; }//if (cell.StringCellValueがExcelのエラー値)
                                            else
                                            { compData.TimeFrom = double.Parse(timeFromcell.StringCellValue); }
                                            break;
                                    }
                                    switch (timeTocell.CellType)
                                    {
                                        case CellType.Numeric:
                                            compData.TimeTo = timeTocell.NumericCellValue;
                                            break;
                                        case CellType.String:
                                            if (timeTocell.StringCellValue.Contains("#"))
                                            { compData.TimeTo = 0.0d; }//if (cell.StringCellValueがExcelのエラー値)
                                            else
                                            { compData.TimeTo = double.Parse(timeTocell.StringCellValue); }
                                            break;
                                    }

                                    // A missing ISTD or calibration cell leaves the existing value
                                    // in place.
                                    if (cell_istd != null)
                                    {
                                        compData.ISTD = cell_istd.StringCellValue;
                                    }
                                    if (cell_calib != null)
                                    {
                                        compData.Calib = cell_calib.StringCellValue;
                                    }

                                    // The window is shifted back by the alignment before any
                                    // calculation: start 5.0, end 6.0 and alignment 0.2 are
                                    // calculated over 4.8 to 5.8. The baseline is computed first
                                    // because CalculateAll takes it as an argument.
                                    compData.Baseline = compData.CalculateBaseline(compData.TimeFrom - compData.Alignment, compData.TimeTo - compData.Alignment);
                                    // The buffer receives the results CalculateAll writes. Below,
                                    // index 0 is RT, 1 the maximum, 2 the integral, 3 and 5 the
                                    // peak start and end, 7 the width, and 8 to 10 the candidate
                                    // levels.
                                    double[] ret = new double[11];
                                    compData.CalculateAll(
                                        compData.TimeFrom - compData.Alignment, compData.TimeTo - compData.Alignment,
                                        double.Parse(compData.Intensity_threshold), ret, compData.Area_value, compData.Baseline);


                                    // The alignment is added back so that stored times are on the
                                    // sheet's own axis; for example, ret[3] = 4.85 with alignment
                                    // 0.2 gives 5.05.
                                    compData.RT_From = ret[3] + compData.Alignment;
                                    compData.RT_To = ret[5] + compData.Alignment;
                                    compData.Peak_Width = ret[7];

                                    // Area_value picks the level used for both RT_From_y and
                                    // RT_To_y. Any other text, empty included, uses ret[8] for the
                                    // start and ret[9] for the end.
                                    if (compData.Area_value == "above_baseline")
                                    {
                                        compData.RT_From_y = compData.Baseline;
                                        compData.RT_To_y = compData.Baseline;
                                    }
                                    else if (compData.Area_value == "above_end_point")
                                    {
                                        compData.RT_From_y = ret[9];
                                        compData.RT_To_y = ret[9];
                                    }
                                    else if (compData.Area_value == "above_start_point")
                                    {
                                        compData.RT_From_y = ret[8];
                                        compData.RT_To_y = ret[8];
                                    }
                                    else if (compData.Area_value == "above_min_intensity")
                                    {
                                        compData.RT_From_y = ret[10];
                                        compData.RT_To_y = ret[10];
                                    }
                                    else
                                    {
                                        //for optional syoki condition
                                        compData.RT_From_y = ret[8];
                                        compData.RT_To_y = ret[9];
                                    }
                                    compData.RT = ret[0] + compData.Alignment;
                                    compData.Maxvalue = ret[1];
                                    compData.Integral = ret[2];
                                    // The fallback of -1 separates a missing or unreadable
                                    // Range_count from an explicit 0. A value of 0 clears the
                                    // areas and reads none, while -1 rebuilds them from the
                                    // current result.
                                    int rangeCount = ReadIntCell(cell_range_count, -1);
                                    if (rangeCount >= 0)
                                    {
                                        compData.Areas.Clear();
                                        int maxAreaCount = CompoundData.GetConfiguredMaxAreaCount();
                                        // The count is capped by the configured maximum, so a
                                        // Range_count of 5 with a maximum of 3 reads three ranges.
                                        for (int rangeIndex = 0; rangeIndex < rangeCount && rangeIndex < maxAreaCount; rangeIndex++)
                                        {
                                            // For the second range (index 1), the block starts at
                                            // column 36 in the detailed layout and at column 27 in
                                            // the legacy one.
                                            int startColumn = AreaDetailStartColumn + rangeIndex * (hasDetailedAreaColumns
                                                ? AreaDetailColumnCount
                                                : LegacyAreaDetailColumnCount);
                                            // A range is added only when both bounds parse and the
                                            // end is after the start. A skipped range doesn't
                                            // shift later ones, so the area list can be shorter
                                            // than Range_count.
                                            if (TryReadDoubleCell(data.GetCell(startColumn), out double rangeStart)
                                                && TryReadDoubleCell(data.GetCell(startColumn + 1), out double rangeEnd)
                                                && rangeEnd > rangeStart)
                                            {
                                                // Only the detailed layout stores Area_value and
                                                // threshold per range, at offsets 10 and 11. An
                                                // unreadable cell there, and every legacy range,
                                                // uses the compound-wide setting.
                                                string areaValue = hasDetailedAreaColumns
                                                    ? ReadStringCell(data.GetCell(startColumn + 10), compData.Area_value)
                                                    : compData.Area_value;
                                                string areaThreshold = hasDetailedAreaColumns
                                                    ? ReadStringCell(data.GetCell(startColumn + 11), compData.Intensity_threshold)
                                                    : compData.Intensity_threshold;
                                                compData.AddArea(rangeStart, rangeEnd, areaThreshold, areaValue);

                                                if (hasDetailedAreaColumns)
                                                {
                                                    // AddArea appends, so the last element is the range
                                                    // just added. Each stored result at offsets 2 to 8
                                                    // replaces its value only when the cell reads as a
                                                    // number, and the judgement at offset 9 falls back
                                                    // to the area's own.
                                                    AreaData area = compData.Areas[compData.Areas.Count - 1];
                                                    TryApplyDoubleCell(data.GetCell(startColumn + 2), value => area.Integral = value);
                                                    TryApplyDoubleCell(data.GetCell(startColumn + 3), value => area.Maxvalue = value);
                                                    TryApplyDoubleCell(data.GetCell(startColumn + 4), value => area.RT = value);
                                                    TryApplyDoubleCell(data.GetCell(startColumn + 5), value => area.RT_From = value);
                                                    TryApplyDoubleCell(data.GetCell(startColumn + 6), value => area.RT_To = value);
                                                    TryApplyDoubleCell(data.GetCell(startColumn + 7), value => area.Peak_Width = value);
                                                    TryApplyDoubleCell(data.GetCell(startColumn + 8), value => area.Baseline = value);
                                                    area.Ja = ReadStringCell(data.GetCell(startColumn + 9), area.Ja);
                                                    area.Area_value = areaValue;
                                                    area.Intensity_threshold = areaThreshold;
                                                }
                                            }
                                        }

                                        // The summary is updated once, after all ranges of the row
                                        // are in place.
                                        compData.ApplyAreasToSummary();
                                    }
                                    else
                                    {
                                        compData.ReplaceAreasWithCurrentResult();
                                    }

                                    // The judgement comes from the first area when any exist.
                                    // Otherwise it comes from column 16, or becomes "0" when that
                                    // cell is missing.
                                    if (compData.Areas != null && compData.Areas.Count > 0)
                                    {
                                        compData.Ja = compData.Areas[0].Ja;
                                    }
                                    else if (cell_jadgement == null)
                                    { compData.Ja = "0"; }
                                    else
                                        compData.Ja = cell_jadgement.StringCellValue;

                                    //データを渡すの終わり
                                }
                            }
                        }
                    }
                    // The UI is refreshed once, after all sheets have been applied.
                    UIManager.Instance.UpdateChartSingle();
                    UIManager.Instance.UpdateCompoundListParam();
                }

                return true;
            }
            catch
            {
                // Any exception ends the whole read with false, and the using block still closes
                // the stream.
                return false;
            }
        }

        /// <summary>
        /// Numeric cells are truncated, so 3.7 gives 3. Text goes through int.TryParse, so "4"
        /// gives 4 while "4.0" gives the fallback. Blank cells, other types and exceptions also
        /// give the fallback.
        /// </summary>
        private static int ReadIntCell(ICell cell, int fallback)
        {
            if (cell == null)
            { return fallback; }

            try
            {
                if (cell.CellType == CellType.Numeric)
                { return (int)cell.NumericCellValue; }
                if (cell.CellType == CellType.String
                    && int.TryParse(cell.StringCellValue, out int value))
                { return value; }
            }
            catch
            {
            }

            return fallback;
        }

        /// <summary>
        /// SimpleAreaWriter puts "Height1" at column 27, offset 3 of the first block, so a header
        /// there that starts with "Height" (in any case) selects the 12-column stride. A missing
        /// row or cell reads as "" and selects the 3-column legacy stride.
        /// </summary>
        private static bool HasDetailedAreaColumns(ISheet sheet)
        {
            try
            {
                string header = ReadStringCell(sheet.GetRow(0)?.GetCell(AreaDetailStartColumn + 3), "");
                return header.StartsWith("Height", StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Numbers are turned into text with ToString, so 0.5 gives "0.5", and booleans give "True"
        /// or "False". Blank, formula and error cells return the fallback.
        /// </summary>
        private static string ReadStringCell(ICell cell, string fallback)
        {
            if (cell == null)
            { return fallback; }

            try
            {
                if (cell.CellType == CellType.String)
                { return cell.StringCellValue; }
                if (cell.CellType == CellType.Numeric)
                { return cell.NumericCellValue.ToString(); }
                if (cell.CellType == CellType.Boolean)
                { return cell.BooleanCellValue.ToString(); }
            }
            catch
            {
            }

            return fallback;
        }

        /// <summary>
        /// When the cell can't be read as a number, apply is not called, so the value AddArea
        /// computed stays.
        /// </summary>
        private static void TryApplyDoubleCell(ICell cell, Action<double> apply)
        {
            if (TryReadDoubleCell(cell, out double value))
            { apply(value); }
        }

        /// <summary>
        /// value is 0 whenever the result is false. Text cells go through double.TryParse.
        /// </summary>
        private static bool TryReadDoubleCell(ICell cell, out double value)
        {
            value = 0.0d;
            if (cell == null)
            { return false; }

            try
            {
                if (cell.CellType == CellType.Numeric)
                {
                    value = cell.NumericCellValue;
                    return true;
                }
                if (cell.CellType == CellType.String)
                { return double.TryParse(cell.StringCellValue, out value); }
            }
            catch
            {
            }

            return false;
        }
    }
}
