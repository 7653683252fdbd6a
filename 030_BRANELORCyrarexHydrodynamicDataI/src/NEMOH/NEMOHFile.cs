/*
 * Imports a NEMOH run. Nemoh.cal supplies the body count, each body's DoFs and the numbers of
 * periods and directions. Then KH.dat, RadiationCoefficients.tec and ExcitationForce.tec are read
 * from the Mesh and Results folders beside it, recording their lines and zone-header indices.
 * Process then fills the stiffness and the per-period data in NEMOHdp, using only body 0's DoFs.
 * Flags derived from the line counts tell the writer which outputs exist. Errors go to
 * ErrorHandler, and the constructor returns early, leaving later fields unset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.NEMOH
{
    /// <summary>
    /// Six DoF slots per body; Add ignores a dof of 0, so that slot keeps its default 0 and Add
    /// returns false, and an index outside 0..5 throws.
    /// </summary>
    public class NemohDOFs
    {
        protected int[] DOF;

        public NemohDOFs()
        {
            DOF = new int[6];
        }

        public bool Add(int index, int dof)
        {
            if (dof != 0)
            {
                DOF[index] = dof;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the internal array itself, so later Add calls are visible to holders of the
        /// result.
        /// </summary>
        public int[] Get()
        {
            return DOF;
        }
    }

    /// <summary>
    /// Same storage rule as NemohDOFs, for the DoFs listed as force DoFs in Nemoh.cal.
    /// </summary>
    public class NemohForceDOFs
    {
        protected int[] forceDOF { get; set; }

        public NemohForceDOFs()
        {
            forceDOF = new int[6];
        }
        public bool Add(int index, int dof)
        {
            if (dof != 0)
            {
                forceDOF[index] = dof;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Pairs the motion and force DoF lists of one body, stored in nemohBodyDOFs under the
    /// zero-based body index.
    /// </summary>
    public class NemohDataPerBody
    {
        public NemohDOFs DoF;
        public NemohForceDOFs forceDoF;

        public NemohDataPerBody()
        {
            DoF = new NemohDOFs();
            forceDoF = new NemohForceDOFs();
        }

        public void AddDof(int index, int dof)
        {
            DoF.Add(index, dof);
        }

        public void AddForceDof(int index, int dof)
        {
            forceDoF.Add(index, dof);
        }

        public int[] GetDoFs()
        {
            return DoF.Get();
        }
    }
    public class NEMOHFile
    {
        #region Attributes

        private const double ILLEGAL_VALUE = -99999.999;

        /// <summary>
        /// Keyed by the value ProcessWPLine derives from each period line; the excitation step
        /// pairs the j-th key with the j-th period line of each zone.
        /// </summary>
        public Dictionary<double, NEMOHDataByPeriod> NEMOHdp;

        public Dictionary<int, NemohDataPerBody> nemohBodyDOFs;

        // NEMOH stuff
        public NEMOHFBStiffness FBStiffnessCoefficients;

        private int _numFloatingBodies;
        /// <summary>
        /// Overwritten for each body in ProcessCALfile, so it ends with the last body's count,
        /// while ProcessWavePeriods uses body 0's DoF array.
        /// </summary>
        private int _numDOFs;
        private int _numForceDOFs;
        private int _numWavePeriods;
        private int _numWaveDirections;
        private int _numKHLines;
        private int _numRCLines;
        private int _numAmRdLines;
        private int _numforceRAOLines;

        /// <summary>
        /// Indices of the zone header lines in the radiation and excitation files, set only when
        /// those files exist.
        /// </summary>
        private List<int> _amrdLines;
        private List<int> _forceRAOLines;

        private string[] _stiffnessLines;
        private string[] _radiationLines;
        private string[] _excitationLines;

        /// <summary>
        /// True when ExcitationForce.tec contained at least one diffraction zone header.
        /// </summary>
        public bool frRAOFlag
        {
            get { return _numforceRAOLines > 0; }
        }
        public bool rcFlag
        {
            get { return _numRCLines > 0; }
        }
        public bool khFlag
        {
            get { return _numKHLines > 0; }
        }
        #endregion Attributes

        #region CONSTRUCTORS
        /// <summary>
        /// The default constructor is useful in case the user wants to create the
        /// data completely by hand.
        /// </summary>
        public NEMOHFile()
        {
            // With this constructor nemohBodyDOFs and FBStiffnessCoefficients stay null, so
            // AddBody and ProcessWavePeriods cannot be used until they are set.
            this.NEMOHdp = new Dictionary<double, NEMOHDataByPeriod>();
        }

        /// <summary>
        /// Constructs a NEMOHFile object by setting up it's properties with the data from 'Nemoh.cal'.
        /// Afterwards it reads 'Mesh\KH.dat', 'Results\RadiationCoefficients.tec' and 'Results\ExcitationForce.tec',
        /// where they exist in the same directory, and processes their data.
        /// </summary>
        /// <param name="FileName"></param>
        public NEMOHFile(string FileName)
            : this()
        {
            if (File.Exists(FileName))
            {
                //Begin by reading the 'Nemoh.cal' file; used to store the number of floating bodies,
                //their controlled degrees of freedom, and the number of wave periods and wave directions.
                if (!ProcessCALfile(FileName))
                {
                    ErrorHandler.LogError("Error processing the 'Nemoh.cal' file.");
                    return;
                }
            }
            else
            {
                ErrorHandler.LogError("The 'Nemoh.cal' file is required to import NEMOH data.");
                return;
            }

            // GetFullPath makes a relative name resolve against the current directory before the
            // sibling folders are combined.
            string dirName = Path.GetDirectoryName(Path.GetFullPath(FileName));

            if (File.Exists(Path.Combine(dirName, "Mesh", "KH.dat")))
            {
                _stiffnessLines = File.ReadAllLines(Path.Combine(dirName, "Mesh", "KH.dat"));
                _numKHLines = _stiffnessLines.Count();
            }

            if (File.Exists(Path.Combine(dirName, "Results", "RadiationCoefficients.tec")))
            {
                _radiationLines = File.ReadAllLines(Path.Combine(dirName, "Results", "RadiationCoefficients.tec"));
                _numRCLines = _radiationLines.Count();
                _amrdLines = Parser.IndexOfLines(_radiationLines, "Zone t=\"Motion of body", true, 0, -1);
                _numAmRdLines = _amrdLines.Count();
            }

            if (File.Exists(Path.Combine(dirName, "Results", "ExcitationForce.tec")))
            {
                _excitationLines = File.ReadAllLines(Path.Combine(dirName, "Results", "ExcitationForce.tec"));
                _forceRAOLines = Parser.IndexOfLines(_excitationLines, "Zone t=\"Diffraction", true, 0, -1);
                _numforceRAOLines = _forceRAOLines.Count();
            }

            // The result of Process is not checked here; failures are reported only through
            // ErrorHandler inside the readers.
            Process();
        }
        #endregion CONSTRUCTORS

        #region ADDERS
        private bool Process()
        {
            this.FBStiffnessCoefficients = new NEMOHFBStiffness();
            bool success1 = false;
            bool success2 = false;
            if (this.khFlag)
            {
                success1 = ProcessHydrostaticStiffness();
            }
            if (this.rcFlag)
            {
                success2 = ProcessWavePeriods();
            }
            // Equality binds tighter than &, so this is (khFlag == success1) & success2: without
            // radiation data the result is false even if stiffness was read.
            if (this.khFlag == success1 & success2)
            {
                return true;
            }
            return false;
        }

        public bool ProcessHydrostaticStiffness()
        {
            // KH.dat is expected to hold six rows at most; rows 2, 3 and 4 (zero-based) are read
            // as the heave, roll and pitch rows, so a file of fewer than five lines throws.
            if (_numKHLines > 6)
            {
                ErrorHandler.LogError("More than one specification of hydrostatic stiffness coefficients was found in the NEMOH KH.dat file.");
                return false;
            }
            else if (_numKHLines == 0)
            {
                ErrorHandler.LogError("No hydrostatic stiffness coefficients were found in the NEMOH KH.dat file.");
                return false;
            }
            for (int i = 2; i < 5; i++)
            {
                bool success = false;
                if (i == 2)
                {
                    success = FBStiffnessCoefficients.ReadHeave(_stiffnessLines[i]);
                }
                else if (i == 3)
                {
                    success = FBStiffnessCoefficients.ReadRoll(_stiffnessLines[i]);
                }
                else if (i == 4)
                {
                    success = FBStiffnessCoefficients.ReadPitch(_stiffnessLines[i]);
                }
                if (!success)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A repeated period returns the existing entry, so data for equal keys is merged; an
        /// assignment to a null NEMOHdp throws.
        /// </summary>
        public NEMOHDataByPeriod AddNewPeriod(double period)
        {
            NEMOHDataByPeriod wbn = new NEMOHDataByPeriod();
            if (this.NEMOHdp != null)
            {
                if (this.NEMOHdp.ContainsKey(period))
                {
                    return this.NEMOHdp[period];
                }
            }
            this.NEMOHdp[period] = wbn;

            return wbn;
        }

        /// <summary>
        /// The key is the first number divided by 2π, so 3.14159 gives 0.5; a line with no numbers
        /// throws.
        /// </summary>
        private static double ProcessWPLine(string line, out double wpval)
        {
            double[] theDoubles = Parser.ParseNumbers(line, new[] { ' ' }, "");
            if (theDoubles.GetLength(0) != 2)
            {
                wpval = ILLEGAL_VALUE;
            }

            wpval = theDoubles[0] / (Math.PI * 2);
            return wpval;
        }

        /// <summary>
        /// The parsed angle is shifted by 180 degrees: 30 becomes -150, -90 becomes 90 and 0
        /// becomes 180.
        /// </summary>
        private static double ProcessDirectionLine(string line, out double dir)
        {
            double[] theDoubles = Parser.ParseNumbers(line, new[] { ' ' }, "=");
            if (theDoubles.GetLength(0) != 1)
            {
                dir = ILLEGAL_VALUE;
            }

            dir = theDoubles[0];

            if (dir <= 0.0)
                dir += 180.0;
            else
                dir -= 180.0;

            return dir;
        }

        public bool ProcessWavePeriods()
        {
            double theValue = 0.0;

            // Only body 0's DoFs drive both the radiation and excitation reading.
            int[] dofsf = nemohBodyDOFs[0].GetDoFs();

            for (int wavePeriod = 0; wavePeriod < _numWavePeriods; wavePeriod++)
            {
                int start = _amrdLines[0] + wavePeriod;
                NEMOHFile.ProcessWPLine(_radiationLines[start + 1], out theValue);
                if (!this.AddNewPeriod(theValue).ProcessAddedMassRadiationDamping(dofsf, _numDOFs, _numWavePeriods, _radiationLines, start))
                {
                    return false;
                }
            }

            // For each diffraction zone, the j-th line after the header is paired with the j-th
            // period key; if two period lines gave the same key there are fewer keys than periods
            // and periods[j] throws.
            for (int i = 0; i < _numforceRAOLines; i++)
            {
                int cur;
                double[] values;
                double theDir;
                double[] periods = this.NEMOHdp.Keys.ToArray<double>();
                ProcessDirectionLine(_excitationLines[_forceRAOLines[i]], out theDir);
                // A temporary instance is used only to call ProcessExcitationForce; the results go
                // into the existing NEMOHdp entries.
                NEMOHDataByPeriod nemohDByP = new NEMOHDataByPeriod();
                for (int j = 0; j < _numWavePeriods; j++)
                {
                    cur = _forceRAOLines[i] + 1 + j;
                    values = nemohDByP.ProcessExcitationForce(_excitationLines[cur], _numDOFs, dofsf);
                    NEMOHdp[periods[j]].ExcitationForceRAOS.AddHeading(theDir, values);
                }
            }

            return true;
        }

        private bool ProcessCALfile(string calFile)
        {
            string bodyHeader;
            this.nemohBodyDOFs = new Dictionary<int, NemohDataPerBody>();
            string[] lines = File.ReadAllLines(calFile);

            double[] theDoubles;
            int ind = Array.FindIndex(lines, s => s.StartsWith("--- Description of floating bodies", StringComparison.OrdinalIgnoreCase));

            if (ind > 0)
            {
                theDoubles = Parser.ParseNumbers(lines[ind + 1], new[] { '\t', ' ' });
                _numFloatingBodies = Convert.ToInt32(theDoubles[0]);
            }
            else
            {
                ErrorHandler.LogError("Error reading the number of floating bodies from Nemoh.cal");
                return false;
            }

            int ind2 = 0; // DOFs
            int btype = 0;
            int ind3; // Force DOFs
            for (int i = 0; i < _numFloatingBodies; i++)
            {
                this.AddBody(i);
                bodyHeader = "--- Body " + Convert.ToString(i+1);
                ind2 = Array.FindIndex(lines, s => s.StartsWith(bodyHeader, StringComparison.OrdinalIgnoreCase));
                // The DoF count sits three lines below the body header, and the DoF lines follow
                // it one per line.
                ind2 = ind2 + 3;
                theDoubles = Parser.ParseNumbers(lines[ind2], new[] { '\t', ' ' });
                _numDOFs = Convert.ToInt32(theDoubles[0]);
                ind2 = ind2 + 1;

                for (int j = 0; j < _numDOFs; j++)
                {
                    theDoubles = Parser.ParseNumbers(lines[ind2+j], new[] { '\t', ' ' });
                    // A first number of 1 maps the first positive of the next three numbers to 1,
                    // 2 or 3, any other first number maps to 4, 5 or 6, and btype-1 is stored, so
                    // "2 0 0 1" gives DoF 5; if none of them is positive, btype keeps its previous
                    // value, even from an earlier body.
                    if (Convert.ToInt32(theDoubles[0]) == 1)
                    {
                        if (theDoubles[1] > 0.0)
                        {
                            btype = 1;
                        }
                        else if (theDoubles[2] > 0.0)
                        {
                            btype = 2;
                        }
                        else if (theDoubles[3] > 0.0)
                        {
                            btype = 3;
                        }
                    }
                    else
                    {
                        if (theDoubles[1] > 0.0)
                        {
                            btype = 4;
                        }
                        else if (theDoubles[2] > 0.0)
                        {
                            btype = 5;
                        }
                        else if (theDoubles[3] > 0.0)
                        {
                            btype = 6;
                        }
                    }
                    
                    nemohBodyDOFs[i].AddDof(j, btype - 1);
                }
                // The force DoF count follows directly after the last motion DoF line and is
                // decoded the same way.
                ind2 = ind2 + _numDOFs;
                theDoubles = Parser.ParseNumbers(lines[ind2], new[] { '\t', ' ' });
                _numForceDOFs = Convert.ToInt32(theDoubles[0]);
                ind2 = ind2 + 1;

                for (int j = 0; j < _numForceDOFs; j++)
                {
                    theDoubles = Parser.ParseNumbers(lines[ind2 + j], new[] { '\t', ' ' });
                    if (Convert.ToInt32(theDoubles[0]) == 1)
                    {
                        if (theDoubles[1] > 0.0)
                        {
                            btype = 1;
                        }
                        else if (theDoubles[2] > 0.0)
                        {
                            btype = 2;
                        }
                        else if (theDoubles[3] > 0.0)
                        {
                            btype = 3;
                        }
                    }
                    else
                    {
                        if (theDoubles[1] > 0.0)
                        {
                            btype = 4;
                        }
                        else if (theDoubles[2] > 0.0)
                        {
                            btype = 5;
                        }
                        else if (theDoubles[3] > 0.0)
                        {
                            btype = 6;
                        }
                    }

                    nemohBodyDOFs[i].AddForceDof(j, btype - 1);
                }
            }
            // The period count is on the line after this header and the direction count on the
            // line after that.
            ind = Array.FindIndex(lines, s => s.StartsWith("--- Load cases to be solved", StringComparison.OrdinalIgnoreCase));

            if (ind > 0)
            {
                theDoubles = Parser.ParseNumbers(lines[ind + 1], new[] { '\t', ' ' });
                _numWavePeriods = Convert.ToInt32(theDoubles[0]);

                theDoubles = Parser.ParseNumbers(lines[ind + 2], new[] { '\t', ' ' });
                _numWaveDirections = Convert.ToInt32(theDoubles[0]);
            }
            else
            {
                ErrorHandler.LogError("Error reading the 'Load cases to be solved' section from Nemoh.cal");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces any body already stored under the same number.
        /// </summary>
        public NemohDataPerBody AddBody(int bodyNumber)
        {
            NemohDataPerBody theBody = new NemohDataPerBody();
            this.nemohBodyDOFs[bodyNumber] = theBody;

            return theBody;
        }
        #endregion
    }

    /// <summary>
    /// Each KH.dat row must parse to exactly six numbers; heave stores columns 2 to 4, roll columns
    /// 3 to 5 and pitch columns 4 to 5, that is the upper-triangle entries of rows 3 to 5.
    /// </summary>
    public class NEMOHFBStiffness : FBStiffness
    {
        public override bool ReadHeave(string line)
        {
            double[] rawvalues = Parser.ParseNumbers(line, new[] { ' ' }, " ");
            if (rawvalues.GetLength(0) != 6)
            {
                return false;
            }
            else
            {
                this.K33 = rawvalues[2];
                this.K34 = rawvalues[3];
                this.K35 = rawvalues[4];
                return true;
            }
        }

        public override bool ReadRoll(string line)
        {
            double[] rawvalues = Parser.ParseNumbers(line, new[] { ' ' }, " ");
            if (rawvalues.GetLength(0) != 6)
            {
                return false;
            }
            else
            {
                this.K44 = rawvalues[3];
                this.K45 = rawvalues[4];
                this.K46 = rawvalues[5];
                return true;
            }
        }

        public override bool ReadPitch(string line)
        {
            double[] rawvalues = Parser.ParseNumbers(line, new[] { ' ' }, " ");
            if (rawvalues.GetLength(0) != 6)
            {
                return false;
            }
            else
            {
                this.K55 = rawvalues[4];
                this.K56 = rawvalues[5];
                return true;
            }
        }
    }
}
