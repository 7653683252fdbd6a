using System.Runtime.InteropServices;
using SharpDX;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// 3D vertex of the surface triangle lists: position, normal (rebuilt per triangle) and packed color, 28 bytes
    /// (Position | Normal | Diffuse).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct dyhws
    {
        public Vector3 idhfb;
        public Vector3 idhfc;
        public int idhfd;

        public static readonly int SizeInBytes = 28;
    }
}
