using System.Text;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.Common
{
    /// <summary>
    /// Holds a 6x6 matrix that is always allocated and is zero until a derived type fills it.
    /// </summary>
    public class RadiationDampingCoefficients
    {
        /// <summary>
        /// Gets the 6x6 radiation damping coefficient matrix
        /// </summary>
        protected double[,] RDCoefficients { get; }

        public RadiationDampingCoefficients()
        {
            RDCoefficients = new double[6, 6];
        }

        /// <summary>
        /// Writes one matrix row per line, with values separated by ", ".
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();

            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    stringBuilder.Append(RDCoefficients[i, j]);

                    if (j < 5)
                    {
                        stringBuilder.Append(", ");
                    }
                }

                stringBuilder.Append(System.Environment.NewLine);
            }

            return stringBuilder.ToString();
        }
    }
}
