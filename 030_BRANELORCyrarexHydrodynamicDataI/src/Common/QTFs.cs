namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.Common
{
    /// <summary>
    /// Mean wave drift loads of one heading at one period: surge, sway and yaw.
    /// </summary>
    public class QTFs
    {
        protected double[] _qtfs;

        public QTFs()
        {
            _qtfs = new double[3];
        }

        public override string ToString()
        {
            return string.Join(", ", _qtfs);
        }
    }
}
