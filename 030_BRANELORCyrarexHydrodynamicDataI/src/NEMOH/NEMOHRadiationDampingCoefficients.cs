/*
 * Fills a 6 by 6 radiation damping matrix inherited from RadiationDampingCoefficients and rescales
 * it. ProcessRDLine stores one row from each parsed line. ConvertRadiationDampingCoefficients then
 * multiplies every entry in place by density, frequency and a power of the length scale that
 * depends on the block.
 */
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;
using System;
using System.Windows.Forms;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.NEMOH
{
    public class NEMOHRadiationDampingCoefficients : RadiationDampingCoefficients
    {
        public void ProcessRDLine(string line, int numDoFs, int row, int[] dofs)
        {
            // Only the even indices from 2 upward are read. For example, with dofs {0, 4} and
            // numDoFs 2, vals[2] goes to column 0 and vals[4] to column 4 of the given row.
            double[] vals = Parser.ParseNumbers(line, new char[] { ' ' }, null);

            for (int j = 0; j < numDoFs; j++)
                this.RDCoefficients[row, dofs[j]] = vals[2 * j + 2];
        }

        public void ConvertRadiationDampingCoefficients(double lScale, double wDensity, double freq)
         {
            // The scaling is in place, so a second call multiplies the values again. The powers
            // are L^3 for translation-translation, L^4 for both cross blocks and L^5 for
            // rotation-rotation. With density 1025, freq 0.5 and L 2, the first block is
            // multiplied by 1025 * 0.5 * 8 = 4100.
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
