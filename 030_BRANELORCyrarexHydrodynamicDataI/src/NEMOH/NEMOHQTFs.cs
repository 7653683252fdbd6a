/*
 * Gathers magnitudes for degrees of freedom 1, 2 and 6 into the first three slots of the inherited
 * _qtfs array and prints them as one comma-separated line.
 */
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.NEMOH
{
    class NEMOHQTFs : QTFs
    {
        public void AddNewMagnitude(int dof, double value)
        {
            // Any other dof, such as 3 or 4, is dropped and no slot changes.
            if (dof == 1)
                this._qtfs[0] = value;
            else if (dof == 2)
                this._qtfs[1] = value;
            else if (dof == 6)
            {
                this._qtfs[2] = value;
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Exactly three slots are written, so the inherited _qtfs must hold at least three
            // entries.
            for (int i = 0; i < 3; i++)
            {
                sb.Append(this._qtfs[i]);

                if (i < 2)
                    sb.Append(", ");
            }
            return sb.ToString();
        }
    }
}
