using System.Runtime.InteropServices;
using SharpDX;

namespace Arction.RenderingEngine11
{
    // Vertex layouts the engine fills and copies into its vertex buffers; each holds the fields its callers set.

    /// <summary>2D position, ARGB color and three shader parameters.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexPositionColor
    {
        public float X;
        public float Y;
        public int Color;
        public int Parameter1;
        public int Parameter2;
        public int Parameter3;

        public VertexPositionColor(float x, float y, int color, int parameter1, int parameter2, int parameter3)
        {
            X = x;
            Y = y;
            Color = color;
            Parameter1 = parameter1;
            Parameter2 = parameter2;
            Parameter3 = parameter3;
        }
    }

    /// <summary>3D position and ARGB color.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexPosition3DColor
    {
        public Vector3 Position;
        public int Color;

        public VertexPosition3DColor(float x, float y, float z, ref int color)
        {
            Position = new Vector3(x, y, z);
            Color = color;
        }
    }

    /// <summary>3D colored point.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VCColoredPoint : tgkxo, tgkxp
    {
        public Vector3 qfoyr => m_coord;
        public Vector3 whvqb { get => m_normal; set => m_normal = value; }
        public Vector3 m_coord;
        public int m_iColor;
        public Vector3 m_normal;

        public VCColoredPoint(float x, float y, float z, ref int color)
        {
            m_coord = new Vector3(x, y, z);
            m_iColor = color;
            m_normal = Vector3.Zero;
        }
    }

    /// <summary>2D colored point.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VCColoredPoint2D
    {
        public float m_fX;
        public float m_fY;
        public int m_iColor;

        public VCColoredPoint2D(float x, float y, int color)
        {
            m_fX = x;
            m_fY = y;
            m_iColor = color;
        }
    }

    /// <summary>2D textured colored point: position, two parameters, ARGB color, texture coordinates.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VCTextureColoredPoint2D
    {
        public float m_fX;
        public float m_fY;
        public float m_fParameter1;
        public float m_fParameter2;
        public int m_iColor;
        public Vector2 m_texCoord;

        public VCTextureColoredPoint2D(float x, float y, float parameter1, float parameter2, int color, float u, float v)
        {
            m_fX = x;
            m_fY = y;
            m_fParameter1 = parameter1;
            m_fParameter2 = parameter2;
            m_iColor = color;
            m_texCoord = new Vector2(u, v);
        }
    }

    /// <summary>2D position and ARGB color.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DXVertex
    {
        public float X;
        public float Y;
        public int Color;

        public DXVertex(float x, float y, int color)
        {
            X = x;
            Y = y;
            Color = color;
        }
    }

    /// <summary>3D position, normal and ARGB color (28 bytes).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DXVertex3D : tgkxo, tgkxp
    {
        public Vector3 qfoyr => Vertex;
        public Vector3 whvqb { get => Normal; set => Normal = value; }
        public Vector3 Vertex;
        public Vector3 Normal;
        public int Color;
    }

    /// <summary>2D position and gradient value.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct BasicVertexPositionColor
    {
        public Vector2 Position;
        public float Color;

        public BasicVertexPositionColor(float x, float y, float color)
        {
            Position = new Vector2(x, y);
            Color = color;
        }
    }

    /// <summary>2D position and ARGB color, texture coordinates taken from the position.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct BasicVertexPositionTextureNoDistortion
    {
        public float X;
        public float Y;
        public int Color;

        public BasicVertexPositionTextureNoDistortion(float x, float y, int color)
        {
            X = x;
            Y = y;
            Color = color;
        }
    }

    /// <summary>3D position and ARGB color.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ColoredVertex3D : tgkxo, tgkxp
    {
        public Vector3 qfoyr => new Vector3(X, Y, Z);
        public Vector3 whvqb { get => Normal; set => Normal = value; }
        public float X;
        public float Y;
        public float Z;
        public int Color;
        public Vector3 Normal;

        public ColoredVertex3D(float x, float y, float z, ref int color)
        {
            X = x;
            Y = y;
            Z = z;
            Color = color;
            Normal = Vector3.Zero;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ColoredVertex2D
    {
        public float X;
        public float Y;
        public int Color;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexPositionColorSingle
    {
        public float X;
        public float Y;
        public int Color;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexTypePositionColor
    {
        public float X;
        public float Y;
        public int Color;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct PositionColorVertex : Arction.RenderingEngine.RenderingEngineBase.IXYColorContainer
    {
        public float X;
        public float Y;
        public int Color;

        float Arction.RenderingEngine.RenderingEngineBase.IXYColorContainer.X { get => X; set => X = value; }
        float Arction.RenderingEngine.RenderingEngineBase.IXYColorContainer.Y { get => Y; set => Y = value; }
        int Arction.RenderingEngine.RenderingEngineBase.IXYColorContainer.Color { get => Color; set => Color = value; }
    }

    /// <summary>Cursor vertex: 2D position and ARGB color.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct CursorVertex
    {
        public float X;
        public float Y;
        public int Col;
    }

    /// <summary>Line segment vertex: 2D position, value here and at the segment's far end.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexTypePositionValueLineSegment
    {
        public float X;
        public float Y;
        public float Value;
        public float ValueNext;
    }

    /// <summary>2D position, ARGB color and a data pair (Y holds the value).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PosXY
    {
        public float x;
        public float y;
        public int color;
        public Vector2 data;
    }

    /// <summary>2D position and packed color.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PosAndColor
    {
        public float x;
        public float y;
        public float z;
    }

    /// <summary>Position, ARGB color and normal.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VPos1UI1Nor3 : tgkxo, tgkxp
    {
        public Vector3 qfoyr => pos;
        public Vector3 whvqb { get => nor; set => nor = value; }
        public Vector3 pos;
        public int diff;
        public Vector3 nor;
    }

    /// <summary>Position, texture coordinates, ARGB color and normal.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VPosTex1Nor3
    {
        public Vector3 pos;
        public Vector2 tu;
        public int diff;
        public Vector3 nor;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexPositionNormal
    {
        public Vector3 Position;
        public Vector3 Normal;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexPositionNormalSingle
    {
        public float X;
        public float Y;
        public float Z;
        public Vector3 Normal;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexPositionNormalTextured : tgkxo, tgkxp
    {
        public Vector3 qfoyr => Position;
        public Vector3 whvqb { get => Normal; set => Normal = value; }
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexTransformed
    {
        public float X;
        public float Y;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexTransformedColored
    {
        public float X;
        public float Y;
        public int Color;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct MeshVertex : tgkxo
    {
        public Vector3 qfoyr => Position;
        public Vector3 Position;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct SurfaceVertex
    {
        public Vector3 Position;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct SurfaceLitVertex
    {
        public Vector3 Position;
        public Vector3 Normal;
    }

    /// <summary>3D instance vertex: position, ARGB color and the texture window.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VCTextureUV
    {
        public Vector3 m_V;
        public int m_iColor;
        public Vector2 m_UVWindow;
    }

    /// <summary>Position, normal and ARGB color.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexTypePositionNormalColor : tgkxo, tgkxp
    {
        public Vector3 qfoyr => Position;
        public Vector3 whvqb { get => Norm; set => Norm = value; }
        public Vector3 Position;
        public Vector3 Norm;
        public int Color;
    }

    /// <summary>Position, normal and value.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexTypePositionNormalValue
    {
        public Vector3 Position;
        public Vector3 Norm;
        public float Value;
    }

    /// <summary>Position, normal, ARGB color and texture coordinates.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexTypePositionColorNormalColorTexture : tgkxo, tgkxp
    {
        public Vector3 qfoyr => Position;
        public Vector3 whvqb { get => Norm; set => Norm = value; }
        public Vector3 Position;
        public Vector3 Norm;
        public int Color;
        public Vector2 TexCoord;
    }

    /// <summary>Position, texture coordinates and ARGB color.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VPosTex1UI1
    {
        public Vector3 pos;
        public Vector2 tu;
        public int diff;
    }
}
