using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;
using BRANELOR.Cyrarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.AQWA
{
    /// <summary>
    /// Reads an AQWA listing file. Every section is found by searching for its header text once in
    /// the constructor, and the data is then read at fixed line offsets from those headers.
    /// </summary>
    public class AQWAFile : RadiationDiffractionFile
    {
        public Dictionary<double, AQWADataByPeriod> AQWAdp;

        private int _numAmLines = 0;
        private int _numRdLines = 0;
        private int _numforceRAOLines = 0;

        private List<int> _amLines;
        private List<int> _rdLines;
        private List<int> _forceRAOLines;
        private List<int> _displacementRAOLines;
        private List<int> _waveDriftLoadsLines;

        public bool FrRAOFlag => _numforceRAOLines > 0;
        public bool HasDisplacementData => _displacementRAOLines.Count > 0;
        public bool HasWaveDriftLoadsData => _waveDriftLoadsLines.Count > 0;

        public bool RdFlag => _numRdLines > 0;
        public bool AmFlag => _numAmLines > 0;

        public AQWAFile(string FileName) : base()
        {
            // If the file cannot be read, nothing is indexed and Process is never run, so AQWAdp
            // stays null.
            if (!ReadFile(FileName))
                return;

            _gravLines = Parser.IndexOfLines(_lines, "ACCELERATION  DUE  TO GRAVITY", true);
            _numGravLines = _gravLines.Count;

            _wDensityLines = Parser.IndexOfLines(_lines, "DENSITY  OF  WATER", true);
            _numWDensityLines = _wDensityLines.Count;

            _stiffnessLines = Parser.IndexOfLines(_lines, "STIFFNESS MATRIX", true);
            _numStiffnessLines = _stiffnessLines.Count;

            _wavePeriodLines = Parser.IndexOfRegexLines(_lines, "\\s*WAVE\\s+((PERIOD)|(FREQUENCY))\\s*=\\s*");
            _numWavePeriodLines = _wavePeriodLines.Count;

            _amLines = Parser.IndexOfLines(_lines, "ADDED  MASS", true);
            _numAmLines = _amLines.Count;

            // This matches any line that contains "DAMPING", not only the damping matrix header.
            // RdFlag is therefore true whenever such a line appears anywhere in the file.
            _rdLines = Parser.IndexOfLines(_lines, "DAMPING", true);
            _numRdLines = _rdLines.Count;

            _forceRAOLines = Parser.IndexOfLines(_lines, "FROUDE KRYLOV + DIFFRACTION FORCES-VARIATION WITH WAVE PERIOD/FREQUENCY", true);
            _numforceRAOLines = _forceRAOLines.Count;

            _displacementRAOLines = Parser.IndexOfLines(_lines, "R.A.O.S-VARIATION WITH WAVE PERIOD/FREQUENCY", true);

            _waveDriftLoadsLines = Parser.IndexOfLines(_lines, "* * * * W A V E - D R I F T   L O A D S   F O R   U N I T   W A V E   A M P L I T U D E * * 2   * * * *", true);

            // Process must run after all the line indexes are filled, because every Process step
            // reads from them.
            Process();

        }

        protected override bool Process()
        {
            FBStiffnessCoefficients = new AQWAFBStiffness();
            AQWAdp = new Dictionary<double, AQWADataByPeriod>();
            bool _fbb = false;
            bool _wpb = false;
            bool _gb = false;
            bool _wdb = false;
            bool _fRb = false;
            bool _drb = false;
            bool _wdl = false;
            // The order matters. Wave periods must be read before the force, displacement and
            // drift steps, because those steps match their rows against the AQWAdp keys created
            // here.
            if (_gravFlag == true) _gb = ProcessGravity();
            if (_wDdensityFlag == true) _wdb = ProcessWaterDensity();
            if (_fbFlag == true) _fbb = ProcessFloatingBody();
            if (_wpFlag == true) _wpb = ProcessWavePeriods();
            if (FrRAOFlag) _fRb = ProcessForceRAOs();
            if (HasDisplacementData) _drb = ProcessDisplacementRAOs();
            if (HasWaveDriftLoadsData) _wdl = ProcessWaveDriftLoads();

            // Returns true only when every section was present and parsed. A missing section
            // leaves its flag false, but the sections already read are kept.
            if (_gb && _wdb && _fbb && _wpb && _fRb && _drb && _wdl)
                return true;
            return false;
        }

        public override bool ProcessGravity()
        {
            if (_numGravLines > 1)
            {
                ErrorHandler.LogError("More than one specification of gravity value was found in the AQWA output file.");
                return false;
            }
            if (_numGravLines == 0)
            {
                ErrorHandler.LogError("No gravity value was found in the AQWA output file.");
                return false;
            }

            // The gravity line must hold exactly one number, otherwise the value is rejected
            // without logging an error.
            var gravity = Parser.ParseNumbers(_lines[_gravLines[0]], new char[] { ' ' }, " ");
            if (gravity.GetLength(0) != 1)
                return false;

            _gravity = gravity[0];
            return true;
        }

        public override bool ProcessWaterDensity()
        {
            if (_numWDensityLines > 1)
            {
                ErrorHandler.LogError("More than one specification of water density value was found in the AQWA output file.");
                return false;
            }

            if (_numWDensityLines == 0)
            {
                ErrorHandler.LogError("No water density value was found in the AQWA output file.");
                return false;
            }

            // Only the first number on the line is used. No check is made on how many numbers the
            // line holds.
            var waterdensity = Parser.ParseNumbers(_lines[_wDensityLines[0]], new char[] { ' ' }, " ");
            _waterdensity = waterdensity[0];

            return true;
        }

        public AQWADataByPeriod AddNewPeriod(double period)
        {
            AQWADataByPeriod _adp = new AQWADataByPeriod();

            // Assigning by indexer means a repeated period replaces the earlier data instead of
            // throwing.
            AQWAdp[period] = _adp;

            return _adp;
        }

        public override bool ProcessWavePeriods()
        {
            bool _added = false;
            bool _rao = false;
            // The Dictionary keeps periods in insertion order when nothing is removed. The other
            // Process methods depend on this, because they find the j-th period with ElementAt(j).
            for (int j = 0; j < _numWavePeriodLines; j++)
            {
                int currentPeriodLine = _wavePeriodLines[j];
                double tempPeriod = 0.0;
                ProcessWPLine(_lines[currentPeriodLine], out tempPeriod);
                AQWADataByPeriod _adp = AddNewPeriod(tempPeriod);
                if (AmFlag)
                    _added = _adp.AMCoefficients.ReadAddedMassBlock(_lines, currentPeriodLine);
                if (RdFlag)
                    _rao = _adp.RDCoefficients.ReadDampingBlock(_lines, currentPeriodLine);
                // Stops on the first period where neither block was read. A period where only one
                // block is read still counts as success.
                if (!_added && !_rao)
                    return false;
            }
            return true;
        }

        public bool ProcessForceRAOs()
        {
            double heading = 0.0;
            var wp = AQWAdp.Keys;
            for (int i = 0; i < _numforceRAOLines; i++)
            {
                // The first data row sits 7 lines below each force header. Each header is assumed
                // to be followed by one row per wave period.
                int contantLine = (_forceRAOLines[i] + 7);
                for (int j = 0; j < _numWavePeriodLines && j < wp.Count; j++)
                {
                    // The heading is taken only from the first row of each block and is reused for
                    // every period in that block.
                    if (j == 0) heading = AQWAParser.ReadForceRAOHeading(_lines[contantLine + j]);
                    double period = AQWAParser.ReadForceRAOPeriod(_lines[contantLine + j]);
                    double aqwaPeriod = wp.ElementAt(j);
                    // Rows whose frequency does not match the j-th period within 0.001 are
                    // skipped, so that period gets no entry for this heading.
                    if (DoubleComparer.AlmostEquals(period, aqwaPeriod, 0.001))
                    {
                        var rawForceRAOs = AQWAParser.ReadForceRAOs(_lines[contantLine + j]);
                        AQWAdp[aqwaPeriod].forceRAOs.AddHeading(heading, rawForceRAOs);
                    }
                }
            }
            return true;
        }
        public bool ProcessDisplacementRAOs()
        {
            double heading = 0.0;
            var wp = AQWAdp.Keys;
            for (int i = 0; i < _displacementRAOLines.Count; i++)
            {
                int contantLine = (_displacementRAOLines[i] + 7);
                for (int j = 0; j < _numWavePeriodLines && j < wp.Count; j++)
                {
                    //Apparently headings can change with each period, but they don't here. Keeping this in just in case.
                    if (j == 0) heading = AQWAParser.ReadDisplacementRAOHeading(_lines[contantLine + j]);
                    double period = AQWAParser.ReadDisplacementRAOPeriod(_lines[contantLine + j]);
                    double aqwaPeriod = wp.ElementAt(j);
                    if (DoubleComparer.AlmostEquals(period, aqwaPeriod, 0.001))
                    {
                        var rawDisplacementRAOs = AQWAParser.ReadDisplacementRAOs(_lines[contantLine + j]);
                        AQWAdp[aqwaPeriod]._displacementRAOs.AddHeading(heading, rawDisplacementRAOs);
                    }
                }
            }
            return true;
        }
        public bool ProcessWaveDriftLoads()
        {
            //Wave drift loading file is structured as so:
            //at start of file is a list header which specifies all the headings for the entire file. It is the first section of data.
            //Each period within the lines after the heading is a list of wave drift loads with the first value being the wave frequency.
            //The structure then repeats for each DOF.
            //Example:
            //(Headings)
            //Frequency Heading Heading Heading (30 in total in this example)
            //(periods and wave drift loads)
            //Period(hz) with 30 magnitudes (30 columns in total in this example)
            //Period(hz) with 30 magnitudes
            //Period(hz) with 30 magnitudes
            //(start a new section for the next DOF)
            //Frequency Heading Heading Heading (30 in total in this example)
            //Period(hz) with 30 magnitudes (30 columns in total in this example)
            //Period(hz) with 30 magnitudes
            //Period(hz) with 30 magnitudes

            //As for the values in the file, they are sign-flipped and should be flipped back, and we only need the dof 0, 1, 5.
            double[] rawMagnitudes;

            double[] headings = new double[0];
            // Indexed as [DOF][period][heading]. Exactly six drift sections are assumed, because
            // headingCounter indexes the first dimension.
            double[][][] allmagnitudes = new double[6][][];

            var wp = AQWAdp.Keys;
            int headingCounter = 0;

            allmagnitudes[0] = new double[wp.Count][];//1st DOF, all periods, all headings
            allmagnitudes[1] = new double[wp.Count][];//2nd DOF, all periods, all headings
            allmagnitudes[2] = new double[wp.Count][];//3rd DOF, all periods, all headings
            allmagnitudes[3] = new double[wp.Count][];//4th DOF, all periods, all headings
            allmagnitudes[4] = new double[wp.Count][];//5th DOF, all periods, all headings
            allmagnitudes[5] = new double[wp.Count][];//6th DOF, all periods, all headings

            for (int i = 0; i < _waveDriftLoadsLines.Count; i++)
            {
                int contantLine = _waveDriftLoadsLines[i];
                int dataStartLine;
                //get the headings in first section of data
                if (i == 0)
                {
                    // The heading list is read once, 10 lines below the first drift header, and is
                    // used for every DOF section.
                    int headingLine = (contantLine + 10);
                    headings = AQWAParser.ReadWaveDriftLoadsHeadings(_lines[headingLine]);
                }

                //set the data start line in both scenarios
                dataStartLine = (contantLine + 15);

                for (int j = 0; j < _numWavePeriodLines && j < wp.Count; j++)
                {
                    double period = AQWAParser.ReadWaveDriftLoadsPeriod(_lines[dataStartLine + j]);
                    double aqwaPeriod = wp.ElementAt(j);
                    if (DoubleComparer.AlmostEquals(period, aqwaPeriod, 0.001))
                    {
                        //read the wave drift loads
                        rawMagnitudes = AQWAParser.ReadWaveDriftLoads(_lines[dataStartLine + j]);
                        // A period that does not match stays null in this array, and that period
                        // is then skipped when the headings are added.
                        allmagnitudes[headingCounter][j] = rawMagnitudes;
                    }
                }
                // Despite its name, headingCounter counts DOF sections, one per drift header.
                headingCounter++;
            }

            // set up the heading right before adding
            foreach (var period in wp)
            {
                int periodCounter = Array.FindIndex(wp.ToArray(), val => val.Equals(period));
                if (allmagnitudes.Take(headingCounter).Any(m => m[periodCounter] == null))
                    continue;
                foreach (double heading in headings)
                {
                    // FindIndex returns the first match, so a repeated heading value maps to the
                    // first column.
                    int headingCounter2 = Array.FindIndex(headings, val => val.Equals(heading));
                    AQWAdp[period]._waveDriftLoads.AddHeading(periodCounter, headingCounter2, heading, allmagnitudes);
                }
            }
            return true;
        }
    }
}
