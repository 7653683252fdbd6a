using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.AQWA
{
    //AQWA DriftLoads Are Much Simpler Than Orcawave, so we're only reading the Surge, Sway, and Moment only
    public class AQWAWaveDriftLoads : QTFs
    {
        public AQWAWaveDriftLoads() : base() { }

        /// <summary>
        /// Only DOFs 0, 1 and 5 are kept, stored in slots 0, 1 and 2 with their sign reversed. All
        /// other DOFs are ignored.
        /// </summary>
        public void AddNewMagnitude(int dof, double value)
        {
            if (dof == 0)
            {
                _qtfs[0] = -1 * value;
            }
            else if (dof == 1)
            {
                _qtfs[1] = -1 * value;
            }
            else if (dof == 5)
            {
                _qtfs[2] = -1 * value;
            }
        }
    }
}
