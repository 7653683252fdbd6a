// Window4's Calibration sheet: the statistics formulas of one compound row, moved here from Window4, a WPF window whose
// type does not load without WPF, so that the tests write them as the window does.
using SpreadsheetGear;

namespace ComponentAnalysisEditor
{
    internal static class CalibrationStatistics
    {
        /// <summary>Writes into columns compound_row + 6 to + 11 of the row below sample_row the statistics of the responses
        /// range2 against the concentrations range.</summary>
        internal static void Write(IRange cells_Calibration, int sample_row, int compound_row, IRange range, IRange range2)
        {
            // This cell holds SUMSQ(responses) / SUMPRODUCT(concentrations, responses).
            // Example: concentrations (1,2) and responses (2,4) give 20/10 = 2.
            cells_Calibration[sample_row + 1, compound_row + 6].Value = "=SUMSQ(" + range2 + ")/SUMPRODUCT(" + range + "," + range2 + ")";
            cells_Calibration[sample_row + 1, compound_row + 7].Value = "=SLOPE(" + range2 + "," + range + ")";
            cells_Calibration[sample_row + 1, compound_row + 8].Value = "=Intercept(" + range2 + "," + range + ")";
            // INDEX(...,3,1) takes row 3, column 1 of the LINEST statistics array, which
            // is R².
            cells_Calibration[sample_row + 1, compound_row + 9].Value = "=INDEX(LINEST(" + range2 + "," + range + ",false,true), 3,1)";

            cells_Calibration[sample_row + 1, compound_row + 10].Value = "=INDEX(LINEST(" + range2 + "," + range + ",true,true), 3,1)";
            cells_Calibration[sample_row + 1, compound_row + 11].Value = "=correl(" + range2 + "," + range + ")";
        }
    }
}
