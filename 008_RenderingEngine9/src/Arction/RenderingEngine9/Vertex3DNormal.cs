/*
 * Defines a 24-byte 3D vertex of position and normal for fixed-function use, with Vector3
 * properties that copy to and from the six float fields.
 */
using SharpDX;
using SharpDX.Direct3D9;
using SharpDX.DXGI;
using Device = SharpDX.Direct3D9.Device;

namespace Arction.RenderingEngine9
{
    unsafe internal struct Vertex3DNormal
    {
        public float X;
        public float Y;
        public float Z;
        public float NormalX;
        public float NormalY;
        public float NormalZ;
        public const VertexFormat Format = VertexFormat.Normal | VertexFormat.Position;
        /// <summary>
        /// Six floats at 4 bytes each.
        /// </summary>
        public const int SizeInBytes = 24;
        public Vector3 Position { get { return new Vector3(X, Y, Z); } set { X = value.X; Y = value.Y; Z = value.Z; } }
        /// <summary>
        /// The normal is stored exactly as given; nothing here normalizes it.
        /// </summary>
        public Vector3 Normal { get { return new Vector3(NormalX, NormalY, NormalZ); } set { NormalX = value.X; NormalY = value.Y; NormalZ = value.Z; } }
        public Vertex3DNormal(Vector3 vertex, Vector3 normal)
        {
            X = vertex.X;Y = vertex.Y;Z = vertex.Z;
            NormalX = normal.X;NormalY = normal.Y;NormalZ = normal.Z;
        }
        public Vertex3DNormal(float vertX, float vertY, float vertZ, float normaX, float normaY, float normaZ)
        {
            X = vertX;Y= vertY;Z = vertZ;
            NormalX = normaX;NormalY = normaY;NormalZ = normaZ;
        }
    }
}
