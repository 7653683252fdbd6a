// Members of DrawData11 that other files of the engine use under the names of other builds of it. The names of
// values DrawData11 already holds (vertex count, topology, stride, line width, input layout, index buffer and count,
// texture slot) are those values, by reference; the vertex arrays and settings it does not hold are added here.
using System;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngine11;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;

internal partial class DrawData11
{
    internal enum DataFormat
    {
        Default,
        HairLine3D
    }

    [Flags]
    internal enum DrawFlags
    {
        None = 0,
        UsePerVertexData = 1,
        PerVertexNoTexturing = 2
    }

    internal enum DrawOrder
    {
        DrawFigures,
        DrawFigures3D
    }

    internal enum IndexBufferSize
    {
        Short,
        Long
    }

    internal enum VertexMode
    {
        positionColorData,
        positionTextureBorderColorData
    }

    internal enum VertexType
    {
        PositionColor
    }

    /// <summary>3D line vertex: position and the next point of the line.</summary>
    internal struct LineVertex
    {
        public Vector3 Position;
        public Vector3 NextPosition;
    }

    /// <summary>3D line segment vertex: its two ends.</summary>
    internal struct SegmentVertex
    {
        public Vector3 StartPosition;
        public Vector3 EndPosition;
    }

    /// <summary>3D thick line vertex: its two ends.</summary>
    internal struct ThickLineVertex
    {
        public Vector3 PositionA;
        public Vector3 PositionB;
    }

    internal struct PointVertex
    {
        public Vector3 Position;
    }

    internal ref int VertexCount => ref m_vertexCount;
    internal ref int vertexCount => ref m_vertexCount;
    internal ref PrimitiveTopology m_primitiveTopology => ref m_topology;
    internal ref PrimitiveTopology PrimitiveTopology => ref m_topology;
    internal ref PrimitiveTopology PrimitiveType => ref m_topology;
    internal ref PrimitiveTopology Topology => ref m_topology;
    internal ref PrimitiveTopology TopologyType => ref m_topology;
    internal ref int VertexStride => ref m_vertexStride;
    internal ref int VertexBufferStride => ref m_vertexStride;
    internal ref int m_vertexByteSize => ref m_vertexStride;
    internal ref float m_fLinewidth => ref m_lineWidth;
    internal ref LineJointMitering m_eLineJointMitering => ref m_lineJointMitering;
    internal ref InputLayout m_vertexLayout => ref m_inputLayout;
    internal ref Buffer m_indexBuffer => ref m_buffer0;
    internal ref Buffer IndexBuffer => ref m_buffer0;
    internal ref int m_indexCount => ref m_parameterA;
    internal ref int m_textureID => ref m_textureSlot;
    internal ref int TextureIndex => ref m_textureSlot;

    internal DataFormat Format;
    internal DrawFlags PerDrawFlags;
    internal DrawOrder DrawOrder_;
    internal IndexBufferSize IndexBufferType;
    internal VertexMode m_vertexMode;
    internal VertexType VertexKind;
    internal int VertexFormat;
    internal int indexBufferOffset;
    internal int PrimitiveCount;
    internal uint[] IndexData;

    internal PositionColorVertex[] m_vertices;
    internal VertexPositionColorSingle[] ColorVertices;
    internal VertexPositionNormalSingle[] NormalVertices;
    internal Vector3ColorInt[] HairLineVertices;
    internal LineVertex[] LineVertices;
    internal SegmentVertex[] SegmentVertices;
    internal ThickLineVertex[] ThickLineVertices;
    internal PointVertex[] PointVertices;
    internal float[] PrimitiveVertices;
    internal float[] m_verticesFloat;
    internal PointFloat[] Points;
    internal PosXY[] aXandY;
    internal PosAndColor[] aPosAndColor;
    internal VertexPositionColor[] positionedPoints;
    internal VertexPosition3DColor[] positioned3DPoints;
    internal ColoredVertex2D[] VertexData;
    internal ColoredVertex3D[] VertexData3D;
    internal ColorFillData[] ColorFillData;
    internal VSConstantBuffer[] VSSetConstantBuffer;
    /// <summary>The rectangle that bounds the 2D vertices (DoCalculateBoundsProxy).</summary>
    internal RectangleRD Bounds;

    /// <summary>
    /// What the engine draws of this draw data: the vertex array it holds (the first one set), its topology, its index
    /// array and its per-instance offsets (null where it has none). Each kind of draw data answers with its own arrays.
    /// </summary>
    internal virtual void GetGeometry(out Array vertices, out PrimitiveTopology topology, out Array indices, out Array instances)
    {
        vertices = (Array)Data ?? m_vertices ?? (Array)ColorVertices ?? NormalVertices ?? (Array)HairLineVertices ?? LineVertices
            ?? (Array)SegmentVertices ?? ThickLineVertices ?? (Array)PointVertices ?? PrimitiveVertices ?? (Array)m_verticesFloat ?? aXandY
            ?? (Array)aPosAndColor ?? positionedPoints ?? (Array)positioned3DPoints ?? VertexData ?? (Array)VertexData3D ?? ColorFillData;
        topology = m_topology;
        indices = (Array)m_uintIndices ?? (Array)m_indices ?? IndexData;
        instances = null;
    }

    /// <summary>Indexes the vertices in order (one index per vertex of positionedPoints or ColorFillData).</summary>
    internal void GenerateIndexBuffer()
    {
        int count = positionedPoints != null ? positionedPoints.Length : (ColorFillData != null ? ColorFillData.Length : 0);
        m_uintIndices = new uint[count];
        for (int i = 0; i < count; i++)
            m_uintIndices[i] = (uint)i;
        m_parameterA = count;
    }
}

namespace Arction.RenderingEngine11
{
    /// <summary>A vertex of a 3D bar shape's gradient fill: position and ARGB color.</summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
    internal struct ColorFillData
    {
        public float X;
        public float Y;
        public int Color;
    }
}
