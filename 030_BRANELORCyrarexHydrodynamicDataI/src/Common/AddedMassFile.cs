using System.Collections.Generic;
using System.Text;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.Common
{
    /// <summary>
    /// Added mass matrices by frequency, in the order they were added.
    /// </summary>
    public class AddedMassFile
    {
        private Dictionary<double, AddedMassCoefficients> _coefficients = new Dictionary<double, AddedMassCoefficients>();

        public void AddNewFrequency(double frequency, AddedMassCoefficients coefficients)
        {
            _coefficients[frequency] = coefficients;
        }

        /// <summary>
        /// A TYPE=FREQUENCY line, then for each frequency a FREQ= line and the six matrix rows.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(" TYPE=FREQUENCY");

            foreach (KeyValuePair<double, AddedMassCoefficients> frequency in _coefficients)
            {
                stringBuilder.AppendLine(" FREQ= " + frequency.Key);
                stringBuilder.Append(frequency.Value.ToString());
            }
            return stringBuilder.ToString();
        }
    }
}
