/*
 * Defines a 20-byte screen-space vertex with a packed color: four transformed position floats at
 * offset 0 and a Direct3D color at offset 16. Its element array and its fixed-function format
 * describe the same layout.
 */
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using SharpDX.Direct3D9;
using SharpDX.DXGI;
using Device = SharpDX.Direct3D9.Device;
using Arction.RenderingEngine;
using System.Windows.Controls;

namespace Arction.RenderingEngine9
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 20)]
    unsafe internal struct VertexRhwColor
    {
        [Description("X coord.")]
        public float X;
        [Description("Y coord.")]
        public float Y;
        [Description("Z coord.")]
        public float Z;
        [Description("RHW value.")]
        public float Rhw;
        [Description("Color.")]
        public int Color;
        [Description("Vertex size in bytes.")]
        public const int SizeInBytes = (sizeof(float) * 4 + sizeof(int));

        [Description("Constructor, set z value to 0.")]
        public VertexRhwColor(float x, float y, int color)
        {
            X = x;
            Y = y;
            Z = 0f;
            Rhw = 1f;
            Color = color;
        }
        [Description("Vertex format.")]
        public static VertexFormat Format = VertexFormat.PositionRhw | VertexFormat.Diffuse;
        [Description("Vertex elements.")]
        public static VertexElement[] Elements = new VertexElement[]
        {
            new VertexElement(0, 0, DeclarationType.Float4, DeclarationMethod.Default, DeclarationUsage.PositionTransformed, 0),
            new VertexElement(0, 16, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
            VertexElement.VertexDeclarationEnd
        };
    }
}
