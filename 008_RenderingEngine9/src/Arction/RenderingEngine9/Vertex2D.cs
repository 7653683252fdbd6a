/*
 * Defines a 16-byte 2D vertex holding a position, a packed color and an RHW value, with lowercase
 * properties that read and write the same fields. Its declaration elements describe only the two
 * position floats at offset 0, so a buffer bound with them supplies X and Y and nothing from Color
 * or RHW.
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
    /// <summary>
    /// 2D vertex: position; the engine's shape makers also keep a packed color and an RHW value in it (Color and
    /// RHW; x, y and color are the same fields).
    /// </summary>
    [Description("2D fast, compact vertex structure, without coloring")]
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 16)]
    unsafe internal struct Vertex2D
    {
        [Description("X coord.")]
        public float X;
        [Description("Y coord.")]
        public float Y;
        public int Color;
        public float RHW;
        public float x { get { return X; } set { X = value; } }
        public float y { get { return Y; } set { Y = value; } }
        public int color { get { return Color; } set { Color = value; } }
        [Description("Vertex size in bytes.")]
        public const int SizeInBytes = (sizeof(float) * 3 + sizeof(int));

        [Description("Constructor.")]
        public Vertex2D(float x, float y)
        {
            X = x;
            Y = y;
            Color = 0;
            RHW = 0f;
        }
        /// <summary>
        /// None means no fixed-function format code; the layout is described only by Elements.
        /// </summary>
        [Description("Vertex format.")]
        public static VertexFormat Format = VertexFormat.None;
        [Description("Vertex elements.")]
        public static VertexElement[] Elements = new VertexElement[]
        {
            new VertexElement(0, 0, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.Position, 0),
            VertexElement.VertexDeclarationEnd
        };
    }
}
