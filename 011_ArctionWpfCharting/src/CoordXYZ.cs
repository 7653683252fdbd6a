// Written from its callers (View3D converts series points to these 3D world coordinates and back to screen).
namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Coordinate in the 3D world space.
    /// </summary>
    public struct CoordXYZ
    {
        public float X;
        public float Y;
        public float Z;

        public CoordXYZ(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
