/*
 * Defines a 16-byte 3D vertex of position and packed color, with a Vector3 view of the position.
 * Elements reads both fields from one stream. TwoStreamElements takes position from stream 0, and
 * from stream 1 a three-float texture coordinate with usage index 1 followed by the color at byte
 * 12, so each vertex combines data from two buffers.
 */
using System;
using System.Drawing;
using System.Windows.Controls;
using SharpDX;
using SharpDX.Direct3D9;
using SharpDX.DXGI;
using Device = SharpDX.Direct3D9.Device;
using Arction.RenderingEngine;

namespace Arction.RenderingEngine9
{
    unsafe internal struct Vertex3DColor
    {
        public float X;
        public float Y;
        public float Z;
        public int Color;
        public const VertexFormat Format = VertexFormat.Position | VertexFormat.Diffuse;
        /// <summary>
        /// 12 bytes for X, Y and Z plus 4 for Color.
        /// </summary>
        public const int SizeInBytes = (12 + 4);

		/// <summary>
		/// Position copies into a new Vector3, a struct; changing a component of the returned value
		/// leaves the vertex unchanged.
		/// </summary>
		public Vector3 Position
		{
			get
			{
				return new Vector3(X, Y, Z);
			}
			set
			{
				X = value.X;
				Y = value.Y;
				Z = value.Z;
			}
		}

		public Vertex3DColor(Vector3 vertex, Int32 color)
        {
            this.X = vertex.X;
            this.Y = vertex.Y;
            this.Z = vertex.Z;
            Color = color;
        }
        public Vertex3DColor(float vertX, float vertY, float vertZ, Int32 color)
        {
            X = vertX;
            Y = vertY;
            Z = vertZ;
            Color = color;
        }
        public static VertexElement[] Elements = new VertexElement[]{
            new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
            new VertexElement(0, 12, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
            VertexElement.VertexDeclarationEnd
        };
        /// <summary>
        /// Each stream 1 record is 16 bytes: three floats at 0 and the color at 12.
        /// </summary>
        public static VertexElement[] TwoStreamElements = new VertexElement[]{
            new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),//0 stream
            new VertexElement(1, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 1),//1 stream
            new VertexElement(1, 12, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),//1 stream
            VertexElement.VertexDeclarationEnd
        };
    }
}
