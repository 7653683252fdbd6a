namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.Common
{
    /// <summary>
    /// Force RAOs of one heading at one period: amplitude and phase for each DOF in turn.
    /// </summary>
    public class ForceRAOs
    {
        public double[] _forceRAOs;

        public override string ToString()
        {
            return string.Join(", ", _forceRAOs);
        }
    }
}
