using System.Runtime.InteropServices;
using SharpDX;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// 3D vertex of the surface triangle lists: position, normal (rebuilt per triangle) and packed color, 28 bytes
    /// (Position | Normal | Diffuse). As PointRenderValue1V (value-colored lines) the last four bytes hold the
    /// point's value instead of its color.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 28)]
    internal struct dyhws
    {
        [FieldOffset(0)] public Vector3 idhfb;
        [FieldOffset(12)] public Vector3 idhfc;
        [FieldOffset(24)] public int idhfd;

        [FieldOffset(0)] public Vector3 Position;
        [FieldOffset(12)] public Vector3 Normal;
        [FieldOffset(24)] public float Value;

        public static readonly int SizeInBytes = 28;
    }
}
