/*
 * Holds every hydrodynamic result for one wave period: added mass, radiation damping, QTFs,
 * Haskind, diffraction and excitation force RAOs. The constructor creates all containers empty, so
 * callers can fill them without null checks. The added-mass and damping rows come from the
 * radiation file lines, excitation force lines are turned into fixed 12-slot arrays, and the
 * diffraction and drift readers search a line range for a section header and then hand each
 * wave-heading block's lines to a response object.
 */
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;
using BRANELOR.Cyrarex.Util;

using System;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.NEMOH
{
    public class NEMOHDataByPeriod
    {
        /// <summary>
        /// Sentinel that ProcessWHLine receives for an unreadable heading; ProcessQTFs compares
        /// against it with AlmostEquals to skip such blocks.
        /// </summary>
        private const double ILLEGAL_VALUE = -99999.999;

        public NEMOHAddedMassCoefficients AMCoefficients;

        public NEMOHRadiationDampingCoefficients RDCoefficients;

        public NEMOHResponseByHeading QTFCoefficients;

        public NEMOHResponseByHeading HaskindForceRAOs;
        public NEMOHResponseByHeading DiffractionFORCERAOs;
        public NEMOHForceRAOs ExcitationForceRAOS;


        public NEMOHDataByPeriod()
        {
            AMCoefficients = new NEMOHAddedMassCoefficients();
            RDCoefficients = new NEMOHRadiationDampingCoefficients();
            QTFCoefficients = new NEMOHResponseByHeading();
            HaskindForceRAOs = new NEMOHResponseByHeading();
            DiffractionFORCERAOs = new NEMOHResponseByHeading();
            ExcitationForceRAOS = new NEMOHForceRAOs();
        }

        public bool ProcessAddedMassRadiationDamping(int[] dofs, int numDoFs, int numPeriods, string[] lines, int start)
        {
            int cur;
            // retrieving added mass coefficients
            for (int i = 0; i < numDoFs; i++)
            {
                cur = start + (i * (numPeriods + 1)) + (1);
                AMCoefficients.ProcessAMLine(lines[cur], numDoFs, dofs[i], dofs);
                RDCoefficients.ProcessRDLine(lines[cur], numDoFs, dofs[i], dofs);
            }

            return true;
        }

        public double[] ProcessExcitationForce(string line, int numDOFs, int[] dofs)
        {
            // Two slots per DoF for six DoFs: slot 2*dof holds the amplitude and slot 2*dof+1 the
            // phase; slots of DoFs not listed stay 0.
            double[] values = new double[12];
            int curM, curP;

            // rawvalues[0] is skipped, so DoF i's pair is at indices 2*i+1 and 2*i+2.
            double[] rawvalues = Parser.ParseNumbers(line, new[] { ' ' }, " ");

            for (int i = 0; i < numDOFs; i++)
            {
                curM = dofs[i] * 2;
                curP = curM + 1;

                values[curM] = rawvalues[(i * 2) + 1];
                // The phase is converted from radians to degrees, so 3.14159 becomes about 180.
                values[curP] = rawvalues[(i * 2) + 2] * (180.0 / Math.PI);
            }

            return values;
        }

        /// <summary>
        /// Finds the diffraction header in [start, end), bounds the search region by an optional
        /// RESPONSE AMPLITUDE OPERATORS header, then reads one response block per wave-heading
        /// line; returns false if that header appears more than once or if any data line is
        /// rejected.
        /// </summary>
        public bool ProcessForceRAODiffraction(string[] lines, int start, int end)
        {
            int dof = 1;

            var diffrLines = Parser.IndexOfLines(lines, "DIFFRACTION EXCITING FORCES AND MOMENTS", true, start, end);
            int curIndexDiffLine = diffrLines.Count;
            // Only the first match is used, and if no diffraction header exists, indexing the
            // empty list throws.
            int diffrIndex = diffrLines[0] + 1; // Since there should only be one rao line

            var raoLines = Parser.IndexOfLines(lines, "RESPONSE AMPLITUDE OPERATORS", true, start, end);
            int curIndexRAOLine = raoLines.Count;
            if (curIndexRAOLine > 1)
            {
                return false;
            }
            int raoEndIndex = 0;
            if (curIndexRAOLine == 0)
            {
                raoEndIndex = end;
            }
            else
            {
                // The region ends four lines before the RAO header, for example at 116 when the
                // header is at 120.
                raoEndIndex = raoLines[0] - 4;
            }
            var freqWavesLines = Parser.IndexOfLines(lines, "Wave Heading (deg)", true, diffrIndex, raoEndIndex);

            int numWH = freqWavesLines.Count;
            for (int j = 0; j < numWH; j++)
            {
                int cur = freqWavesLines[j];
                double theValue = 0.0;

                int start3 = (freqWavesLines[j] + 4);
                int end3 = 0;
                // Unlike ProcessQTFs, the heading is added even when ProcessWHLine reports the
                // sentinel.
                NEMOHResponseByHeading.ProcessWHLine(dof, lines[cur], NEMOHDataByPeriod.ILLEGAL_VALUE, out theValue);
                NEMOHResponseDetails response = this.DiffractionFORCERAOs.AddNewWaveHeading(theValue);
                if (j == numWH - 1)
                {
                    end3 = raoEndIndex;
                }
                else
                {
                    end3 = freqWavesLines[j + 1] - 2;
                }
                for (int i = start3; i < end3; i++)
                {
                    // Reading stops at the first rejected line; headings already added are kept.
                    if (!response.ProcessFRLine(lines[i]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same block scheme as ProcessForceRAODiffraction, but between the momentum-conservation
        /// drift header and the pressure-integration drift header, with dof=2 passed to
        /// ProcessWHLine.
        /// </summary>
        public bool ProcessQTFs(string[] lines, int start, int end)
        {
            int dof = 2;

            var driftLines = Parser.IndexOfLines(lines, "SURGE, SWAY & YAW DRIFT FORCES (Momentum Conservation)", true, start, end);
            int curIndexDriftLine = driftLines.Count;
            int driftIndex = driftLines[0] + 1; // Since there should only be one rao line

            var raoLines = Parser.IndexOfLines(lines, "SURGE, SWAY, HEAVE, ROLL, PITCH & YAW DRIFT FORCES (Pressure Integration)", true, start, end);
            int curIndexRAOLine = raoLines.Count;
            if (curIndexRAOLine > 1)
            {
                return false;
            }
            int raoEndIndex = 0;
            if (curIndexRAOLine == 0)
            {
                raoEndIndex = end;
            }
            else
            {
                raoEndIndex = raoLines[0] - 4;
            }
            var freqWavesLines = Parser.IndexOfLines(lines, "Wave Heading (deg)", true, driftIndex, raoEndIndex);

            int numWH = freqWavesLines.Count;
            for (int j = 0; j < numWH; j++)
            {
                int cur = freqWavesLines[j];
                double theValue = 0.0;

                int start3 = (freqWavesLines[j] + 4);
                int end3 = 0;
                NEMOHResponseByHeading.ProcessWHLine(dof, lines[cur], NEMOHDataByPeriod.ILLEGAL_VALUE, out theValue);
                // A heading whose value is the sentinel is skipped together with its data lines.
                if (!DoubleComparer.AlmostEquals(theValue, NEMOHDataByPeriod.ILLEGAL_VALUE))
                {
                    NEMOHResponseDetails response = this.QTFCoefficients.AddNewWaveHeading(theValue);

                    if (j == numWH - 1)
                    {
                        end3 = raoEndIndex;
                    }
                    else
                    {
                        end3 = freqWavesLines[j + 1] - 2;
                    }
                    for (int i = start3; i < end3; i++)
                    {
                        if (!response.ProcessFRLine(lines[i]))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }
}
