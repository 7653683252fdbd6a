/*
 * Carries a newly built mesh and its X, Y and Z float arrays to event handlers; the mesh starts as
 * null.
 */
namespace Arction.WinForms.Charting.Views.View3D
{
    public class GeometryConstructedEventArgs : ChartEventArgs
    {
        public MeshModel Mesh;
        public float[] X;
        public float[] Y;
        public float[] Z;

        public GeometryConstructedEventArgs()
        {
            Mesh = null;
        }
    }
}
