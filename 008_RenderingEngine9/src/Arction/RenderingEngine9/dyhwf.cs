using System.Runtime.InteropServices;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// Flat 2D vertex of the marker and cursor shapes: position and colour.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct dyhwf
    {
        public float ysllo;
        public float ysllp;
        public int ysllq;
    }
}
