using System;
using System.Collections.Generic;
using System.IO;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.Common
{
    /// <summary>
    /// Base of the readers of a radiation-diffraction listing: the file's lines, the line indexes
    /// of each section found in it, and the values read from them.
    /// </summary>
    public abstract class RadiationDiffractionFile
    {
        protected string[] _lines;

        protected double _gravity;
        protected double _waterdensity;

        protected List<int> _gravLines;
        protected int _numGravLines;
        protected List<int> _wDensityLines;
        protected int _numWDensityLines;
        protected List<int> _stiffnessLines;
        protected int _numStiffnessLines;
        protected List<int> _wavePeriodLines;
        protected int _numWavePeriodLines;

        /// <summary>
        /// Each flag is true when its section was found in the file.
        /// </summary>
        protected bool _gravFlag => _numGravLines > 0;
        protected bool _wDdensityFlag => _numWDensityLines > 0;
        protected bool _fbFlag => _numStiffnessLines > 0;
        protected bool _wpFlag => _numWavePeriodLines > 0;

        public FBStiffness FBStiffnessCoefficients;

        protected bool ReadFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                ErrorHandler.LogError("The file '" + fileName + "' does not exist.");
                return false;
            }

            _lines = File.ReadAllLines(fileName);
            return true;
        }

        protected abstract bool Process();

        public abstract bool ProcessGravity();

        public abstract bool ProcessWaterDensity();

        public abstract bool ProcessWavePeriods();

        /// <summary>
        /// Reads the heave, roll and pitch rows, which stand 4, 5 and 6 lines below the first
        /// stiffness matrix header (after its underline, a blank line and the column titles).
        /// </summary>
        public bool ProcessFloatingBody()
        {
            int header = _stiffnessLines[0];

            return FBStiffnessCoefficients.ReadHeave(_lines[header + 4])
                && FBStiffnessCoefficients.ReadRoll(_lines[header + 5])
                && FBStiffnessCoefficients.ReadPitch(_lines[header + 6]);
        }

        /// <summary>
        /// Gives the frequency in Hz of a wave period line: 1/T when the line starts with the
        /// period, the circular frequency over 2*pi when it gives only the frequency.
        /// </summary>
        protected double ProcessWPLine(string line, out double wpval)
        {
            double[] values = Parser.ParseNumbers(line, new char[] { ' ' }, "=");

            if (line.Contains("PERIOD"))
                wpval = WAMIT.Utility.PeriodToFrequency(values[0]);
            else
                wpval = values[0] / (2 * Math.PI);

            return wpval;
        }
    }
}
