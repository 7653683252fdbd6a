/*
 * Saves every sample's peak-area settings and results to a new Excel workbook in the layout
 * SimpleAreaReader reads back. Each sample gets a sheet named by a running counter. The sheet's
 * first row holds the sample name in its first cell and the column headers, including a
 * twelve-column header block for each range allowed by configuration. Each later row holds one
 * compound. A compound with a valid time window but no areas first gets areas from its current
 * result, which changes the sample data as a side effect. The workbook is built in memory and
 * written to disk only after every sheet is complete.
 */
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.IO;

namespace ComponentAnalysisEditor
{
    public class SimpleAreaWriter : IAreaWriter
    {
        /// <summary>
        /// Range i starts at column 24 + 12·i. With a stride of 12, "Height1" lands in column 27,
        /// the header SimpleAreaReader checks to pick its detailed layout.
        /// </summary>
        private const int AreaDetailStartColumn = 24;
        private const int AreaDetailColumnCount = 12;

        /// <summary>
        /// Exceptions are passed on to the caller, so a failed save can be told from a successful
        /// one.
        /// </summary>
        public void WriteArea(List<Sample> samples, string filePath)
        {
            try
            {
                // ブック生成
                IWorkbook workBook;
                string ext = Path.GetExtension(filePath);
                // The extension check is case-sensitive. Any other extension throws before a file
                // is opened, so an existing file is left untouched.
                if (ext == ".xls")
                {
                    workBook = new HSSFWorkbook();
                }
                else if (ext == ".xlsx")
                {
                    workBook = new XSSFWorkbook();
                }
                else
                {
                    throw new System.ApplicationException("CreateNewBook: invalid extension");
                }

                int sheetCounter = 0;
                foreach (Sample sample in samples)
                {
                    // シート生成
                    ISheet sheet = workBook.CreateSheet(Convert.ToString(sheetCounter));

                    IRow row = sheet.CreateRow(0);
                    ICell cell = row.CreateCell(0);
                    // A1 holds the sample name, the key SimpleAreaReader uses to pick the sample
                    // for this sheet.
                    cell.SetCellValue(sample.Name);
                    cell = row.CreateCell(1);
                    cell.SetCellValue("Start");
                    cell = row.CreateCell(2);
                    cell.SetCellValue("End");
                    cell = row.CreateCell(5);
                    cell.SetCellValue("Area");
                    cell = row.CreateCell(9);
                    cell.SetCellValue("ID");//元々この列はnonだが今からIDに変換する。
                    cell = row.CreateCell(3);
                    cell.SetCellValue("RT");
                    cell = row.CreateCell(4);
                    cell.SetCellValue("Height");
                    cell = row.CreateCell(10);
                    cell.SetCellValue("Comment");
                    cell = row.CreateCell(18);
                    cell.SetCellValue("Comment2");
                    cell = row.CreateCell(11);
                    cell.SetCellValue("Chromato_color");

                    //(non)
                    cell = row.CreateCell(6);
                    cell.SetCellValue("Peak_start");
                    cell = row.CreateCell(7);
                    cell.SetCellValue("Peak_end");
                    cell = row.CreateCell(8);
                    cell.SetCellValue("Peak_width");
                    cell = row.CreateCell(12);
                    cell.SetCellValue("Q1");
                    cell = row.CreateCell(13);
                    cell.SetCellValue("Q2");
                    cell = row.CreateCell(14);
                    cell.SetCellValue("Q3");
                    //
                    cell = row.CreateCell(15);
                    cell.SetCellValue("Alignment");
                    cell = row.CreateCell(16);
                    cell.SetCellValue("Jadgement");
                    cell = row.CreateCell(17);
                    cell.SetCellValue("ISTD");
                    cell = row.CreateCell(19);
                    cell.SetCellValue("Area_value");
                    cell = row.CreateCell(20);
                    cell.SetCellValue("Intensity_threshold");
                    cell = row.CreateCell(21);
                    cell.SetCellValue("Calibration_target_name");
                    cell = row.CreateCell(22);
                    cell.SetCellValue("IsChecked");
                    cell = row.CreateCell(23);
                    cell.SetCellValue("Range_count");
                    // Header blocks are written for every allowed range even when a compound has
                    // fewer. With a maximum of 3, they fill columns 24 to 59.
                    int maxAreaCount = CompoundData.GetConfiguredMaxAreaCount();
                    for (int rangeIndex = 0; rangeIndex < maxAreaCount; rangeIndex++)
                    {
                        int startColumn = AreaDetailStartColumn + rangeIndex * AreaDetailColumnCount;
                        row.CreateCell(startColumn).SetCellValue("Start" + (rangeIndex + 1).ToString());
                        row.CreateCell(startColumn + 1).SetCellValue("End" + (rangeIndex + 1).ToString());
                        row.CreateCell(startColumn + 2).SetCellValue("Area" + (rangeIndex + 1).ToString());
                        row.CreateCell(startColumn + 3).SetCellValue("Height" + (rangeIndex + 1).ToString());
                        row.CreateCell(startColumn + 4).SetCellValue("RT" + (rangeIndex + 1).ToString());
                        row.CreateCell(startColumn + 5).SetCellValue("Peak_start" + (rangeIndex + 1).ToString());
                        row.CreateCell(startColumn + 6).SetCellValue("Peak_end" + (rangeIndex + 1).ToString());
                        row.CreateCell(startColumn + 7).SetCellValue("Peak_width" + (rangeIndex + 1).ToString());
                        row.CreateCell(startColumn + 8).SetCellValue("Baseline" + (rangeIndex + 1).ToString());
                        row.CreateCell(startColumn + 9).SetCellValue("Judgement" + (rangeIndex + 1).ToString());
                        row.CreateCell(startColumn + 10).SetCellValue("Area_value" + (rangeIndex + 1).ToString());
                        row.CreateCell(startColumn + 11).SetCellValue("Intensity_threshold" + (rangeIndex + 1).ToString());
                    }
                    sheetCounter++;

                    // Compound i goes to row i + 1, the row SimpleAreaReader reads for index i.
                    for (int data_index = 0; data_index < sample.Data.Count; data_index++)
                    {
                        row = sheet.CreateRow(data_index + 1);
                        // Cells 0 to 23 are created first so that the GetCell calls below find an
                        // existing cell to write into.
                        cell = row.CreateCell(0);
                        cell = row.CreateCell(1);
                        cell = row.CreateCell(2);
                        cell = row.CreateCell(5);
                        cell = row.CreateCell(9);
                        cell = row.CreateCell(3);
                        cell = row.CreateCell(4);
                        cell = row.CreateCell(10);
                        cell = row.CreateCell(11);
                        cell = row.CreateCell(6);
                        cell = row.CreateCell(7);
                        cell = row.CreateCell(8);
                        cell = row.CreateCell(12);
                        cell = row.CreateCell(13);
                        cell = row.CreateCell(14);
                        cell = row.CreateCell(15);
                        cell = row.CreateCell(16);
                        cell = row.CreateCell(17);
                        cell = row.CreateCell(18);
                        cell = row.CreateCell(19);
                        cell = row.CreateCell(20);
                        cell = row.CreateCell(21);
                        cell = row.CreateCell(22);
                        cell = row.CreateCell(23);
                        // Areas are filled from the current result only when the list is empty and
                        // TimeTo is greater than TimeFrom; for example, a window of 5.0 to 6.0
                        // qualifies. An empty or inverted window leaves no areas, and Range_count
                        // is written as 0.
                        if (sample.Data[data_index].Areas == null || sample.Data[data_index].Areas.Count == 0)
                        {
                            if (sample.Data[data_index].TimeTo > sample.Data[data_index].TimeFrom)
                            {
                                sample.Data[data_index].ReplaceAreasWithCurrentResult();
                            }
                        }
                        cell = row.GetCell(0);
                        // The numeric Id in column 0 is what the reader passes to GetCompoundData.
                        // The label in column 9 is what it splits to recover Q1, Q3 and CE and a
                        // default comment.
                        cell.SetCellValue(sample.Data[data_index].Compound.Id);
                        cell = row.GetCell(1);
                        cell.SetCellValue(sample.Data[data_index].TimeFrom);
                        cell = row.GetCell(2);
                        cell.SetCellValue(sample.Data[data_index].TimeTo);
                        cell = row.GetCell(5);
                        cell.SetCellValue(sample.Data[data_index].Integral);
                        cell = row.GetCell(9);
                        cell.SetCellValue(sample.Data[data_index].Compound.Name);
                        cell = row.GetCell(3);
                        cell.SetCellValue(sample.Data[data_index].RT);
                        cell = row.GetCell(4);
                        cell.SetCellValue(sample.Data[data_index].Maxvalue);
                        cell = row.GetCell(10);
                        cell.SetCellValue(sample.Data[data_index].Comment);
                        cell = row.GetCell(18);
                        cell.SetCellValue(sample.Data[data_index].Comment2);
                        cell = row.GetCell(11);
                        cell.SetCellValue(sample.Data[data_index].Chromato_color);
                        cell = row.GetCell(6);
                        cell.SetCellValue(sample.Data[data_index].RT_From);
                        cell = row.GetCell(7);
                        cell.SetCellValue(sample.Data[data_index].RT_To);
                        cell = row.GetCell(8);
                        cell.SetCellValue(sample.Data[data_index].Peak_Width);
                        // Q1, Q2 and Q3 are written to columns 12 to 14, but SimpleAreaReader
                        // takes these values from the column 9 label instead.
                        cell = row.GetCell(12);
                        cell.SetCellValue(sample.Data[data_index].Q1);
                        cell = row.GetCell(13);
                        cell.SetCellValue(sample.Data[data_index].Q2);
                        cell = row.GetCell(14);
                        cell.SetCellValue(sample.Data[data_index].Q3);
                        cell = row.GetCell(15);
                        cell.SetCellValue(sample.Data[data_index].Alignment);
                        cell = row.GetCell(16);
                        cell.SetCellValue(sample.Data[data_index].Ja);
                        cell = row.GetCell(17);
                        cell.SetCellValue(sample.Data[data_index].ISTD);
                        cell = row.GetCell(19);
                        cell.SetCellValue(sample.Data[data_index].Area_value);
                        cell = row.GetCell(20);
                        cell.SetCellValue(sample.Data[data_index].Intensity_threshold);
                        cell = row.GetCell(21);
                        cell.SetCellValue(sample.Data[data_index].Calib);
                        cell = row.GetCell(22);
                        cell.SetCellValue(sample.Data[data_index].IsChecked);
                        // The count is capped at the configured maximum, so a compound with 5
                        // areas and a maximum of 3 writes three blocks and a Range_count of 3, and
                        // the rest are not saved.
                        int areaCount = sample.Data[data_index].Areas == null
                            ? 0
                            : Math.Min(sample.Data[data_index].Areas.Count, maxAreaCount);
                        // Range_count is written even when it is 0. The reader then clears the
                        // compound's areas rather than rebuilding them from the current result.
                        row.CreateCell(23).SetCellValue(areaCount);
                        for (int rangeIndex = 0; rangeIndex < areaCount; rangeIndex++)
                        {
                            int startColumn = AreaDetailStartColumn + rangeIndex * AreaDetailColumnCount;
                            AreaData area = sample.Data[data_index].Areas[rangeIndex];
                            row.CreateCell(startColumn).SetCellValue(area.TimeFrom);
                            row.CreateCell(startColumn + 1).SetCellValue(area.TimeTo);
                            row.CreateCell(startColumn + 2).SetCellValue(area.Integral);
                            row.CreateCell(startColumn + 3).SetCellValue(area.Maxvalue);
                            row.CreateCell(startColumn + 4).SetCellValue(area.RT);
                            row.CreateCell(startColumn + 5).SetCellValue(area.RT_From);
                            row.CreateCell(startColumn + 6).SetCellValue(area.RT_To);
                            row.CreateCell(startColumn + 7).SetCellValue(area.Peak_Width);
                            row.CreateCell(startColumn + 8).SetCellValue(area.Baseline);
                            row.CreateCell(startColumn + 9).SetCellValue(area.Ja);
                            row.CreateCell(startColumn + 10).SetCellValue(area.Area_value);
                            row.CreateCell(startColumn + 11).SetCellValue(area.Intensity_threshold);
                        }
                    }
                }
                // ブックを保存する
                using (FileStream fs = new FileStream(filePath, FileMode.Create))
                {
                    workBook.Write(fs);
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
