/*
 * Defines a 12-byte pretransformed 2D vertex that carries a scalar value in place of a color. Its
 * declaration reads the position as two transformed floats and feeds Value, a single float at
 * offset 8, into the color input slot unchanged.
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
    [Description("2D fast paletted, compact vertex structure.")]
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 12)]
    unsafe internal struct Vertex2DValue
    {
        [Description("X coord.")]
        public float X;
        [Description("Y coord.")]
        public float Y;
        [Description("Value of the vertex.")]
        public float Value;
        [Description("Vertex size in bytes.")]
        public const int SizeInBytes = (sizeof(float) * 2 + sizeof(float));

        [Description("Constructor.")]
        public Vertex2DValue(float x, float y, float value)
        {
            X = x;
            Y = y;
            Value = value;
        }
        [Description("Vertex format.")]
        public static VertexFormat Format = VertexFormat.None;
        [Description("Vertex elements.")]
        public static VertexElement[] Elements = new VertexElement[]
        {
            new VertexElement(0, 0, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.PositionTransformed, 0),
            new VertexElement(0, 8, DeclarationType.Float1, DeclarationMethod.Default, DeclarationUsage.Color, 0),
            VertexElement.VertexDeclarationEnd
        };
    }
}
