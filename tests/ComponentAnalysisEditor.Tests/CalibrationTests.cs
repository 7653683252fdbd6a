using System;
using System.IO;
using SpreadsheetGear;
using Xunit;

namespace ComponentAnalysisEditor.Tests
{
    public class CalibrationTests
    {
        /// <summary>Window4's Calibration on the result workbook: concentrations 1, 2, 4 and an unknown ("X") in row 1,
        /// a compound's responses 10, 21, 39 and 25 set as the text of its Summary cells, the statistics as Window4 writes
        /// them (CalibrationStatistics.Write). The slope and intercept it reads while the unknown is in the range leave the
        /// unknown out; once its column is deleted, LINEST gives both R².</summary>
        [Fact]
        public void CalibrationGivesTheLineOfTheStandards()
        {
            IWorkbook wb = Factory.GetWorkbook(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ResultTemplate.xlsx"));
            IWorksheet ws_Calibration = wb.Worksheets["Calibration"];
            IRange cells_Calibration = ws_Calibration.Cells;
            int compound_row = 6, sample_row = 1;
            string[] concentrations = { "1", "2", "4", "X" }, responses = { "10", "21", "39", "25" };
            cells_Calibration[sample_row + 1, 0].Formula = "LipidA";
            for (int i = 0; i < 4; i++) cells_Calibration[1, 6 + i].Formula = concentrations[i];

            IRange range = ws_Calibration.Cells[1, 6, 1, 3 + compound_row];
            IRange range2 = ws_Calibration.Cells[sample_row + 1, 6, sample_row + 1, 3 + compound_row];
            CalibrationStatistics.Write(cells_Calibration, sample_row, compound_row, range, range2);
            for (int i = 0; i < 4; i++) cells_Calibration[sample_row + 1, 6 + i].Value = responses[i];

            Assert.Equal(67.0 / 7, (double)cells_Calibration[sample_row + 1, compound_row + 7].Value, 9);
            Assert.Equal(1, (double)cells_Calibration[sample_row + 1, compound_row + 8].Value, 9);

            cells_Calibration[1, 9].EntireColumn.Delete();
            compound_row = compound_row - 1;
            Assert.Equal(67.0 / 7, (double)cells_Calibration[sample_row + 1, compound_row + 7].Value, 9);
            Assert.Equal(1, (double)cells_Calibration[sample_row + 1, compound_row + 8].Value, 9);
            Assert.Equal(208.0 * 208 / 21 / 2062, (double)cells_Calibration[sample_row + 1, compound_row + 9].Value, 9);
            Assert.Equal(134.0 * 134 / 18004, (double)cells_Calibration[sample_row + 1, compound_row + 10].Value, 9);
            Assert.Equal(134 / Math.Sqrt(18004), (double)cells_Calibration[sample_row + 1, compound_row + 11].Value, 9);
        }
    }
}
