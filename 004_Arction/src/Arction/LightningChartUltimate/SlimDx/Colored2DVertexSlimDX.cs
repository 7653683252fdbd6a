/*
 * Describes one 2D vertex for Direct3D9 drawing: an already-transformed screen position plus a
 * packed diffuse color in 20 bytes. The same layout is given twice, as a fixed-function format
 * flag set and as a declaration element list. The explicit field offsets, the element offsets and
 * the stride must all agree.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Arction.LightningChartUltimate.SlimDx
{
    /// <summary>
    /// SlimDX.
    /// Simple 2D vertex structure with coords and diffuse color.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 20)]
    internal struct Colored2DVertexSlimDX
    {
        [Description("Vertex format.")]
        public static SlimDX.Direct3D9.VertexFormat Format = SlimDX.Direct3D9.VertexFormat.PositionRhw | SlimDX.Direct3D9.VertexFormat.Diffuse;

        /// <summary>
        /// A Float4 at offset 0 spans X, Y, Z and RHW, and a Color at offset 16 spans Color. The
        /// list ends with the declaration terminator.
        /// </summary>
        [Description("Vertex elements.")]
        public static SlimDX.Direct3D9.VertexElement[] VertexElements = new SlimDX.Direct3D9.VertexElement[]
        {
            new SlimDX.Direct3D9.VertexElement(0, 0, SlimDX.Direct3D9.DeclarationType.Float4, SlimDX.Direct3D9.DeclarationMethod.Default, SlimDX.Direct3D9.DeclarationUsage.PositionTransformed, 0),
            new SlimDX.Direct3D9.VertexElement(0, 16, SlimDX.Direct3D9.DeclarationType.Color, SlimDX.Direct3D9.DeclarationMethod.Default, SlimDX.Direct3D9.DeclarationUsage.Color, 0),
            SlimDX.Direct3D9.VertexElement.VertexDeclarationEnd
        };

        /// <summary>
        /// Four 4-byte floats plus a 4-byte color give 20, matching the struct Size.
        /// </summary>
        [Description("Vertex size in bytes.")]
        public const int StrideSize = 20;

        [Description("X coord.")]
        [FieldOffset(0)]
        public float X;

        [Description("Y coord.")]
        [FieldOffset(4)]
        public float Y;

        [Description("Z coord.")]
        [FieldOffset(8)]
        public float Z;

        [Description("RHW value.")]
        [FieldOffset(12)]
        public float RHW;

        [Description("Color.")]
        [FieldOffset(16)]
        public int Color;

        [Description("Constructor, setz z value to 0.")]
        public Colored2DVertexSlimDX(float x, float y, int color)
        {
            this.X = x;
            this.Y = y;
            // Z 0 and RHW 1 give a flat point whose x and y are used as given.
            this.Z = 0.0f;
            this.RHW = 1.0f;
            this.Color = color;
        }
    }
}
