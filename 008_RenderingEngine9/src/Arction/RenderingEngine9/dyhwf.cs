using System.Runtime.InteropServices;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// Flat 2D vertex of the marker and cursor shapes: position and colour (12 bytes). Its fields are also read as
    /// X, Y and Color (the vertex container of the base's triangulation), and as lineVertsXI0 and lineVertsXI1
    /// (the names of VerticePositionColor, which is this vertex).
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 12)]
    internal struct dyhwf : Arction.RenderingEngine.RenderingEngineBase.IXYColorContainer
    {
        [FieldOffset(0)] public float ysllo;
        [FieldOffset(4)] public float ysllp;
        [FieldOffset(8)] public int ysllq;

        public float X { get { return ysllo; } set { ysllo = value; } }
        public float Y { get { return ysllp; } set { ysllp = value; } }
        public int Color { get { return ysllq; } set { ysllq = value; } }

        [FieldOffset(0)] public float lineVertsXI0;
        [FieldOffset(4)] public float lineVertsXI1;

        [FieldOffset(0)] public float x;
        [FieldOffset(4)] public float y;
        [FieldOffset(8)] public int color;
        [FieldOffset(0)] public float m_x;
        [FieldOffset(4)] public float m_y;
    }
}
