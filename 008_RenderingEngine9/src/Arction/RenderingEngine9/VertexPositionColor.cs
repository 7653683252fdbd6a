using System.ComponentModel;
using System.Runtime.InteropServices;
using SharpDX.Direct3D9;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// 2D vertex with a packed color: X at offset 0, Y at 4, color at 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 12)]
    internal struct VertexPositionColor
    {
        public float X;
        public float Y;
        public int Color;

        public VertexPositionColor(float x, float y, int color)
        {
            X = x;
            Y = y;
            Color = color;
        }

        [Description("Vertex elements.")]
        public static VertexElement[] Elements = new VertexElement[]
        {
            new VertexElement(0, 0, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.Position, 0),
            new VertexElement(0, 8, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
            VertexElement.VertexDeclarationEnd
        };
    }

    /// <summary>
    /// 2D vertex of the 9-slice and frame shapes: position and packed color.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 12)]
    internal struct Vertex9D2
    {
        public float X;
        public float Y;
        public int Color;

        public Vertex9D2(float x, float y, int color)
        {
            X = x;
            Y = y;
            Color = color;
        }
    }
}
