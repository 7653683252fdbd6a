using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;

namespace BRANELOR.Cyrarex.PreKey
{
    /// <summary>
    /// Reads a rectangular Excel range whose first column (horizontal) or first row (vertical)
    /// holds parameter names, keeping only names in knownParameters.
    /// </summary>
    class ExcelInterface
    {
        /// <summary>
        /// This method gets the variation values from an Excel sheet according to the knownParameters.
        /// </summary>
        /// <param name="workbookName">name of the excel file</param>
        /// <param name="worksheetName">if worksheetName = null the first worksheet of the workbook will be used</param>
        /// <param name="worksheetRange">specifies the area of the file to be read (order does not matter)</param>
        /// <param name="knownParameters">List of known parameters which are used to build the target list</param>
        /// <param name="horizontal">defines if the parameters are orientated horizontal or vertical</param>
        /// <param name="paraValues">out value: 2D array containing the variation values read from the Excel file</param>
        /// <param name="errorMessage">out value: containing the error message in case something goes wrong</param>
        /// <returns>bool value if method succeeded or not</returns>
        internal static bool GetVariationDetails(string workbookName, string worksheetName, string worksheetRange, List<string> knownParameters, bool horizontal, out string[,] paraValues, out string errorMessage)
        {
            // create Excel objects
            Microsoft.Office.Interop.Excel.Application xlApp = null;
            Microsoft.Office.Interop.Excel.Workbook xlWorkbook = null;
            Microsoft.Office.Interop.Excel.Worksheet xlWorksheet = null;
            Microsoft.Office.Interop.Excel.Range range= null;

            // initialize output variables
            errorMessage = String.Empty;
            paraValues = null;

            int rangeRowsCount, rangeColumnsCount;

            // create excel instance
            try
            {
                // Fails when Excel cannot be started on this machine; nothing else has been opened
                // yet.
                xlApp = new Microsoft.Office.Interop.Excel.Application();
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Error creating Excel instance. Check if Microsoft Excel has been installed on this machine. Original message: {0}", ex.Message);
                return false;
            }

            try
            {
                // Turned off so Excel prompts do not block the automated run.
                xlApp.DisplayAlerts = false;
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Error setting DisplayAlerts to false. Error: {0}", ex.Message);
                QuitExcel(xlApp);
                return false;
            }

            try
            {
                // Opened read-only so the source file is never changed; every later failure closes
                // it without saving.
                xlWorkbook = xlApp.Workbooks.Open(workbookName, Type.Missing, (int)XlFileAccess.xlReadOnly, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Error opening workbook '{0}'. Original error: {1}", workbookName, ex.Message);
                QuitExcel(xlApp);
                return false;
            }

            try
            {
				// Worksheets are indexed from 1, so this is the first sheet when no name is given.
				xlWorksheet = worksheetName != null ? xlWorkbook.Worksheets[worksheetName] : xlWorkbook.Worksheets[1];
			}
            catch (Exception ex)
            {
                if (worksheetName != null)
                {
                    errorMessage = string.Format("Worksheet '{0}' does not exist. Original error: {1}", worksheetName, ex.Message);
                }
                else
                {
                    errorMessage = string.Format("Error getting the active worksheet. Original error: {0}", ex.Message);
                }
                xlWorkbook.Close(false);
                QuitExcel(xlApp);
                return false;
            }

            // get the worksheet range of the variation (range containing variation parameters and their values)
            // and its number of rows and columns
            try
            {
                range = xlWorksheet[worksheetRange];
                rangeRowsCount = range.Rows.Count;
                rangeColumnsCount = range.Columns.Count;
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Worksheet range '{0}' does not exist. Original error: {1}", worksheetRange, ex.Message);
                xlWorkbook.Close(false);
                QuitExcel(xlApp);
                return false;
            }

            // loop through all rows and check first cell against paraName array with all possible variation parameter names
            try
            {
                Dictionary<int, string> knownParaIndices = new Dictionary<int, string>();

                // "row" walks the name axis: columns of the range when horizontal, rows otherwise,
                // starting at the range's first cell.
                for (int row = 1; row <= (horizontal ? rangeColumnsCount : rangeRowsCount); row++) // for each row
                {
                    string parameterName = SafeString(range[(horizontal ? 1 : row), (horizontal ? row : 1)].Value);
                    if (knownParameters.Contains(parameterName, StringComparer.OrdinalIgnoreCase))
                    {
                        // A name repeated in the range throws here on the duplicate key, which the
                        // catch reports as an unexpected error.
                        knownParaIndices.Add(row, parameterName);
                    }
                }

                // get count: number of columns(horizontally) or rows(vertically) for 2D array
                int colCount = knownParaIndices.Count,
                    rowCount = horizontal ? rangeRowsCount : rangeColumnsCount;

                // initialize 2D array paraValues
                paraValues = new string[rowCount, colCount];

                // first row in 2D array always contains parameter names in order of appearance
                for (int i = 0; i < colCount; i++)
                {
                    // ElementAt relies on the dictionary returning entries in insertion order, so
                    // the names stay in range order.
                    paraValues[0, i] = knownParaIndices.ElementAt(i).Value;
                }

                for (int col = 0; col < colCount; col++)
                {
                    // get parameter name and index
                    string paraName = knownParaIndices.ElementAt(col).Value;
                    // The key is the 1-based position of the parameter's name cell within the
                    // range.
                    int rangeIndex = knownParaIndices.ElementAt(col).Key;

                    // initialize variable rangeIndex needed for 2d array: rowCount always starts at 1 (as 0 is used for parameter names)
                    int rowArrayIndex = 1;

                    // loop through rows and get cell->value
                    for (int row = 2; row <= (horizontal ? rangeRowsCount : rangeColumnsCount); row++)
                    {
                        // check if the cell contains #N/A
                        bool isNotAValue = horizontal ? ((bool)xlApp.WorksheetFunction.IsNA(range[row, rangeIndex])) : ((bool)xlApp.WorksheetFunction.IsNA(range[rangeIndex, row]));
                        // Any #N/A value aborts the whole read rather than skipping the cell.
                        if (isNotAValue == true)
                        {
                            errorMessage = string.Format("Excel cell at row {0} and column {1} contains no valid value.", horizontal ? row : rangeIndex, horizontal ? rangeIndex : row);
                            xlWorkbook.Close(false);
                            QuitExcel(xlApp);
                            return false;
                        }

                        dynamic cellContent = horizontal ? range[row, rangeIndex].Value : range[rangeIndex, row].Value;
                        if (cellContent != null)
                        {
                            // mapping the values from the dictionary into the 2d array
                            // (r:1-8 c:1) 1,1 - 2,1 - 3,1 - 4,1 - 5,1 - 6,1 - 7,1 - 8,1
                            // (r:1 c:1-8) 1,1 - 1,2 - 1,3 - 1,4 - 1,5 - 1,6 - 1,7 - 1,8
                            string cellValue = SafeString(cellContent);
                            // With horizontal, a 5-row range yields rows 0 to 4: names in row 0,
                            // values from range rows 2 to 5 in rows 1 to 4.
                            paraValues[rowArrayIndex, col] = cellValue;
                            rowArrayIndex++;
                        }
                        else
                        {
                            // An empty value cell fails the read; the message names the whole
                            // range, not the cell.
                            errorMessage = "Value of Excel cell [" + worksheetRange + "] is empty.";
                            xlWorkbook.Close(false);
                            QuitExcel(xlApp);
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = "Unexpected error reading variation data from Excel worksheet: " + ex.Message;
                xlWorkbook.Close(false);
                QuitExcel(xlApp);
                return false;
            }

            // The workbook is closed, then the Excel application object is quit and released.
            xlWorkbook.Close(false);
            QuitExcel(xlApp);

            return true;
        }

        private static void QuitExcel(Microsoft.Office.Interop.Excel.Application xlApp)
        {
            xlApp.Quit();
            Marshal.ReleaseComObject(xlApp);
        }

        /// <summary>
        /// Returns an empty string if param was NULL
        /// Returns the trimmed input value if param is a string
        /// Returns input.ToString() for any other value type
        /// </summary>
        /// <param name="paramName">Name of the parameter, form which the string value is needed (if any)</param>
        /// <returns>a string</returns>
        private static string SafeString(object paramName)
        {
            // Empty cells arrive as null, so names from blank cells become "" and match no
            // parameter unless "" is listed.
            if(paramName == null)
            {
                // return empty string
                return string.Empty;
            }
            // Only strings are trimmed; numbers and dates use their default ToString form.
            if (paramName is string)
            {
                // return value paramName
                return ((string)paramName).Trim();
            }
            // return string representation of property
            return paramName.ToString();
        }
    }
}
