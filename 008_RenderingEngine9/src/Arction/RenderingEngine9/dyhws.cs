using System.Runtime.InteropServices;
using SharpDX;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// 3D vertex of the mesh triangle lists: position and normal (the normal is rebuilt per triangle).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct dyhws
    {
        public Vector3 idhfb;
        public Vector3 idhfc;
    }
}
