/*
 * Defines a 12-byte pretransformed 2D vertex with a packed color, also usable through the engine's
 * IXYColorContainer interface. The interface members are implemented explicitly, so they are
 * reached only through an interface reference; each reads or writes its matching field directly.
 * The declaration elements read the two position floats as already transformed and read the int at
 * offset 8 as a Direct3D color.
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
    [Description("2D fast, compact vertex structure.")]
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 12)]
    unsafe internal struct Vertex2DColor : RenderingEngineBase.IXYColorContainer
    {
        [Description("X coord.")]
        public float X;
        [Description("Y coord.")]
        public float Y;
        [Description("Color of the vertex.")]
        public int Color;
        [Description("Vertex size in bytes.")]
		public const int SizeInBytes = (sizeof(float) * 2 + sizeof(int));

		/// <summary>
		/// When the struct is cast to the interface it is boxed, so writes through that reference
		/// change the boxed copy, not the original variable.
		/// </summary>
		float RenderingEngineBase.IXYColorContainer.X
		{
			get
			{
				return X;
			}
			set
			{
				X = value;
			}
		}

		float RenderingEngineBase.IXYColorContainer.Y
		{
			get
			{
				return Y;
			}
			set
			{
				Y = value;
			}
		}

		int RenderingEngineBase.IXYColorContainer.Color
		{
			get
			{
				return Color;
			}
			set
			{
				Color = value;
			}
		}

		[Description("Constructor.")]
        public Vertex2DColor(float x, float y, int color)
        {
            X = x;
            Y = y;
            Color = color;
        }
        [Description("Vertex format.")]
        public static VertexFormat Format = VertexFormat.None;
        [Description("Vertex elements.")]
        public static VertexElement[] Elements = new VertexElement[]
        {
            new VertexElement(0, 0, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.PositionTransformed, 0),
            new VertexElement(0, 8, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
            VertexElement.VertexDeclarationEnd
        };
    }
}
