using System.Runtime.InteropServices;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// Flat 2D vertex of the marker and cursor shapes: position and colour (12 bytes). Its fields are also read as
    /// X, Y and Color, and as lineVertsXI0 and lineVertsXI1 (the names of VerticePositionColor, which is this
    /// vertex).
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 12)]
    internal struct dyhwf
    {
        [FieldOffset(0)] public float ysllo;
        [FieldOffset(4)] public float ysllp;
        [FieldOffset(8)] public int ysllq;

        [FieldOffset(0)] public float X;
        [FieldOffset(4)] public float Y;
        [FieldOffset(8)] public int Color;

        [FieldOffset(0)] public float lineVertsXI0;
        [FieldOffset(4)] public float lineVertsXI1;
    }
}
