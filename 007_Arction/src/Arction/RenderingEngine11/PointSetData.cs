/*
 * A point count, a 3D offset and a reference to a managed array of 2D points.
 */
using System.Runtime.InteropServices;
using SharpDX;

namespace Arction.RenderingEngine11
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct PointSetData
    {
        public int Count;
        public Vector3 Offset;
        public Vector2[] Points;
    }
}
