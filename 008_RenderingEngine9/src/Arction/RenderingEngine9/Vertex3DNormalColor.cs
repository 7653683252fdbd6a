/*
 * Defines a 28-byte lit 3D vertex: a Vector3 position, a Vector3 normal and a packed color. They
 * are laid out in one stream with elements at offsets 0, 12 and 24, matching the field order.
 */
using System;
using QVec = System.Windows.Media.Media3D.Vector3D;
using SColor = System.Drawing.Color;
using SharpDX;
using SharpDX.Direct3D9;
using SharpDX.DXGI;
using Device = SharpDX.Direct3D9.Device;

namespace Arction.RenderingEngine9
{
    unsafe internal struct Vertex3DNormalColor
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Int32 Color;
        public const VertexFormat Format = VertexFormat.Normal | VertexFormat.Position | VertexFormat.Diffuse;
        /// <summary>
        /// Two 12-byte vectors plus a 4-byte color; the color element's offset 24 comes right after
        /// both vectors.
        /// </summary>
        public const int SizeInBytes = 12 + 12 + 4;
        public static VertexElement[] Elements = new VertexElement[]{
            new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),//0 stream
            new VertexElement(0, 12, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Normal, 0),//0 stream
            new VertexElement(0, 24, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),//0
            VertexElement.VertexDeclarationEnd
        };

        public Vertex3DNormalColor(Vector3 position, Vector3 normal, Int32 color)
        {
            this.Position = position;
            this.Normal = normal;
            Color = color;
        }
        /// <summary>
        /// Components are assigned one by one into the Vector3 fields; this compiles because every
        /// part of the struct is assigned before the constructor returns.
        /// </summary>
        public Vertex3DNormalColor(float positionX, float positionY, float positionZ, float normalX, float normalY, float normalZ, Int32 color)
        {
            Position.X = positionX;
            Position.Y = positionY;
            Position.Z = positionZ;
            Normal.X = normalX;
            Normal.Y = normalY;
            Normal.Z = normalZ;
            Color = color;
        }
    }
}
