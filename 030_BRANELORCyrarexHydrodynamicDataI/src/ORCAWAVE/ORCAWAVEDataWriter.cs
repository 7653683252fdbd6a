/*
 * Turns the data held by one ORCAWAVEDataReader into text for Cyrarex .incx files and saves each
 * data set to its own file under a path prefix. WriteAllFiles walks the OutputFiles names, takes
 * the matching reader property, skips it when null, and hands the text from one of four formatters
 * to OutputFile.Save. Unit strings from the reader choose scale factors: km, te and kN are
 * multiplied by 1000, and rotational quantities are converted between radians and degrees with
 * 57.29577951308232. The Summary units must be present for the stiffness, added mass and damping
 * formatters, which index them.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.ORCAWAVE
{
    class ORCAWAVEDataWriter : OutputFile
    {
        /// <summary>
        /// Selects which amplitude conversion WriteRAOLoadsAndDisplacements applies.
        /// </summary>
        private enum RAOTypes { Load, Displacement }

        #region Local Variables
        /// <summary>
        /// Source of all data; the writer only reads its properties.
        /// </summary>
        private ORCAWAVEDataReader _orcaReadFile;

        /// <summary>
        /// Joined to each output file name by plain concatenation, so it needs a trailing directory
        /// separator to point into a folder.
        /// </summary>
        private string _userPathOut;
        #endregion

        #region Constructors
        public ORCAWAVEDataWriter(ORCAWAVEDataReader orcaReadFile, string userPathOut)
        {
            _orcaReadFile = orcaReadFile;

            _userPathOut = userPathOut;
        }
        #endregion

        #region Methods
        /// <summary>
        /// get Hydrostatic Stiffness Force Input File format.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="units">summmary sheet parse</param>
        /// <returns></returns>
        private string WriteHydrostaticStiffness(double[,] values, List<string> units)
        {
            // units[0] is the length unit and units[2] the force unit, in StoreSummaryUnits order.
            // Any other length text is taken as metres and any other force text as newtons.
            double conversionLength = 1.0;
            // default m
            if (units[0] == "km")
            {
                conversionLength = 1000; // convert to m
            }

            double conversionForce = 1.0;
            // default N
            if (units[2] == "kN")
            {
                conversionForce = 1000; // convert to N
            }
            // Rotational terms are divided by this factor, turning per-radian stiffness into
            // per-degree.
            double momentRatioConversion = 57.29577951308232;// radians to degrees

            StringBuilder stringBuilderPhysicalQty = new StringBuilder();

            stringBuilderPhysicalQty.Clear();

            stringBuilderPhysicalQty.AppendLine(" TYPE=STIFFNESS");

            // Writes one line of eight values, using zero-based indexes. [2,2] is scaled by
            // force/length; [3,3], [4,4], [3,4], [3,5] and [4,5] by force times length; [2,3] and
            // [2,4] by force alone. Every term except [2,2] is divided by 57.2957…. For example,
            // [2,2] = 150 in kN and m gives 1.5E+05. The -7 alignment pads shorter strings to
            // seven characters.
            stringBuilderPhysicalQty.AppendFormat("  {0,-7} {1,-7} {2,-7} {3,-7} {4,-7} {5,-7} {6,-7} {7,-7}", (string.Format("{0:0.#######E+00}", conversionForce * values[2, 2] / conversionLength)), (string.Format("{0:0.#######E+00}", conversionForce * conversionLength * values[3, 3] / momentRatioConversion)), (string.Format("{0:0.#######E+00}", conversionForce * conversionLength * values[4, 4] / momentRatioConversion)), (string.Format("{0:0.#######E+00}", conversionForce * values[2, 3] / momentRatioConversion)), (string.Format("{0:0.#######E+00}", conversionForce * values[2, 4] / momentRatioConversion)), (string.Format("{0:0.#######E+00}", conversionForce * conversionLength * values[3, 4] / momentRatioConversion)), (string.Format("{0:0.#######E+00}", conversionForce * conversionLength * values[3, 5] / momentRatioConversion)), (string.Format("{0:0.#######E+00}", conversionForce * conversionLength * values[4, 5] / momentRatioConversion)));

            return stringBuilderPhysicalQty.ToString();
        }

        /// <summary>
        /// get Added Mass or Damping Force Input File format
        /// </summary>
        /// <param name="keys"></param>
        /// <param name="values"></param>
        /// <param name="units">summary sheet parse</param>
        /// <param name="type"></param>
        /// <returns></returns>
        private string WriteCoefficientsByFrequency(Dictionary<double, double[,]>.KeyCollection keys, Dictionary<double, double[,]> values, List<string> units, OutputFiles type)
        {
            // units[0], units[1] and units[2] are length, mass and force; mass is converted only
            // when its unit is "te".
            double conversionLength = 1.0;// default m

            if (units[0] == "km")
            {
                conversionLength = 1000; // convert to m
            }

            double conversionMass = 1.0;// default kg

            if (units[1] == "te")
            {
                conversionMass = 1000; // convert to kg
            }

            double conversionForce = 1.0;// default N

            if (units[2] == "kN")
            {
                conversionForce = 1000; // convert to N
            }

            double conversionVelocity = 1; //initial Assumption

            double momentRatioConversion = 57.29577951308232;// radians to degrees

            StringBuilder stringBuilderPhysicalQty = new StringBuilder();

            stringBuilderPhysicalQty.Clear();

            stringBuilderPhysicalQty.AppendLine(" TYPE=FREQUENCY");

            // Each frequency key becomes a FREQ line followed by six lines of six values.
            foreach (double key in keys)
            {
                stringBuilderPhysicalQty.AppendLine(" FREQ= " + string.Format("{0:0.#######E+00}", key));

                int i = 1;

                double[,] reassembledMatrix = new double[6, 6];

                // The 6x6 matrix is cut into four 3x3 chunks, which i numbers from 1 as top-left,
                // top-right, bottom-left and bottom-right. Each chunk is scaled and written back
                // to its own quadrant.
                foreach (double[,] chunk in values[key].ChunkMatrix(3, 3))
                {

                    for (int j = 0; j < 3; j++)
                    {
                        for (int k = 0; k < 3; k++)
                        {
                            switch (type)
                            {
                                // Added mass is scaled by mass, by mass times length for the two
                                // coupling quadrants, and by mass times length squared for the
                                // lower-right quadrant; e.g. 2.5 te in the top-left becomes 2500.
                                case OutputFiles.AddedMass:
                                    {
                                        if (i == 1)
                                        {
                                            reassembledMatrix[j, k] = conversionMass * chunk[j, k];
                                            // continue moves on to the next k, skipping the rest
                                            // of the loop body.
                                            continue;
                                        }

                                        if (i == 2)
                                        {
                                            reassembledMatrix[j, k + 3] = conversionMass * conversionLength * chunk[j, k];
                                            continue;
                                        }

                                        if (i == 3)
                                        {
                                            reassembledMatrix[j + 3, k] = conversionMass * conversionLength * chunk[j, k];
                                            continue;
                                        }

                                        if (i == 4)
                                        {
                                            reassembledMatrix[j + 3, k + 3] = conversionMass * Math.Pow(conversionLength, 2) * chunk[j, k];
                                            continue;
                                        }

                                        ErrorHandler.LogError("Not multiple of chunks' dimensions.");

                                        break;
                                    }

                                // Damping: the top-left is divided by length, the top-right and
                                // bottom-right by the radians-to-degrees factor, and the
                                // bottom-right is also multiplied by length. conversionVelocity is
                                // 1, so it leaves values unchanged.
                                case OutputFiles.Damping:
                                    {
                                        if (i == 1)
                                        {
                                            reassembledMatrix[j, k] = conversionForce * conversionVelocity / conversionLength * chunk[j, k];
                                            continue;
                                        }

                                        if (i == 2)
                                        {
                                            reassembledMatrix[j, k + 3] = conversionForce * conversionVelocity / momentRatioConversion * chunk[j, k];
                                            continue;
                                        }

                                        if (i == 3)
                                        {
                                            reassembledMatrix[j + 3, k] = conversionForce * conversionVelocity * chunk[j, k];
                                            continue;
                                        }

                                        if (i == 4)
                                        {
                                            reassembledMatrix[j + 3, k + 3] = conversionForce * conversionLength * conversionVelocity / momentRatioConversion * chunk[j, k];
                                            continue;
                                        }

                                        ErrorHandler.LogError("Not multiple of chunks' dimensions.");
                                        break;
                                    }

                                // Any other type logs once per element, nine times per chunk, and
                                // leaves the matrix at zero.
                                default:
                                    {
                                        ErrorHandler.LogError(string.Format("{0} not applicable.", type));
                                        break;
                                    }
                            }
                        }

                    }

                    i++;
                }

                for (int j = 0; j < 6; j++)
                {
                    for (int k = 0; k < 6; k++)
                    {
                        // Positive values get three leading spaces and others two, so a minus sign
                        // fills the extra column and the digits line up. The test reads the
                        // unscaled value, which has the same sign because every factor is
                        // positive.
                        if (values[key][j, k] > 0)
                        {
                            stringBuilderPhysicalQty.AppendFormat("   {0,-13}", (string.Format("{0:0.#######E+00}", reassembledMatrix[j, k])));
                        }
                        else
                        {
                            stringBuilderPhysicalQty.AppendFormat("  {0,-13}", (string.Format("{0:0.#######E+00}", reassembledMatrix[j, k])));
                        }
                    }
                    stringBuilderPhysicalQty.AppendLine();
                }

            }
            return stringBuilderPhysicalQty.ToString();
        }

        /// <summary>
        /// Write RAOs (Load or Displacement) Force Input File format.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private string WriteRAOLoadsAndDisplacements(List<ORCAWAVEDataReader> data, RAOTypes type)
        {
            StringBuilder stringBuilderPhysicalQty = new StringBuilder();

            stringBuilderPhysicalQty.Clear();

            // A HEADING line is written whenever a row's heading differs from the previous row's,
            // so rows need to arrive grouped by heading to get one header each; -1 only forces the
            // first header.
            double lastHeading = -1.0;

            foreach (ORCAWAVEDataReader row in data)
            {
                if (row.Heading != lastHeading)
                {
                    stringBuilderPhysicalQty.AppendLine(" HEADING= " + string.Format("{0:0.#######}", row.Heading));
                    lastHeading = row.Heading;
                }

                // Each row writes its frequency line, then a line of six amplitudes, then a line
                // of six phases.
                stringBuilderPhysicalQty.AppendLine("  " + (string.Format("{0:0.#######E+00}", row.Frequency)));

                for (int i = 0; i < 6; i++)
                {
                    switch (type)
                    {
                        case RAOTypes.Load:

                            double conversionForce = 1.0;// default N

                            // Both unit strings must match for the 1000 factor; any other
                            // combination is written unscaled.
                            if (row.TranslationalAmplitudeUnit == "kN/m" && row.RotationalAmplitudeUnit == "kN.m/m")
                            {
                                conversionForce = 1000; // convert to N

                            }

                            if (row.Amplitudes[i] > 0)
                            {
                                stringBuilderPhysicalQty.AppendFormat("   {0,-13}", (string.Format("{0:0.#######E+00}", conversionForce * row.Amplitudes[i])));
                            }
                            else
                            {
                                stringBuilderPhysicalQty.AppendFormat("  {0,-13}", (string.Format("{0:0.#######E+00}", conversionForce * row.Amplitudes[i])));
                            }
                            break;

                        case RAOTypes.Displacement:

                            double conversionLength = 1.0; // default m

                            // Slots 0 to 2 use the length factor and slots 3 to 5 the angle
                            // factor; e.g. 0.01 rad/m becomes about 0.573 deg/m.
                            if (row.TranslationalAmplitudeUnit == "km/m")
                            {
                                conversionLength = 1000; // convert to m/m
                            }

                            double momentRatioConversion = 1.0;// default deg

                            if (row.RotationalAmplitudeUnit == "rad/m")
                            {
                                momentRatioConversion = 57.29577951308232; // convert to deg/m
                            }

                            // Uses the same sign-dependent spacing as
                            // WriteCoefficientsByFrequency.
                            if (row.Amplitudes[i] > 0)
                            {
                                if (i == 3 || i == 4 || i == 5)
                                {
                                    stringBuilderPhysicalQty.AppendFormat("   {0,-13}", (string.Format("{0:0.#######E+00}", momentRatioConversion * row.Amplitudes[i])));
                                }
                                else
                                {
                                    stringBuilderPhysicalQty.AppendFormat("   {0,-13}", (string.Format("{0:0.#######E+00}", conversionLength * row.Amplitudes[i])));
                                }
                            }
                            else
                            {
                                if (i == 3 || i == 4 || i == 5)
                                {
                                    stringBuilderPhysicalQty.AppendFormat("  {0,-13}", (string.Format("{0:0.#######E+00}", momentRatioConversion * row.Amplitudes[i])));
                                }
                                else
                                {
                                    stringBuilderPhysicalQty.AppendFormat("  {0,-13}", (string.Format("{0:0.#######E+00}", conversionLength * row.Amplitudes[i])));
                                }
                            }
                            break;

                        default:
                            ErrorHandler.LogError(string.Format("{0} not applicable.", type));
                            break;
                    }
                }

                stringBuilderPhysicalQty.AppendLine();

                for (int i = 0; i < 6; i++)
                {
                    double momentRatioConversion = 1.0;// default deg

                    // Phases are converted to degrees only when both phase units are "rad"; e.g.
                    // 0.5 rad is written as 2.864789E+01.
                    if (row.TranslationalPhaseUnit == "rad" && row.RotationalPhaseUnit == "rad")
                    {
                        momentRatioConversion = 57.29577951308232; // convert to deg
                    }

                    if (row.Phases[i] > 0)
                    {
                        stringBuilderPhysicalQty.AppendFormat("   {0,-13}", (string.Format("{0:0.#######E+00}", momentRatioConversion * row.Phases[i])));
                    }
                    else
                    {
                        stringBuilderPhysicalQty.AppendFormat("  {0,-13}", (string.Format("{0:0.#######E+00}", momentRatioConversion * row.Phases[i])));
                    }

                }

                stringBuilderPhysicalQty.AppendLine();
            }

            return stringBuilderPhysicalQty.ToString();
        }

        /// <summary>
        /// Write NewmanQTFLoads Force Input File format.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string WriteNewmanQTFLoads(List<ORCAWAVEDataReader> data)
        {
            StringBuilder stringBuilderPhysicalQty = new StringBuilder();

            stringBuilderPhysicalQty.Clear();

            // GroupBy keeps groups in order of first appearance and rows in their original order,
            // so each frequency gets one FREQ line even if its rows are scattered.
            var groups = data.GroupBy(x => x.Frequency);

            foreach (IGrouping<double, ORCAWAVEDataReader> group in groups)
            {
                stringBuilderPhysicalQty.AppendLine(" FREQ= " + string.Format("{0:0.#######E+00}", group.Key));

                foreach (ORCAWAVEDataReader row in group)
                {
                    double conversionForce = 1.0;// default N

                    if (row.TranslationalAmplitudeUnit == "kN/m^2" && row.RotationalAmplitudeUnit == "kN.m/m^2")
                    {
                        conversionForce = 1000.0;  // convert to N
                    }

                    // Only rows whose two headings are equal are written; every other heading pair
                    // is left out of this file.
                    if (row.Heading_1 == row.Heading_2)
                    {
                        // Each line holds Heading_1 and amplitude slots 1, 2 and 3, scaled by 1000
                        // when both units are in kN; slots 0, 4 and 5 are not written.
                        stringBuilderPhysicalQty.AppendFormat("  {0,-7} {1,-13} {2,-13} {3,-13}", (string.Format("{0:0.#######E+00}", row.Heading_1)), (string.Format("{0:0.#######E+00}", conversionForce * row.Amplitudes[1])), (string.Format("{0:0.#######E+00}", conversionForce * row.Amplitudes[2])), (string.Format("{0:0.#######E+00}", conversionForce * row.Amplitudes[3])));

                        stringBuilderPhysicalQty.AppendLine();
                    }
                }
            }
            return stringBuilderPhysicalQty.ToString();
        }

        /// <summary>
        /// Writes each available data set to its output file.
        /// </summary>
        internal void WriteAllFiles()
        {
            // Iterating enum names writes files in OutputFiles declaration order. A name with no
            // case here, such as Summary, which the reader parses, only logs a message.
            string[] outputFileValues = Enum.GetNames(typeof(OutputFiles));

            foreach (string value in outputFileValues)
            {
                // A fresh OutputFile is created for each name, and Save receives the text and the
                // full path.
                OutputFile DataOutputinCYRAREXincxFormat = new OutputFile();

                // This is null when the workbook had no Summary sheet; the stiffness, added mass
                // and damping formatters index it and would then throw.
                List<string> summaryUnits = _orcaReadFile.SummaryUnits;

                switch (value)
                {
                    #region Hydrostatics
                    case "Hydrostatic":

                        double[,] hydrostaticStiffness = _orcaReadFile.HydrostaticStiffneses;

                        if (hydrostaticStiffness != null)
                            DataOutputinCYRAREXincxFormat.Save(WriteHydrostaticStiffness(hydrostaticStiffness, summaryUnits), _userPathOut + "Hydrodynamic_Stiffness.incx");

                        break;

                    case "AddedMass":

                        // The null-conditional covers a reader without an AddedMass sheet, leaving
                        // both locals null so no file is written.
                        var addedMassKey = _orcaReadFile.AddedMassCoefficientsByFrequency?.Keys;

                        var addedMassValues = _orcaReadFile.AddedMassCoefficientsByFrequency;

                        if (addedMassKey != null && addedMassValues != null)
                            DataOutputinCYRAREXincxFormat.Save(WriteCoefficientsByFrequency(addedMassKey, addedMassValues, summaryUnits, OutputFiles.AddedMass), _userPathOut + "Added_Mass.incx");

                        break;

                    case "Damping":

                        var dampingKey = _orcaReadFile.DampingCoefficientsByFrequency?.Keys;

                        var dampingValues = _orcaReadFile.DampingCoefficientsByFrequency;

                        if (dampingKey != null && dampingValues != null)
                            DataOutputinCYRAREXincxFormat.Save(WriteCoefficientsByFrequency(dampingKey, dampingValues, summaryUnits, OutputFiles.Damping), _userPathOut + "Radiation_Damping.incx");

                        break;

                    case "RAOLoadHaskind":

                        // Haskind and diffraction loads share the Load formatter and differ only
                        // in output file name.
                        var RAOLoadHaskind = _orcaReadFile.RAOLoadsHaskind;

                        if (RAOLoadHaskind != null)
                            DataOutputinCYRAREXincxFormat.Save(WriteRAOLoadsAndDisplacements(RAOLoadHaskind, RAOTypes.Load), _userPathOut + "Loads_RAOs_Haskind.incx");

                        break;

                    case "RAOLoadDiffraction":

                        var RAOLoadDiffraction = _orcaReadFile.RAOLoadsDiffraction;

                        if (RAOLoadDiffraction != null)
                            DataOutputinCYRAREXincxFormat.Save(WriteRAOLoadsAndDisplacements(RAOLoadDiffraction, RAOTypes.Load), _userPathOut + "Loads_RAOs_Diffraction.incx");

                        break;

                    case "RAODisplacement":

                        var RAODisplacement = _orcaReadFile.RAODisplacements;

                        if (RAODisplacement != null)
                            DataOutputinCYRAREXincxFormat.Save(WriteRAOLoadsAndDisplacements(RAODisplacement, RAOTypes.Displacement), _userPathOut + "Displacements_RAOs.incx");

                        break;

                    case "NewmanQTFLoad":

                        var NewmanQTFLoad = _orcaReadFile.NewmanQTFLoads;

                        // QTF rows need their own formatter because they carry two headings and
                        // are grouped by frequency.
                        if (NewmanQTFLoad != null)
                            DataOutputinCYRAREXincxFormat.Save(WriteNewmanQTFLoads(NewmanQTFLoad), _userPathOut + "Loads_Newman_QTFs.incx");

                        break;

                    default:
                        ErrorHandler.LogError(value + " not supported.");
                        break;
                        #endregion

                }

            }
        }
        #endregion

    }
}
