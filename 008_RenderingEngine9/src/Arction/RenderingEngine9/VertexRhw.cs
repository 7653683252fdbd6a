/*
 * Defines a 16-byte screen-space vertex holding X, Y, Z and the reciprocal homogeneous W. Both its
 * format and its single four-float transformed-position element skip vertex transformation.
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
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 16)]
    unsafe internal struct VertexRhw
    {
        [Description("X coord.")]
        public float X;
        [Description("Y coord.")]
        public float Y;
        [Description("Z coord.")]
        public float Z;
        [Description("RHW value.")]
        public float Rhw;
        [Description("Vertex size in bytes.")]
        public const int SizeInBytes = (sizeof(float) * 4);

        [Description("Constructor, set z value to 0.")]
        public VertexRhw(float x, float y)
        {
            X = x;
            Y = y;
            Z = 0f;
            Rhw = 1f;
        }
        [Description("Vertex format.")]
        public static VertexFormat Format = VertexFormat.PositionRhw;
        [Description("Vertex elements.")]
        public static VertexElement[] Elements = new VertexElement[]
        {
            new VertexElement(0, 0, DeclarationType.Float4, DeclarationMethod.Default, DeclarationUsage.PositionTransformed, 0),
            VertexElement.VertexDeclarationEnd
        };
    }
}
