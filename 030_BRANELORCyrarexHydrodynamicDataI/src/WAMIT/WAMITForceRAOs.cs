using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.WAMIT
{
    /// <summary>
    /// Force RAOs of one heading filled by WAMIT DOF (1 to 6): the amplitude of DOF n goes to
    /// slot 2(n-1), its phase to the slot after it.
    /// </summary>
    public class WAMITForceRAOs : ForceRAOs
    {
        public WAMITForceRAOs()
        {
            _forceRAOs = new double[12];
        }

        public void AddNewMagnitude(int dof, double value)
        {
            _forceRAOs[2 * (dof - 1)] = value;
        }

        public void AddNewPhase(int dof, double value)
        {
            _forceRAOs[2 * (dof - 1) + 1] = value;
        }
    }
}
