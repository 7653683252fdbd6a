/*
 * Fills a 6 by 6 added mass matrix inherited from AddedMassCoefficients, one parsed line at a
 * time. It then rescales the matrix in place by water density and a power of the length scale that
 * depends on the block.
 */
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;
using System;
using System.Linq;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.WAMIT
{
    /// <summary>
    /// Reads the Added Mass Coefficients from the Wamit output file
    /// </summary>
    public class WAMITAddedMassCoefficients : AddedMassCoefficients
    {
        public void ProcessAMLine(string line)
        {
            double[] vals = Parser.ParseNumbers(line, new char[] { ' ' }, " ");

            // The first two numbers are 1-based row and column, so "1 5 0.32" stores 0.32 at [0,
            // 4]. Lines whose indices fall outside 1 to 6 are ignored. Lines with fewer than three
            // numbers throw before the range check.
            int row = (int)(vals[0] - 1);
            int col = (int)(vals[1] - 1);
            double val = vals[2];
            if (row < 0 || row > 5 || col < 0 || col > 5)
                return;

            this.AMCoefficients[row, col] = val;
        }

        /// <summary>
        /// Scaling is in place, so calling twice scales twice. With density 1025 and L 2 the
        /// factors are 1025 * 8 = 8200 for translation-translation, 16400 for both cross blocks and
        /// 32800 for rotation-rotation.
        /// </summary>
        public void ConvertAddedMassCoefficients(double lScale, double wDensity)
        {
            for (int trans = 0; trans < 3; trans++)
            {
                for (int force = 0; force < 3; force++)
                {
                    double factor = wDensity * Math.Pow(lScale, 3);
                    this.AMCoefficients[trans, force] = this.AMCoefficients[trans, force] * factor;
                }
            }

            for (int trans = 0; trans < 3; trans++)
            {
                for (int moment = 3; moment < 6; moment++)
                {
                    double factor = wDensity * Math.Pow(lScale, 4);
                    this.AMCoefficients[trans, moment] = this.AMCoefficients[trans, moment] * factor;
                }
            }


            for (int rot = 3; rot < 6; rot++)
            {
                for (int force = 0; force < 3; force++)
                {
                    double factor = wDensity * Math.Pow(lScale, 4);
                    this.AMCoefficients[rot, force] = this.AMCoefficients[rot, force] * factor;
                }
            }


            for (int rot = 3; rot < 6; rot++)
            {
                for (int moment = 3; moment < 6; moment++)
                {
                    double factor = wDensity * Math.Pow(lScale, 5);
                    this.AMCoefficients[rot, moment] = this.AMCoefficients[rot, moment] * factor;
                }
            }
        }
    }
}
