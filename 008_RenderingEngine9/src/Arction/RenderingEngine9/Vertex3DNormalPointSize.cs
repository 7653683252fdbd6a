/*
 * Defines a 3D vertex of position, normal and a per-vertex point size in one stream. The size is
 * read as a single float at offset 24 through the point-size input.
 */
using System.Runtime.InteropServices;
using SharpDX;
using SharpDX.Direct3D9;
using SharpDX.DXGI;
using Device = SharpDX.Direct3D9.Device;

namespace Arction.RenderingEngine9
{
    unsafe internal struct Vertex3DNormalPointSize
    {
        public Vector3 Position;//12
        public Vector3 Normal;//12
        public float PointSize;//4
        public const VertexFormat Format = VertexFormat.Normal | VertexFormat.Position | VertexFormat.Diffuse;
        /// <summary>
        /// A property computed on each access by marshalling the layout: two 12-byte vectors and
        /// one float give 28 bytes. Unlike a const, it cannot be used where a constant is required.
        /// </summary>
        public static int SizeInBytes { get { return Marshal.SizeOf(typeof(Vertex3DNormalPointSize)); } }

        public Vertex3DNormalPointSize(Vector3 position, Vector3 normal, float pointSize)
        {
            this.Position = position;
            this.Normal = normal;
            this.PointSize = pointSize;
        }
        public Vertex3DNormalPointSize(float positionX, float positionY, float positionZ, float normalX, float normalY, float normalZ, float pointSize)
        {
            Position.X = positionX;
            Position.Y = positionY;
            Position.Z = positionZ;
            Normal.X = normalX;
            Normal.Y = normalY;
            Normal.Z = normalZ;
            PointSize = pointSize;
        }

        /// <summary>
        /// Offsets 0, 12 and 24 match Position, Normal and PointSize in field order.
        /// </summary>
        public static VertexElement[] Elements = new VertexElement[]{
            new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),//0 stream
            new VertexElement(0, 12, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Normal, 0),//0 stream
            new VertexElement(0, 24, DeclarationType.Float1, DeclarationMethod.Default, DeclarationUsage.PointSize, 0),//0
            VertexElement.VertexDeclarationEnd
        };
    }
}
