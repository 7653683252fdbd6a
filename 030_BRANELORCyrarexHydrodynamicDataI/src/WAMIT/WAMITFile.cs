using System.Collections.Generic;
using System.IO;

using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.WAMIT
{
    /// <summary>
    /// Reads a WAMIT output file (.out): gravity and length scale from its header, the
    /// hydrostatic restoring coefficients, and one block of non-dimensional results per wave
    /// period, keyed by the period in seconds. WAMIT gives no water density.
    /// </summary>
    public class WAMITFile
    {
        public double gravity;
        public double lengthscale;
        public double waterdensity;

        public WAMITFBStiffness FBStiffnessCoefficients;

        public Dictionary<double, WAMITDataByPeriod> Wdp;

        public WAMITFile()
        {
            FBStiffnessCoefficients = new WAMITFBStiffness();
            Wdp = new Dictionary<double, WAMITDataByPeriod>();
        }

        public WAMITFile(string fileName)
            : this()
        {
            if (!File.Exists(fileName))
            {
                ErrorHandler.LogError("A WAMIT output file is required to import WAMIT data.");
                return;
            }
            string[] lines = File.ReadAllLines(fileName);

            // "Gravity:  9.80665   Length scale:  1.00000"
            List<int> gravityLines = Parser.IndexOfLines(lines, "Gravity:", true);
            if (gravityLines.Count > 0)
            {
                double[] values = Parser.ParseNumbers(lines[gravityLines[0]], new char[] { ' ' }, ":");
                gravity = values[0];
                lengthscale = values[1];
            }

            // "C(3,3),C(3,4),C(3,5):", "C(4,4),C(4,5),C(4,6):" and "C(5,5),C(5,6):" rows
            List<int> stiffnessLines = Parser.IndexOfLines(lines, "C(3,3),C(3,4),C(3,5):", true);
            if (stiffnessLines.Count > 0)
            {
                int heave = stiffnessLines[0];
                if (!FBStiffnessCoefficients.ReadHeave(lines[heave]) || !FBStiffnessCoefficients.ReadRoll(lines[heave + 1]) || !FBStiffnessCoefficients.ReadPitch(lines[heave + 2]))
                    ErrorHandler.LogError("Error reading the hydrostatic restoring coefficients from the WAMIT output file.");
            }

            List<int> periodLines = Parser.IndexOfLines(lines, "Wave period (sec)", true);
            if (periodLines.Count == 0)
            {
                ErrorHandler.LogError("No wave periods were found in the WAMIT output file.");
                return;
            }

            // A period's block runs from its period line to the next one.
            for (int i = 0; i < periodLines.Count; i++)
            {
                int start = periodLines[i];
                int end = (i + 1 < periodLines.Count) ? periodLines[i + 1] : lines.Length;
                double period = Parser.ParseNumbers(lines[start], new char[] { ' ' }, "=")[0];

                WAMITDataByPeriod wdbyp = new WAMITDataByPeriod();
                Wdp[period] = wdbyp;

                if (Parser.IndexOfLines(lines, "ADDED-MASS AND DAMPING COEFFICIENTS", true, start, end).Count > 0)
                    wdbyp.ProcessAddedMassRadiationDamping(lines, start, end);
                wdbyp.ProcessForceRAOHaskind(lines, start, end);
                wdbyp.ProcessForceRAODiffraction(lines, start, end);
                wdbyp.ProcessDisplacementRAOs(lines, start, end);
                wdbyp.ProcessQTFs(lines, start, end);
            }
        }
    }
}
