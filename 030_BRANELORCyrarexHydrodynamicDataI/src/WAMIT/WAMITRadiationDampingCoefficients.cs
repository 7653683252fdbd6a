/*
 * Fills a 6 by 6 damping matrix inherited from RadiationDampingCoefficients from the same lines
 * that carry added mass. It then rescales the matrix in place by density, wave frequency and a
 * block-dependent power of the length scale.
 */
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;
using System;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.WAMIT
{
    public class WAMITRadiationDampingCoefficients : RadiationDampingCoefficients
    {
        public void ProcessRDLine(string line)
        {
            double[] vals = Parser.ParseNumbers(line, new char[] { ' ' });

            int row = (int)(vals[0] - 1);
            int col = (int)(vals[1] - 1);
            // The fourth number is the damping value, so "2 2 0.4 0.1" stores 0.1 at [1, 1].
            // Indices outside 1 to 6 skip the line, and fewer than four numbers throw.
            double val = vals[3];
            if (row < 0 || row > 5 || col < 0 || col > 5)
                return;

            this.RDCoefficients[row, col] = val;
        }

        /// <summary>
        /// WAMITDataConverter passes freq as 2 * pi / period. With density 1025, freq 0.5 and L 2
        /// the factors are 4100, 8200 for both cross blocks and 16400. The scaling is in place, so
        /// a repeat call rescales.
        /// </summary>
        public void ConvertRadiationDampingCoefficients(double lScale, double wDensity, double freq)
        {
            for (int trans = 0; trans < 3; trans++)
            {
                for (int force = 0; force < 3; force++)
                {
                    double factor = wDensity * freq * Math.Pow(lScale, 3);
                    this.RDCoefficients[trans, force] = this.RDCoefficients[trans, force] * factor;
                }
            }

            for (int trans = 0; trans < 3; trans++)
            {
                for (int moment = 3; moment < 6; moment++)
                {
                    double factor = wDensity * freq * Math.Pow(lScale, 4);
                    this.RDCoefficients[trans, moment] = this.RDCoefficients[trans, moment] * factor;
                }
            }


            for (int rot = 3; rot < 6; rot++)
            {
                for (int force = 0; force < 3; force++)
                {
                    double factor = wDensity * freq * Math.Pow(lScale, 4);
                    this.RDCoefficients[rot, force] = this.RDCoefficients[rot, force] * factor;
                }
            }


            for (int rot = 3; rot < 6; rot++)
            {
                for (int moment = 3; moment < 6; moment++)
                {
                    double factor = wDensity * freq * Math.Pow(lScale, 5);
                    this.RDCoefficients[rot, moment] = this.RDCoefficients[rot, moment] * factor;
                }
            }
        }   
              
    }
}
