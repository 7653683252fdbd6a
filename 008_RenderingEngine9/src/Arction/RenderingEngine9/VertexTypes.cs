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

        public dyhwg(float x, float y, int color)
        {
            xsqfi = xsqfj = 0f;
            xsqfk = 0;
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
    /// 3D point and line vertex: position and packed color (16 bytes, Position | Diffuse).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct dyhwn
    {
        public Vector3 mkpep;
        public int mkpeq;
    }

    /// <summary>
    /// 3D vertex of the colored point and line lists: position and packed color (16 bytes, Position | Diffuse).
    /// Its position is also read as X, Y and Z (the names of Vertex9_3D and VectorVertex, which are this vertex).
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 16)]
    internal struct dyhwo
    {
        [FieldOffset(0)] public Vector3 Position;
        [FieldOffset(0)] public float X;
        [FieldOffset(4)] public float Y;
        [FieldOffset(8)] public float Z;
        [FieldOffset(12)] public int Color;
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
}
