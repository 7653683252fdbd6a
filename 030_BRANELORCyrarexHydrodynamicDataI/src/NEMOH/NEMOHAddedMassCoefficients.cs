/*
 * Reads one row of added-mass values from a text line into the inherited AMCoefficients matrix,
 * then scales the whole 6x6 matrix to physical units. ProcessAMLine is called once per row, and
 * ConvertAddedMassCoefficients is applied after the matrix has been filled.
 */
using System;

using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.NEMOH
{
    public class NEMOHAddedMassCoefficients : AddedMassCoefficients
    {
        public void ProcessAMLine(string line, int numDoFs, int row, int[] dofs)
        {
            // For DoF i the value is taken from index 2*i+1, so with six DoFs indices 1, 3, 5, 7,
            // 9 and 11 are read and index 0 and the even positions after it are ignored; a line
            // with fewer than 2*numDoFs numbers throws.
            double[] amvalues = Parser.ParseNumbers(line, new[] { ' ' });

            // load the added mass table according to the number of DoFs
            for (int i = 0; i < numDoFs; i++)
            {
                // The column comes from dofs[i], not from i, so values land at their DoF position
                // even when fewer than six DoFs are listed.
                AMCoefficients[row, dofs[i]] = amvalues[(2 * i) + (1)];
            }
        }

        /// <summary>
        /// Each block is multiplied by wDensity times lScale to the power 3, 4 or 5, for example
        /// 1025 * 2^3 = 8200 for the linear block; calling this twice scales the matrix twice.
        /// </summary>
        public void ConvertAddedMassCoefficients(double lScale, double wDensity)
        {
            // Linear-linear Unit is kg or t
            for (int row = 0; row < 3; row++)
            {
                for (int col = 0; col < 3; col++)
                {
                    double coefficient = wDensity * Math.Pow(lScale, 3);
                    AMCoefficients[row, col] = AMCoefficients[row, col] * coefficient;
                }
            }

            // Linear-rotational Unit is kg*m^2 or t*m^2
            for (int row = 0; row < 3; row++)
            {
                for (int col = 3; col < 6; col++)
                {
                    double coefficient = wDensity * Math.Pow(lScale, 4);
                    AMCoefficients[row, col] = AMCoefficients[row, col] * coefficient;
                }
            }

            // Rotational-linear Unit is kg*m^2 or t*m^2
            for (int row = 3; row < 6; row++)
            {
                for (int col = 0; col < 3; col++)
                {
                    double coefficient = wDensity * Math.Pow(lScale, 4);
                    AMCoefficients[row, col] = AMCoefficients[row, col] * coefficient;
                }
            }

            // Rotational-rotational Unit is kg*m^3 or t*m^3
            for (int row = 3; row < 6; row++)
            {
                for (int col = 3; col < 6; col++)
                {
                    double coefficient = wDensity * Math.Pow(lScale, 5);
                    AMCoefficients[row, col] = AMCoefficients[row, col] * coefficient;
                }
            }
        }
    }
}
