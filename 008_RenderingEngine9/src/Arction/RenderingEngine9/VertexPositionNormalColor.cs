using System.Runtime.InteropServices;
using SharpDX;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// 3D vertex with a normal and a packed color (Position | Normal | Diffuse, 28 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 28)]
    internal struct VertexPositionNormalColor
    {
        public Vector3 Position;
        public Vector3 Normal;
        public int Color;

        public VertexPositionNormalColor(float x, float y, float z, float normalX, float normalY, float normalZ, int color)
        {
            Position = new Vector3(x, y, z);
            Normal = new Vector3(normalX, normalY, normalZ);
            Color = color;
        }
    }

    /// <summary>
    /// Corner of a 3D triangle of the pie and bar shapes: point, normal and packed color. Pt is what sorting by
    /// distance and the world transform read.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 28)]
    internal struct DrawTriangle
    {
        public Vector3 Pt;
        public Vector3 Normal;
        public int Color;

        public DrawTriangle(float x, float y, float z, float normalX, float normalY, float normalZ, int color)
        {
            Pt = new Vector3(x, y, z);
            Normal = new Vector3(normalX, normalY, normalZ);
            Color = color;
        }
    }
}
