using System.Runtime.InteropServices;
using SharpDX;
using SharpDX.Direct3D9;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// Pre-transformed 2D vertex of the series lines and areas: X, Y, Z, RHW and packed color (20 bytes). Its fields
    /// are also read by the names of VerticePosition2, TriangleVertex and Vertex2D3D, which are this vertex.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 20)]
    internal struct dyhwi
    {
        [FieldOffset(0)] public float cxmsu;
        [FieldOffset(4)] public float cxmsv;
        [FieldOffset(8)] public float cxmsw;
        [FieldOffset(12)] public float cxmsx;
        [FieldOffset(16)] public int cxmsy;

        [FieldOffset(0)] public float X;
        [FieldOffset(4)] public float Y;
        [FieldOffset(8)] public float Z;
        [FieldOffset(12)] public float RHW;
        [FieldOffset(16)] public int Color;

        [FieldOffset(0)] public float x;
        [FieldOffset(4)] public float y;
        [FieldOffset(8)] public float z;
        [FieldOffset(16)] public int color;
        [FieldOffset(0)] public float m_x;
        [FieldOffset(4)] public float m_y;
        [FieldOffset(12)] public float W;
        [FieldOffset(16)] public float Value;

        public static readonly int SizeInBytes = 20;
        public static readonly VertexFormat Format = VertexFormat.PositionRhw | VertexFormat.Diffuse;

        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, DeclarationType.Float4, DeclarationMethod.Default, DeclarationUsage.PositionTransformed, 0),
            new VertexElement(0, 16, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
            VertexElement.VertexDeclarationEnd
        };

        public static readonly VertexElement[] Elements = VertexElements;
    }

    /// <summary>
    /// 2D vertex of the series line builders and the shapes before they are turned into dyhwi: X, Y and packed
    /// color (12 bytes). The names of VertexPositionColor, Vertex9D2, Vertex9, VerticePosition and custom2 (whose
    /// Z is the color) are this vertex.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 12)]
    internal struct dyhwg
    {
        [FieldOffset(0)] public float xsqfi;
        [FieldOffset(4)] public float xsqfj;
        [FieldOffset(8)] public int xsqfk;

        [FieldOffset(0)] public float X;
        [FieldOffset(4)] public float Y;
        [FieldOffset(8)] public int Color;
        [FieldOffset(8)] public int Z;
        [FieldOffset(0)] public float x;
        [FieldOffset(4)] public float y;
        [FieldOffset(8)] public int color;
        // Where the color slot carries a value for the palette (the line builders of the value-colored
        // series): the value, or the alpha or color index a builder writes.
        [FieldOffset(8)] public float Alpha;
        [FieldOffset(8)] public float index;
        [FieldOffset(0)] public float m_x;
        [FieldOffset(4)] public float m_y;

        public dyhwg(float x, float y, float value)
        {
            xsqfi = xsqfj = this.x = this.y = 0f;
            xsqfk = color = Z = Color = 0;
            index = 0f;
            X = x;
            Y = y;
            Alpha = value;
        }

        public dyhwg(float x, float y, int color)
        {
            xsqfi = xsqfj = this.x = this.y = 0f;
            xsqfk = this.color = 0;
            Z = 0;
            X = x;
            Y = y;
            Color = color;
        }

        public static readonly VertexElement[] Elements = new VertexElement[]
        {
            new VertexElement(0, 0, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.Position, 0),
            new VertexElement(0, 8, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
            VertexElement.VertexDeclarationEnd
        };
    }

    /// <summary>
    /// The vertices of the 3D draw data, nested in it under the names of its readable build (the first draw-data
    /// file, RenderingEngine9.Shapes3D.cs). Each is also known by an obfuscated name (SecondNames.cs) and its fields by
    /// the names the other files use; each set of names lies on the same bytes.
    /// </summary>
    partial class MeshDrawData
    {
        /// <summary>
        /// Triangle vertex: position, normal and packed color, 28 bytes (Position | Normal | Diffuse). dyhwr.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 28)]
        internal struct vertexdata3dPerPolygon
        {
            [FieldOffset(0)] public Vector3 vertex;
            [FieldOffset(12)] public Vector3 trianglenormal;
            [FieldOffset(24)] public int colorHex;

            [FieldOffset(0)] public Vector3 fbadn;
            [FieldOffset(12)] public Vector3 fbado;
            [FieldOffset(24)] public int fbadp;

            [FieldOffset(0)] public Vector3 Position;
            [FieldOffset(12)] public Vector3 Normal;
            [FieldOffset(24)] public int Color;

            [FieldOffset(0)] public Vector3 Pt;
            [FieldOffset(0)] public Vector3 PositionValue;
            [FieldOffset(12)] public Vector3 NormalValue;
            [FieldOffset(24)] public int ColorValue;
            [FieldOffset(24)] public int PointValue;
            [FieldOffset(0)] public Vector3 m_pos;
            [FieldOffset(12)] public Vector3 m_norm;
            [FieldOffset(0)] public float m_x;
            [FieldOffset(4)] public float m_y;
            [FieldOffset(8)] public float m_z;

            public vertexdata3dPerPolygon(float x, float y, float z, float normalX, float normalY, float normalZ, int color)
            {
                fbadn = Position = Pt = PositionValue = new Vector3(x, y, z);
                vertex = new Vector3(x, y, z);
                fbado = Normal = NormalValue = new Vector3(normalX, normalY, normalZ);
                trianglenormal = new Vector3(normalX, normalY, normalZ);
                fbadp = Color = ColorValue = PointValue = colorHex = color;
            }
        }

        /// <summary>
        /// Point vertex: position and packed color, 16 bytes (Position | Diffuse). dyhwn.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 16)]
        internal struct vertexDataPerPoint
        {
            [FieldOffset(0)] public float x;
            [FieldOffset(4)] public float y;
            [FieldOffset(8)] public float z;
            [FieldOffset(12)] public int colorHex;

            [FieldOffset(0)] public Vector3 mkpep;
            [FieldOffset(12)] public int mkpeq;

            [FieldOffset(0)] public Vector3 vertex;
            [FieldOffset(12)] public float hreference;

            [FieldOffset(0)] public float X;
            [FieldOffset(4)] public float Y;
            [FieldOffset(8)] public float Z;
            [FieldOffset(12)] public float Color;

            public vertexDataPerPoint(Vector3 position, float value)
            {
                x = X = position.X; y = Y = position.Y; z = Z = position.Z; colorHex = mkpeq = 0;
                mkpep = vertex = position; hreference = Color = value;
            }
        }

        /// <summary>
        /// Point and line vertex: position and packed color, 16 bytes (Position | Diffuse). dyhwo.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 16)]
        internal struct vertexDataPerPoly
        {
            [FieldOffset(0)] public float x;
            [FieldOffset(4)] public float y;
            [FieldOffset(8)] public float z;
            [FieldOffset(12)] public int colorHex;

            [FieldOffset(0)] public Vector3 Position;
            [FieldOffset(0)] public float X;
            [FieldOffset(4)] public float Y;
            [FieldOffset(8)] public float Z;
            [FieldOffset(12)] public int Color;
            [FieldOffset(0)] public Vector3 m_pos;
            [FieldOffset(0)] public Vector3 m_position;
            [FieldOffset(12)] public int m_color;
            [FieldOffset(0)] public float m_x;
            [FieldOffset(4)] public float m_y;
            [FieldOffset(8)] public float m_z;

            public vertexDataPerPoly(Vector3 position, int color)
            {
                x = X = position.X; y = Y = position.Y; z = Z = position.Z;
                Position = position; colorHex = Color = color;
            }
        }

        /// <summary>
        /// Textured triangle vertex: position, normal and texture coordinate, 32 bytes (Position | Normal |
        /// Texture1). dyhwt.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 32)]
        internal struct vertexdata3d
        {
            [FieldOffset(0)] public Vector3 vertex;
            [FieldOffset(12)] public Vector3 vertexnormal;
            [FieldOffset(24)] public Vector2 textCoord;

            [FieldOffset(0)] public Vector3 itmfb;
            [FieldOffset(12)] public Vector3 itmfc;
            [FieldOffset(24)] public Vector2 itmfd;

            [FieldOffset(0)] public Vector3 Pt;
            [FieldOffset(0)] public Vector3 position;
            [FieldOffset(24)] public Vector2 textureCoords;
            [FieldOffset(0)] public Vector3 m_pos;

            public static readonly int SizeInBytes = 32;
        }

        /// <summary>
        /// Vertex of a textured point shape in 3D: position, normal and texture coordinate.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct vertexdata3dTextured
        {
            public Vector3 vertex;
            public Vector3 vertexnormal;
            public Vector2 textCoord;
        }
    }

    /// <summary>
    /// Vertex of a textured model mesh: position, normal and texture coordinate.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DrawVertex3DTextured
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 UV;
        public Vector3 m_pos { get { return Position; } }

        public static readonly int SizeInBytes = Marshal.SizeOf(typeof(DrawVertex3DTextured));
    }

    /// <summary>
    /// Vertex of a Direct3D mesh without texture coordinates: position and normal (24 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexPositionNormal
    {
        public Vector3 Position;
        public Vector3 Normal;
    }

    /// <summary>
    /// Pre-transformed textured vertex of the bitmap fills: position (X, Y, Z, and A for the RHW), color D and
    /// texture coordinate U, V (28 bytes, PositionRhw | Diffuse | Texture1).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TexturedVertex
    {
        public float X;
        public float Y;
        public float Z;
        public float A;
        public int D;
        public float U;
        public float V;

        public TexturedVertex(float x, float y, float z, float rhw, int color, float u, float v)
        {
            X = x;
            Y = y;
            Z = z;
            A = rhw;
            D = color;
            U = u;
            V = v;
        }
    }

    /// <summary>
    /// Vertex of the paletted 3D line strips and filled triangles: position and the value the palette colors.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct Vertex3DPositionPaletted
    {
        public Vector3 Position;
        public float Value;
    }

    /// <summary>
    /// Vertex of a textured line strip: position and the texture position along the line.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DrawVertex
    {
        public float x;
        public float y;
        public float texturePosition;
    }

    // Layouts of the engine's vertex declarations (RenderingEngine9.Create_AllInitialized); each gives its
    // element table.

    /// <summary>Position, packed color and one texture coordinate (24 bytes).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexPositionColorTexture
    {
        public Vector3 Position;
        public int Color;
        public Vector2 TextureCoordinate;

        public static readonly VertexElement[] Elements = new VertexElement[]
        {
            new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
            new VertexElement(0, 12, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
            new VertexElement(0, 16, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
            VertexElement.VertexDeclarationEnd
        };
    }

    /// <summary>Position and one texture coordinate (20 bytes).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexPositionTexture
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;

        public static readonly VertexElement[] Elements = new VertexElement[]
        {
            new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
            new VertexElement(0, 12, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
            VertexElement.VertexDeclarationEnd
        };
    }

    /// <summary>Position, packed color, texture coordinate and a rotation angle (28 bytes).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexPositionColorTextureRotated
    {
        public Vector3 Position;
        public int Color;
        public Vector2 TextureCoordinate;
        public float Angle;

        public static readonly VertexElement[] Elements = new VertexElement[]
        {
            new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
            new VertexElement(0, 12, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
            new VertexElement(0, 16, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
            new VertexElement(0, 24, DeclarationType.Float1, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 1),
            VertexElement.VertexDeclarationEnd
        };
    }

    /// <summary>The layout of dyhwr: position, normal and packed color (28 bytes).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexPositionColorTextureRotated2
    {
        public Vector3 Position;
        public Vector3 Normal;
        public int Color;

        public static readonly VertexElement[] Elements = new VertexElement[]
        {
            new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
            new VertexElement(0, 12, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Normal, 0),
            new VertexElement(0, 24, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
            VertexElement.VertexDeclarationEnd
        };
    }

    /// <summary>The layout of dyhws: position, normal and packed color (28 bytes).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexMultitexturedRotated
    {
        public Vector3 Position;
        public Vector3 Normal;
        public int Color;

        public static readonly VertexElement[] Elements = VertexPositionColorTextureRotated2.Elements;
    }

    /// <summary>
    /// Position, packed color and texture coordinate (Elements, 24 bytes); ElementsMultitexturedRotated is the
    /// layout of dyhwn, position and packed color (16 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexColoredTexture
    {
        public Vector3 Position;
        public int Color;
        public Vector2 TextureCoordinate;

        public static readonly VertexElement[] Elements = VertexPositionColorTexture.Elements;

        public static readonly VertexElement[] ElementsMultitexturedRotated = new VertexElement[]
        {
            new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
            new VertexElement(0, 12, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
            VertexElement.VertexDeclarationEnd
        };
    }

    /// <summary>The layout of dyhwo: position and packed color (16 bytes).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexColoredTextureRotated
    {
        public Vector3 Position;
        public int Color;

        public static readonly VertexElement[] Elements = VertexColoredTexture.ElementsMultitexturedRotated;
    }

    /// <summary>Position, normal, packed color and texture coordinate (36 bytes).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexColoredTextureTransformed
    {
        public Vector3 Position;
        public Vector3 Normal;
        public int Color;
        public Vector2 TextureCoordinate;

        public static readonly int StrideSize = 36;

        public static readonly VertexElement[] Elements = new VertexElement[]
        {
            new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
            new VertexElement(0, 12, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Normal, 0),
            new VertexElement(0, 24, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
            new VertexElement(0, 28, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
            VertexElement.VertexDeclarationEnd
        };
    }

    /// <summary>Joint point of a 3D line: position, the neighbouring point and packed color (28 bytes).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexJointPoint
    {
        public Vector3 Position;
        public Vector3 Next;
        public int Color;

        public static readonly int StrideSize = 28;

        public static readonly VertexElement[] Elements = new VertexElement[]
        {
            new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
            new VertexElement(0, 12, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
            new VertexElement(0, 24, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
            VertexElement.VertexDeclarationEnd
        };
    }

    /// <summary>Pre-transformed position (X, Y, Z, RHW), packed color and texture coordinate (28 bytes).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexColoredTransformedTexture
    {
        public Vector4 Position;
        public int Color;
        public Vector2 TextureCoordinate;

        public static readonly VertexElement[] Elements = new VertexElement[]
        {
            new VertexElement(0, 0, DeclarationType.Float4, DeclarationMethod.Default, DeclarationUsage.PositionTransformed, 0),
            new VertexElement(0, 16, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
            new VertexElement(0, 20, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
            VertexElement.VertexDeclarationEnd
        };
    }

    /// <summary>
    /// Two corners of a quad point shape of the other build (its draw data keeps them for the transform).
    /// </summary>
    internal struct QuadCorners
    {
        public Vector3 m_pntTopLeft;
        public Vector3 m_pntBottomRight;
    }

    /// <summary>
    /// Wedge point of the other build's 3D pie transform: X is the projected position, Y and Z the coordinates it
    /// turns.
    /// </summary>
    internal struct WedgeCoord
    {
        public Vector4 X;
        public float Y;
        public float Z;
    }

    /// <summary>
    /// One visible segment of a cursor outline at a cursor's center: its two ends in screen pixels.
    /// </summary>
    internal struct CursorQuadVertex
    {
        public Vector2 Start;
        public Vector2 End;
    }
}
