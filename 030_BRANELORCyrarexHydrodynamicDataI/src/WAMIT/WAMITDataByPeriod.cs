/*
 * Holds everything parsed for one wave period: the added mass and damping matrices, plus four
 * heading-keyed groups for Haskind forces, diffraction forces, response amplitudes and drift
 * forces. Each Process method searches for its section title between start and end and narrows end
 * to the next line found in Parser.wamitHeaders. A "Wave Heading (deg)" line selects or creates
 * the group for that heading, and later data lines go into it until the next heading line. Lines
 * before the first heading line are skipped, and each method writes only its own field.
 */
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;
using BRANELOR.Cyrarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.WAMIT
{
    public class WAMITDataByPeriod
    {
        /// <summary>
        /// The sentinel that ProcessWHLine returns for a rejected heading line; ProcessQTFs
        /// compares against it.
        /// </summary>
        const double ILLEGAL_VALUE = -99999.999;

        public WAMITAddedMassCoefficients AMCoefficients;
        public WAMITRadiationDampingCoefficients RDCoefficients;
        public WAMITResponseByHeading QTFCoefficients;
        public WAMITResponseByHeading HaskindForceRAOs;
        public WAMITResponseByHeading DiffractionFORCERAOs;
        public WAMITResponseByHeading _responceAmplitudes;

        public WAMITDataByPeriod()
        {
            this.AMCoefficients = new WAMITAddedMassCoefficients();
            this.RDCoefficients = new WAMITRadiationDampingCoefficients();
            this.QTFCoefficients = new WAMITResponseByHeading();
            this.HaskindForceRAOs = new WAMITResponseByHeading();
            this.DiffractionFORCERAOs = new WAMITResponseByHeading();
            this._responceAmplitudes = new WAMITResponseByHeading();
        }
        /// <summary>
        /// Processes the Added Mass and Radiation Damping section starting within start and end
        /// </summary>
        public bool ProcessAddedMassRadiationDamping(string[] lines, int start, int end)
        {
            // Starts three lines past the title line. The loop then runs toward the end of the
            // array rather than to end, stopping at the first line that matches a header after
            // trimming.
            int i = Parser.IndexOfLines(lines, "ADDED-MASS AND DAMPING COEFFICIENTS", true, start, end)[0] + 3;
            string line;
            for (; i < lines.Length; i++)
            {
                line = lines[i];
                if (!string.IsNullOrEmpty(line))
                {
                    if (Parser.wamitHeaders.Contains(line.Trim()))
                    {
                        break;
                    }
                    // Each line goes to both parsers: added mass reads the third number and
                    // damping the fourth number from the same line.
                    this.AMCoefficients.ProcessAMLine(lines[i]);
                    this.RDCoefficients.ProcessRDLine(lines[i]);                    
                }
            }
            // Returns true whatever was found.
            return true;
            
        }

        /// <summary>
        ///  Processes the Haskind Force RAOs within start and end
        /// </summary>
        public bool ProcessForceRAOHaskind(string[] lines, int start, int end)
        {
            List<string> list = lines.ToList();
            // FindIndex gives -1 when there is no match, so adding one gives 0 and the method
            // returns false; otherwise start is the line after the title. The count end - start
            // makes the search cover start up to end - 1.
            start = list.FindIndex(start, end - start, line => line.Contains("HASKIND EXCITING FORCES AND MOMENTS")) + 1;
            if (start == 0) return false;
            // Without a following header, end stays as given.
            int newEnd = list.FindIndex(start, end - start, line => Parser.wamitHeaders.Contains(line.Trim()) );
            if(newEnd != -1) end = newEnd; 

            ResponseDetails fRAO = null;

            for (int j = start; j < end; j++)
            {
                string line = lines[j];
                if (!string.IsNullOrWhiteSpace(line))
                {
                    if (lines[j].Contains("Wave Heading (deg)"))
                    {
                        double whval;
                        WAMITResponseByHeading.ProcessWHLine(1, line, ILLEGAL_VALUE, out whval);
                        // A heading seen a second time returns its existing group, so its lines
                        // are merged into that group rather than replacing it.
                        fRAO = this.HaskindForceRAOs.AddNewWaveHeading(whval);
                    }
                    else if (fRAO != null)
                    {
                        // ProcessFRLine drops data lines that do not hold exactly three numbers
                        // with a dof from 1 to 6.
                        fRAO.ProcessFRLine(line);
                    }
                }
            }
            // Returns true once the title was found, even if no heading line followed.
            return true;
        }
        /// <summary>
        /// Processes the Diffraction Force RAOs within start and end
        /// </summary>
        public bool ProcessForceRAODiffraction(string[] lines, int start, int end)
        {
            List<string> list = lines.ToList();
            // Same search and narrowing as for the Haskind section, keyed on the diffraction
            // title.
            start = list.FindIndex(start, end - start, line => line.Contains("DIFFRACTION EXCITING FORCES AND MOMENTS")) + 1;
            if (start == 0) return false;
            int newEnd = list.FindIndex(start, end - start, line => Parser.wamitHeaders.Contains(line.Trim()));
            if (newEnd != -1) end = newEnd;

            ResponseDetails fRAO = null;

            for (int j = start; j < end; j++)
            {
                string line = lines[j];
                if (!string.IsNullOrWhiteSpace(line))
                {
                    if (lines[j].Contains("Wave Heading (deg)"))
                    {
                        double whval;
                        WAMITResponseByHeading.ProcessWHLine(1, line, ILLEGAL_VALUE, out whval);
                        fRAO = this.DiffractionFORCERAOs.AddNewWaveHeading(whval);
                    }
                    else if (fRAO != null)
                    {
                        fRAO.ProcessFRLine(line);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Processes the Displacement RAOs within start and end
        /// </summary>
        public bool ProcessDisplacementRAOs(string[] lines, int start, int end)
        {
            List<string> list = lines.ToList();
            // Same pattern again, filling the response amplitude groups.
            start = list.FindIndex(start, end - start, line => line.Contains("RESPONSE AMPLITUDE OPERATORS")) + 1;
            if (start == 0) return false;
            int newEnd = list.FindIndex(start, end - start, line => Parser.wamitHeaders.Contains(line.Trim()));
            if (newEnd != -1) end = newEnd;

            ResponseDetails fRAO = null;

            for (int j = start; j < end; j++)
            {
                string line = lines[j];
                if (!string.IsNullOrWhiteSpace(line))
                {
                    if (lines[j].Contains("Wave Heading (deg)"))
                    {
                        double whval;
                        WAMITResponseByHeading.ProcessWHLine(1, line, ILLEGAL_VALUE, out whval);
                        fRAO = this._responceAmplitudes.AddNewWaveHeading(whval);
                    }
                    else if (fRAO != null)
                    {
                        fRAO.ProcessFRLine(line);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Processes the QTFs within start and end
        /// </summary>
        public bool ProcessQTFs(string[] lines, int start, int end)
        {
            List<string> list = lines.ToList();
            // Same pattern for the drift force section, but heading lines are read with flag 2.
            start = list.FindIndex(start, end - start, line => line.Contains("SURGE, SWAY & YAW DRIFT FORCES (Momentum Conservation)")) + 1;
            if (start == 0) return false;
            int newEnd = list.FindIndex(start, end - start, line => Parser.wamitHeaders.Contains(line.Trim()));
            if (newEnd != -1) end = newEnd;


            ResponseDetails fRAO = null;

            for (int j = start; j < end; j++)
            {
                string line = lines[j];
                if (!string.IsNullOrWhiteSpace(line))
                {
                    if (lines[j].Contains("Wave Heading (deg)"))
                    {
                        double whval;
                        // The drift force heading line gives two headings; where they differ the
                        // illegal value comes back and no heading is added for the line.
                        WAMITResponseByHeading.ProcessWHLine(2, line, ILLEGAL_VALUE, out whval);
                        // When a line is rejected, fRAO keeps its earlier group, so the data lines
                        // that follow go to the last accepted heading.
                        if (!DoubleComparer.AlmostEquals(whval, ILLEGAL_VALUE))
                        {
                            fRAO = this.QTFCoefficients.AddNewWaveHeading(whval);
                        }
                    }
                    else if (fRAO != null)
                    {
                        fRAO.ProcessFRLine(line);
                    }
                }
            }
            return true;
        }
    }
}
