/*
 * Defines a 16-byte 3D vertex whose fourth float carries a rotation-order value. The declaration
 * passes that value to the pipeline through the point-size input at offset 12.
 */
using SharpDX;
using SharpDX.Direct3D9;
using SharpDX.DXGI;
using Device = SharpDX.Direct3D9.Device;

namespace Arction.RenderingEngine9
{
    unsafe internal struct Vertex3DRotationOrder
    {
        public float X;
        public float Y;
        public float Z;
        public float RotationOrder;//this third value is changed in rotation order
        public const VertexFormat Format = VertexFormat.Position | VertexFormat.Diffuse;
        /// <summary>
        /// Three position floats plus the rotation-order float, 4 bytes each.
        /// </summary>
        public const int SizeInBytes = 16;

        public Vertex3DRotationOrder(Vector3 vertex, float rotationOrder) { X = vertex.X; Y = vertex.Y; Z = vertex.Z; RotationOrder = rotationOrder; }
        public Vertex3DRotationOrder(float vertX, float vertY, float vertZ, float rotationOrder) { X = vertX; Y = vertY; Z = vertZ; RotationOrder = rotationOrder; }
        public static VertexElement[] Elements = new VertexElement[]{
            new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
            new VertexElement(0, 12, DeclarationType.Float1, DeclarationMethod.Default, DeclarationUsage.PointSize, 0),
            VertexElement.VertexDeclarationEnd
        };
    }
}
