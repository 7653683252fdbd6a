using System.Runtime.InteropServices;
using SharpDX;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// 3D vertex of the mesh triangle lists: position, normal (rebuilt per triangle) and packed color, 28 bytes
    /// (Position | Normal | Diffuse). The engine's files name its fields in several ways (obfuscated, readable, and
    /// as VertexPositionNormalColor, DrawTriangle, DrawVertex3D, MeshVertex, VertexNormal9_3D); each set of names
    /// lies on the same bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 28)]
    internal struct dyhwr
    {
        [FieldOffset(0)] public Vector3 fbadn;
        [FieldOffset(12)] public Vector3 fbado;
        [FieldOffset(24)] public int fbadp;

        [FieldOffset(0)] public Vector3 Position;
        [FieldOffset(12)] public Vector3 Normal;
        [FieldOffset(24)] public int Color;

        [FieldOffset(0)] public Vector3 Pt;
        [FieldOffset(0)] public Vector3 PositionValue;
        [FieldOffset(12)] public Vector3 NormalValue;
        [FieldOffset(24)] public int ColorValue;

        public dyhwr(float x, float y, float z, float normalX, float normalY, float normalZ, int color)
        {
            fbadn = Position = Pt = PositionValue = new Vector3(x, y, z);
            fbado = Normal = NormalValue = new Vector3(normalX, normalY, normalZ);
            fbadp = Color = ColorValue = color;
        }
    }
}
