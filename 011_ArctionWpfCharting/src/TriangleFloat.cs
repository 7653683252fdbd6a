// Written from its callers (012's constant line hit test): a triangle in screen pixels.
namespace Arction.Wpf.Charting
{
    internal class TriangleFloat
    {
        internal PointFloat A;
        internal PointFloat B;
        internal PointFloat C;

        internal TriangleFloat(PointFloat a, PointFloat b, PointFloat c)
        {
            A = a;
            B = b;
            C = c;
        }
    }
}
