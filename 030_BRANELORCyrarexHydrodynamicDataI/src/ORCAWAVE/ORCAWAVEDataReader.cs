/*
 * Loads an ORCAWAVE results workbook into memory and turns each recognised worksheet into typed
 * data: summary units, a hydrostatic stiffness matrix, added mass and damping matrices keyed by
 * frequency in Hz, and row lists for RAO loads, RAO displacements and Newman QTF loads. The file
 * constructor matches worksheet names against OutputFiles descriptions and dispatches each to one
 * assembly method; properties for absent sheets stay null, which the writer checks. The same class
 * doubles as the row record: AssembleLoadsAndDisplacements uses this instance's heading, frequency
 * and unit properties as scratch values and copies them into instances built by the two value
 * constructors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using OfficeOpenXml;
using System.Text.RegularExpressions;
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.ORCAWAVE
{
    class ORCAWAVEDataReader
    {
        #region Properties
        /// <summary>
        /// Filled by StoreSummaryUnits in the order length, mass, force, dynamic viscosity; the
        /// writer reads indexes 0 to 2.
        /// </summary>
        public List<string> SummaryUnits { get; private set; }

        /// <summary>
        /// 6x6 matrix from the Hydrostatic sheet; null when that sheet is absent or failed to load.
        /// </summary>
        public double[,] HydrostaticStiffneses { get; private set; }

        /// <summary>
        /// Keyed by frequency in Hz after conversion, or by ulong.MaxValue where no usable
        /// frequency was read; each value is a 6x6 matrix.
        /// </summary>
        public Dictionary<double, double[,]> AddedMassCoefficientsByFrequency { get; private set; }

        public Dictionary<double, double[,]> DampingCoefficientsByFrequency { get; private set; }

        /// <summary>
        /// Heading of an RAO row, already shifted by 180 degrees; on the file-level instance it
        /// ends up holding the last row read.
        /// </summary>
        public double Heading { get; private set; }

        /// <summary>
        /// Frequency in Hz, converted from seconds or rad/s; a zero period becomes ulong.MaxValue.
        /// </summary>
        public double Frequency { get; private set; }

        /// <summary>
        /// Six amplitudes in the slot order set by the column index lists in
        /// AssembleLoadsAndDisplacements.
        /// </summary>
        public double[] Amplitudes { get; private set; }

        /// <summary>
        /// Six phases, stored with the opposite sign to the sheet.
        /// </summary>
        public double[] Phases { get; private set; }

        /// <summary>
        /// Unit strings copied from header row 9 of the sheet the row came from; the writer
        /// compares them against fixed texts to choose scale factors.
        /// </summary>
        public string TranslationalAmplitudeUnit { get; private set; }

        public string TranslationalPhaseUnit { get; private set; }

        public string RotationalAmplitudeUnit { get; private set; }

        public string RotationalPhaseUnit { get; private set; }

        /// <summary>
        /// Set only on QTF rows, which carry two headings; RAO rows leave both at zero.
        /// </summary>
        public double Heading_1 { get; private set; }

        public double Heading_2 { get; private set; }

        /// <summary>
        /// Each list holds one instance per non-empty data row, built by
        /// AssembleLoadsAndDisplacements.
        /// </summary>
        public List<ORCAWAVEDataReader> NewmanQTFLoads { get; private set; }

        public List<ORCAWAVEDataReader> RAOLoadsHaskind { get; private set; }

        public List<ORCAWAVEDataReader> RAOLoadsDiffraction { get; private set; }

        public List<ORCAWAVEDataReader> RAODisplacements { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor reading all importable worksheets of the given workbook
        /// </summary>
        public ORCAWAVEDataReader(string fileName)
        {
            // A missing file only logs a message, and every property stays null.
            if (File.Exists(fileName))
            {
                try
                {
                    // The whole file is read into memory first, and EPPlus opens the package from
                    // that stream.
                    using (MemoryStream memoryStream = new MemoryStream(File.ReadAllBytes(fileName)))
                    {
                        using (ExcelPackage excelPackage = new ExcelPackage(memoryStream))
                        {
                            if (excelPackage.Workbook.Worksheets.Count > 0)
                            {
                                IEnumerable<string> enumDescriptions = EnumUtilityMethods.GetEnumDescriptions(typeof(OutputFiles));

                                foreach (ExcelWorksheet worksheet in excelPackage.Workbook.Worksheets)
                                {
                                    // If worksheet is blank, it will be skipped
                                    if (worksheet.Dimension == null)
                                    {
                                        ErrorHandler.LogError(worksheet.Name + " is completely empty.");
                                        continue;
                                    }

                                    // Only sheets whose name equals an OutputFiles description are
                                    // parsed. The switch then uses the name of the enum member
                                    // that description maps to, so a sheet with any other name is
                                    // logged as not importable.
                                    if (enumDescriptions.Any(x => x.ToString() == worksheet.Name)) // Data can be imported
                                    {
                                        switch (EnumUtilityMethods.GetValueFromDescription<OutputFiles>(worksheet.Name).ToString())
                                        {
                                            case "Summary":
                                                SummaryUnits = StoreSummaryUnits(worksheet);
                                                break;
                                            case "Hydrostatic":
                                                HydrostaticStiffneses = AssembleHydrostaticStiffneses(worksheet);
                                                break;
                                            case "AddedMass":
                                                AddedMassCoefficientsByFrequency = AssembleCoefficientsByFrequency(worksheet);
                                                break;
                                            case "Damping":
                                                DampingCoefficientsByFrequency = AssembleCoefficientsByFrequency(worksheet);
                                                break;
                                            case "RAOLoadHaskind":
                                                RAOLoadsHaskind = AssembleLoadsAndDisplacements(worksheet);
                                                break;
                                            case "RAOLoadDiffraction":
                                                RAOLoadsDiffraction = AssembleLoadsAndDisplacements(worksheet);
                                                break;
                                            case "RAODisplacement":
                                                RAODisplacements = AssembleLoadsAndDisplacements(worksheet);
                                                break;
                                            case "NewmanQTFLoad":
                                                NewmanQTFLoads = AssembleLoadsAndDisplacements(worksheet);
                                                break;
                                            // A description that maps to an enum member with no
                                            // case here falls to this branch and is only logged.
                                            default:
                                                ErrorHandler.LogError(worksheet.Name + " is not valid.");
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        ErrorHandler.LogError(worksheet.Name + " is not importable.");
                                    }
                                }
                            }
                            else
                            {
                                ErrorHandler.LogError("The .xlsx file does not contain worksheets.");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from opening or parsing ends up here, such as a cell that does
                    // not hold a double or a repeated frequency key. Properties assigned before
                    // the failure keep their values; the rest stay null.
                    ErrorHandler.LogError("Could not open the workbook.");
                    ErrorHandler.LogError(ex.Message);
                }
            }
            else
            {
                ErrorHandler.LogError("A .xlsx file is required to import ORCAWAVE data.");
                return;
            }

        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ORCAWAVEDataReader(double heading, double frequency, double[] amplitudes, double[] phases, string translational_amplitude_unit, string translational_phase_unit, string rotational_amplitude_unit, string rotational_phase_unit)
        {
            // Builds one RAO load or displacement row; Heading_1, Heading_2 and the data set
            // properties stay at their defaults.
            Heading = heading;
            Frequency = frequency;
            Amplitudes = amplitudes;
            Phases = phases;
            TranslationalAmplitudeUnit = translational_amplitude_unit;
            TranslationalPhaseUnit = translational_phase_unit;
            RotationalAmplitudeUnit = rotational_amplitude_unit;
            RotationalPhaseUnit = rotational_phase_unit;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ORCAWAVEDataReader(double heading_1, double heading_2, double frequency, double[] amplitudes, double[] phases, string translational_amplitude_unit, string translational_phase_unit, string rotational_amplitude_unit, string rotational_phase_unit)
        {
            // Builds one Newman QTF row with both wave headings; Heading stays zero.
            Heading_1 = heading_1;
            Heading_2 = heading_2;
            Frequency = frequency;
            Amplitudes = amplitudes;
            Phases = phases;
            TranslationalAmplitudeUnit = translational_amplitude_unit;
            TranslationalPhaseUnit = translational_phase_unit;
            RotationalAmplitudeUnit = rotational_amplitude_unit;
            RotationalPhaseUnit = rotational_phase_unit;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Reads the displayed text of cells B6 to B9 (rows 6 to 9, column 2) in the order length,
        /// mass, force, dynamic viscosity.
        /// </summary>
        private List<string> StoreSummaryUnits(ExcelWorksheet worksheet)
        {
            List<string> summaryUnits = new List<string>();

            string lengthUnit = worksheet.Cells[6, 2].Text;

            summaryUnits.Add(lengthUnit);

            string massUnit = worksheet.Cells[7, 2].Text;

            summaryUnits.Add(massUnit);

            string forceUnit = worksheet.Cells[8, 2].Text;

            summaryUnits.Add(forceUnit);

            string viscDynamicUnit = worksheet.Cells[9, 2].Text;

            summaryUnits.Add(viscDynamicUnit);

            return summaryUnits;
        }

        /// <summary>
        /// Reads the 6x6 stiffness matrix from rows 14 to 19, columns 2 to 7.
        /// </summary>
        private double[,] AssembleHydrostaticStiffneses(ExcelWorksheet worksheet)
        {
            double[,] hydrostaticStiffnesses = new double[6, 6];

            int count = 14;

            // The inner loop advances j itself, one sheet row per matrix row, so j reaches 20 and
            // the outer loop runs only once.
            for (int j = count; j <= 19; j++)
            {
                for (int i = 0; i < 6; i++)
                {
                    int colIndex = 2;

                    for (int h = 0; h < 6; h++)
                    {
                        // The cast unboxes the cell value, so an empty or non-numeric cell throws,
                        // and the constructor's catch logs it.
                        hydrostaticStiffnesses[i, h] = (double)worksheet.Cells[j, colIndex].Value;

                        colIndex++;
                    }

                    j++;
                }
            }

            return hydrostaticStiffnesses;
        }

        /// <summary>
        /// Used  to read AddedMass or Damping worksheet
        /// </summary>
        private Dictionary<double, double[,]> AssembleCoefficientsByFrequency(ExcelWorksheet worksheet)
        {
            // key gets one entry per stored block and i counts stored blocks, so key[i] is always
            // the key just added.
            List<double> key = new List<double>();

            var result = new Dictionary<double, double[,]>();

            int i = 0;

            // Column 1 of each block's first matrix row is probed. After a block is read, j has
            // already moved six rows, so with the loop step of six the next probe is twelve rows
            // below, e.g. 9 then 21. An empty probe advances only six rows.
            for (int j = 9; j <= worksheet.Dimension.End.Row; j = j + 6)
            {
                if (worksheet.Cells[j, 1].Value == null)
                {
                    continue;
                }

                // The frequency label sits five rows above the block's first matrix row, e.g. row
                // 4 for the block starting at row 9.
                string frequencyUnitAndValue = worksheet.Cells[j - 5, 2].Text; //"Frequency [Hz]"

                bool hasHz = frequencyUnitAndValue.Contains("Hz");

                bool hasRads = frequencyUnitAndValue.Contains("rad/s");

                bool hasUnit = hasHz || hasRads;

                // Value is used only to test whether the label contains any digit.
                string Value = string.Join("", frequencyUnitAndValue.Where(char.IsDigit));

                // Splits on runs of characters other than digits and points, drops empty and
                // lone-point pieces, and rejoins the rest, e.g. "0.25 rad/s" gives "0.25".
                string ONLYValue = string.Join("", Regex.Split(frequencyUnitAndValue, @"[^0-9\.]+").Where(c => c != "." && c.Trim() != ""));

                if (Value != string.Empty)
                {
                    double convertedToDouble = Convert.ToDouble(ONLYValue, System.Globalization.CultureInfo.InvariantCulture);

                    // A label naming neither Hz nor rad/s is treated as a period in seconds and
                    // inverted, e.g. 12.5 gives a key of 0.08.
                    if (!hasUnit) // Hz is Key
                    {
                        if (!(convertedToDouble == 0)) // Avoid division by zero for a zero period
                        {
                            key.Add(1 / convertedToDouble);
                        }
                        else
                        {
                            key.Add(ulong.MaxValue);
                        }
                    }
                    else if (hasRads) // rad/s
                    {
                        // For example, 0.25 rad/s / (2π) gives about 0.0398 Hz.
                        key.Add(convertedToDouble / (2 * Math.PI));
                    }
                    else // Hz
                    {
                        key.Add(convertedToDouble);
                    }
                }
                else
                {
                    // A label with no digits at all still gets a key, ulong.MaxValue.
                    key.Add(ulong.MaxValue);
                }

                // Matrix rows come from six consecutive sheet rows, columns 2 to 7; j is advanced
                // inside this loop.
                double[,] hydroCoeffs = new double[6, 6];

                for (int w = 0; w < 6; w++)
                {
                    int colIndex = 2;

                    for (int s = 0; s < 6; s++)
                    {
                        hydroCoeffs[w, s] = (double)worksheet.Cells[j, colIndex].Value;

                        colIndex++;
                    }

                    j++;
                }

                // Dictionary.Add throws on a repeated key, for example two blocks both keyed
                // ulong.MaxValue. That ends parsing of this sheet in the constructor's catch,
                // leaving the property unassigned.
                result.Add(key[i], hydroCoeffs);

                i++;
            }

            return result;
        }

        /// <summary>
        /// Used  to read RAOLoad and RAODisplacement worksheets
        /// </summary>
        private List<ORCAWAVEDataReader> AssembleLoadsAndDisplacements(ExcelWorksheet worksheet)
        {
            List<ORCAWAVEDataReader> list = new List<ORCAWAVEDataReader>();

            // Header row 9 gives the frequency unit and four unit strings; on the QTF sheet these
            // sit one column further right because it has two heading columns.
            string frequencyUnit;

            // Units are different for QTF
            if (worksheet.Name == EnumUtilityMethods.GetEnumDescription(OutputFiles.NewmanQTFLoad))
            {
                frequencyUnit = worksheet.Cells[9, 3].Text;

                // The unit strings are stored on this instance and then passed into every row
                // built below.
                TranslationalAmplitudeUnit = worksheet.Cells[9, 4].Text;

                TranslationalPhaseUnit = worksheet.Cells[9, 5].Text;

                RotationalAmplitudeUnit = worksheet.Cells[9, 10].Text;

                RotationalPhaseUnit = worksheet.Cells[9, 11].Text;
            }
            else //RAOLoad and RAODisplacement
            {
                frequencyUnit = worksheet.Cells[9, 2].Text;

                TranslationalAmplitudeUnit = worksheet.Cells[9, 3].Text;

                TranslationalPhaseUnit = worksheet.Cells[9, 4].Text;

                RotationalAmplitudeUnit = worksheet.Cells[9, 9].Text;

                RotationalPhaseUnit = worksheet.Cells[9, 10].Text;
            }

            // Data rows start at row 10, directly below the header row.
            for (int j = 10; j <= worksheet.Dimension.End.Row; j++)
            {
                // Skip empty results
                if (worksheet.Cells[j, 1].Value == null)
                {
                    continue;
                }

                double frequency;

                double[] amplitudes = new double[6];

                double[] phases = new double[6];

                int i = 0;

                List<int> amplitudeCellIndexes = new List<int>();

                List<int> phaseCellIndexes = new List<int>();

                if (worksheet.Name == EnumUtilityMethods.GetEnumDescription(OutputFiles.NewmanQTFLoad))
                {
                    // Sheet headings are stored plus 180 degrees, e.g. 0 becomes 180 and 90
                    // becomes 270.
                    Heading_1 = (double)worksheet.Cells[j, 1].Value + 180.0;

                    Heading_2 = (double)worksheet.Cells[j, 2].Value + 180.0;

                    frequency = (double)worksheet.Cells[j, 3].Value;

                    amplitudeCellIndexes.Clear();

                    // Slots 0 to 2 take amplitude columns 8, 4, 6 and slots 3 to 5 take columns
                    // 14, 10, 12; each phase column is the amplitude column plus one.
                    amplitudeCellIndexes.AddRange(new List<int>() { 8, 4, 6, 14, 10, 12 });

                    phaseCellIndexes.Clear();

                    phaseCellIndexes.AddRange(new List<int>() { 9, 5, 7, 15, 11, 13 });
                }
                else // RAOLoad and RAODisplacement
                {
                    Heading = (double)worksheet.Cells[j, 1].Value + 180.0;

                    frequency = (double)worksheet.Cells[j, 2].Value;

                    amplitudeCellIndexes.Clear();

                    // The same layout shifted left by one column: amplitudes from columns 7, 3, 5,
                    // 13, 9, 11, and each phase from the next column.
                    amplitudeCellIndexes.AddRange(new List<int>() { 7, 3, 5, 13, 9, 11 });

                    phaseCellIndexes.Clear();

                    phaseCellIndexes.AddRange(new List<int>() { 8, 4, 6, 14, 10, 12 });
                }

                // Frequencies are converted to Hz. A period in s is inverted (10 s gives 0.1),
                // rad/s is divided by 2π, and any other unit text is taken as Hz unchanged.
                if (frequencyUnit == "s")
                {
                    if (frequency != 0)
                    {
                        Frequency = 1 / frequency;
                    }
                    else
                    {
                        // A zero period becomes ulong.MaxValue instead of dividing by zero.
                        Frequency = ulong.MaxValue;
                    }
                }
                else if (frequencyUnit == "rad/s")
                {
                    Frequency = frequency / (2 * Math.PI);
                }
                else // Hz
                {
                    Frequency = frequency;
                }

                // amplitudes and phases are new arrays for each row, so the rows built below never
                // share them, even though the instance properties are reassigned on every pass.
                for (int w = 0; w < 6; w++)
                {
                    //Amplitudes Data
                    int amplitudeCellIndex = amplitudeCellIndexes[i];

                    amplitudes[w] = (double)worksheet.Cells[j, amplitudeCellIndex].Value;

                    Amplitudes = amplitudes;

                    //Phases Data
                    int phaseCellIndex = phaseCellIndexes[i];

                    // For example, a sheet phase of 30 is stored as -30.
                    phases[w] = -1 * (double)worksheet.Cells[j, phaseCellIndex].Value;

                    Phases = phases;

                    i++;
                }

                // QTF rows use the two-heading constructor and the others the single-heading one;
                // both take the converted Frequency and unit strings from this instance.
                if (worksheet.Name == EnumUtilityMethods.GetEnumDescription(OutputFiles.NewmanQTFLoad))
                {
                    ORCAWAVEDataReader row = new ORCAWAVEDataReader(Heading_1, Heading_2, Frequency, Amplitudes, Phases, TranslationalAmplitudeUnit, TranslationalPhaseUnit, RotationalAmplitudeUnit, RotationalPhaseUnit);

                    list.Add(row);
                }
                else 
                {
                    ORCAWAVEDataReader row = new ORCAWAVEDataReader(Heading, Frequency, Amplitudes, Phases, TranslationalAmplitudeUnit, TranslationalPhaseUnit, RotationalAmplitudeUnit, RotationalPhaseUnit);

                    list.Add(row);
                }
            }

            // A sheet with no rows after the header gives an empty list, not null.
            return list;
        }
        #endregion
    }
}
