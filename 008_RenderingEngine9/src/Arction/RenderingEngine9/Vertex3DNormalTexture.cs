/*
 * Defines a 3D vertex of position, normal and one texture coordinate pair, laid out in one stream
 * as two three-float vectors followed by a two-float coordinate.
 */
using System.Runtime.InteropServices;
using SharpDX;
using SharpDX.Direct3D9;
using SharpDX.DXGI;
using Device = SharpDX.Direct3D9.Device;

namespace Arction.RenderingEngine9
{
    unsafe internal struct Vertex3DNormalTexture
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TexCoord;
        public const VertexFormat Format = VertexFormat.Normal | VertexFormat.Position | VertexFormat.Texture1;
        /// <summary>
        /// Marshal.SizeOf of two Vector3 values and one Vector2 gives 12 + 12 + 8 = 32 bytes,
        /// recomputed on each access.
        /// </summary>
        public static int SizeInBytes { get { return Marshal.SizeOf(typeof(Vertex3DNormalTexture)); } }

        /// <summary>
        /// U and V are written into the Vector2 components one by one.
        /// </summary>
        public Vertex3DNormalTexture(Vector3 position, Vector3 normal, float textureU, float textureV)
        {
            this.Position = position;
            this.Normal = normal;
            TexCoord.X = textureU;
            TexCoord.Y = textureV;
        }
        public Vertex3DNormalTexture(float positionX, float positionY, float positionZ, float normalX, float normalY, float normalZ, float textureU, float textureV)
        {
            Position.X = positionX;
            Position.Y = positionY;
            Position.Z = positionZ;
            Normal.X = normalX;
            Normal.Y = normalY;
            Normal.Z = normalZ;
            TexCoord.X = textureU;
            TexCoord.Y = textureV;
        }

        /// <summary>
        /// The texture coordinate at offset 24 is read as Float2, matching TexCoord after the two
        /// 12-byte vectors.
        /// </summary>
        public static VertexElement[] Elements = new VertexElement[]{
            new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),//0 stream
            new VertexElement(0, 12, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Normal, 0),//0 stream
            new VertexElement(0, 24, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),//0
            VertexElement.VertexDeclarationEnd
        };
    }
}
