using System;
using System.Runtime.InteropServices;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX.Direct3D11;
using SharpDX;
using SharpDX.Direct3D;
using Buffer = SharpDX.Direct3D11.Buffer;

namespace Arction.RenderingEngine11
{
    // Draw data kinds of the engine, each with the vertex arrays and draw settings its callers fill.

    internal class DrawDataCommon : DrawData11
    {
        internal enum DDType
        {
            VertexPositionColor,
            VertexPositionValueLineSegment,
            Vector3ColorInt,
            Vector3SingleColor,
            VertexPositionColorNormalColorTexture,
            VertexPositionColorNormalColorTexture_NoTexMapping
        }

        internal DDType DrawDataType;
        internal RenderingEngine11 RenderingEngine;
        internal VertexTypePositionColor[] m_Vertices;
        internal VertexTypePositionValueLineSegment[] m_Vertices0;
        internal object m_CachedVertices;
        internal object m_AuxiliaryVertices;
        internal Vector3ColorInt[] ColorVertices;
        internal Vector3[] Positions;
        internal VertexTypePositionNormalColor[] Vertices;
        internal VertexTypePositionNormalValue[] ValueVertices;
        internal VertexTypePositionColorNormalColorTexture[] TexturedVertices;
        internal PrimitiveTopology PrimitiveTypeEx;
        internal int VerticesCount;
        internal int IndicesCount;
        internal int ResourceIndex;
        internal int SingleColor;

        internal DrawDataCommon(RenderingEngine11 re) : base(re)
        {
            RenderingEngine = re;
        }

        internal override void GetGeometry(out Array vertices, out PrimitiveTopology topology, out Array indices, out Array instances)
        {
            base.GetGeometry(out vertices, out topology, out indices, out instances);
            vertices = (Array)m_Vertices ?? (Array)m_Vertices0 ?? (Array)ColorVertices ?? (Array)Positions ?? (Array)Vertices ?? (Array)ValueVertices ?? (Array)TexturedVertices ?? vertices;
            topology = PrimitiveTypeEx;
        }
    }

    internal class DrawDataD3D11 : DrawData11
    {
        internal enum DrawDataType
        {
            Flat2D,
            Flat3D,
            Textured,
            ThickPoint
        }

        internal DrawDataType m_drawdataType;
        internal PrimitiveTopology m_type;
        internal Vector3ColorInt[] m_vertices;
        internal Vector3[] m_pVertices;
        internal uint[] m_pIndices;
        internal Vector3[] m_pVertexNormals;
        internal Vector3[] m_pPoints3D;
        internal VCTextureUV[] m_pTexturedPoints3D;
        internal VCColoredPoint2D[] m_pColoredPoints2D;
        internal VCTextureColoredPoint2D[] m_pTexturedPoints2D;
        internal VCColoredPoint[] m_pVertexColors3D;
        internal VCTextureUV[] m_textureUVs3D;
        internal int[] m_pVertexColors;
        internal Vector2[] m_sizes2D;
        internal Vector3[] m_sizes3D;
        internal Vector3[] m_coordsW;
        internal TextureUV m_texUV;
        internal Buffer m_pGeometryColorInstanceOffsetsD3D11;
        internal int m_iVertexCount;
        internal int m_iIndexCount;
        internal int m_iIndexStride;
        internal int m_iInstanceCount;
        internal int m_iInstanceVertexStruct;
        internal int m_iVertexBufferField;
        internal int m_iTextureID;
        internal float m_fUPointSize;
        internal float m_fVPointSize;
        internal float m_fWSize;
        internal bool m_bIsThickPoint;
        internal bool m_bIsGeoShaderUsed;

        internal DrawDataD3D11(RenderingEngine11 re) : base(re)
        {
        }

        internal override void GetGeometry(out Array vertices, out PrimitiveTopology topology, out Array indices, out Array instances)
        {
            base.GetGeometry(out vertices, out topology, out indices, out instances);
            vertices = (Array)m_pVertexColors3D ?? (Array)m_textureUVs3D ?? (Array)m_pTexturedPoints3D ?? (Array)m_pColoredPoints2D ?? (Array)m_pTexturedPoints2D ?? (Array)m_vertices ?? (Array)m_pVertices ?? (Array)m_pPoints3D ?? vertices;
            topology = m_type;
            indices = (Array)m_pIndices ?? indices;
            instances = m_bIsThickPoint ? null : m_coordsW;
        }

        /// <summary>The instance buffer is rebuilt from the vertex arrays at the next draw.</summary>
        internal void InvalidateInstanceData()
        {
            InstanceDataDirty = true;
            RenderingEngineBase.DisposeItem(ref m_pGeometryColorInstanceOffsetsD3D11);
        }
    }

    internal class DrawDataGL11 : DrawData11
    {
        internal enum PrimitiveType
        {
            Surface,
            Surface3D
        }

        internal PrimitiveType primitiveType;
        internal PrimitiveTopology m_primitiveType;
        internal DXVertex[] m_VertexData;
        internal DXVertex3D[] m_VertexData3D;
        internal PointFloat[] m_VertexDataFill;
        internal Vector3[] InstanceData;
        internal int InstanceCount;
        internal int m_numVertexData;
        internal int m_Stride;

        internal DrawDataGL11(RenderingEngine11 re) : base(re)
        {
        }

        internal override void GetGeometry(out Array vertices, out PrimitiveTopology topology, out Array indices, out Array instances)
        {
            base.GetGeometry(out vertices, out topology, out indices, out instances);
            vertices = (Array)m_VertexData3D ?? (Array)m_VertexData ?? (Array)m_VertexDataFill ?? vertices;
            topology = m_primitiveType;
            instances = InstanceData;
        }
    }

    internal class RenderData11 : DrawData11
    {
        internal enum EVertexFormat
        {
            VPos,
            VPosColor,
            VPos1UI1Nor3,
            VPosTex1Nor3,
            VPositTex1UI1
        }

        internal EVertexFormat rdVertexFormat;
        internal Vector3Value[] rdVertexArrayP;
        internal Vector3ColorInt[] rdVertexArrayPC;
        internal VPos1UI1Nor3[] rdVertexArrayPN;
        internal VPosTex1UI1[] rdVertexArrayPT;
        internal VPosTex1Nor3[] rdVertexArrayPTN;
        internal uint[] rdIndexArray;
        internal int rdIndexCount;
        internal int rdVertexCount;
        internal int rdVertexStructSize;
        internal PrimitiveTopology rdPrimitiveTopology;
        internal int rdShaderResourceView;

        internal RenderData11(RenderingEngine11 re) : base(re)
        {
        }

        internal override void GetGeometry(out Array vertices, out PrimitiveTopology topology, out Array indices, out Array instances)
        {
            base.GetGeometry(out vertices, out topology, out indices, out instances);
            vertices = (Array)rdVertexArrayPN ?? (Array)rdVertexArrayPTN ?? (Array)rdVertexArrayPT ?? (Array)rdVertexArrayPC ?? (Array)rdVertexArrayP ?? vertices;
            topology = rdPrimitiveTopology;
            indices = (Array)rdIndexArray ?? indices;
        }

        /// <summary>Copy with its own vertex and index arrays; GPU data is rebuilt (see DrawData11's copy).</summary>
        private RenderData11(RenderData11 item) : base(item)
        {
            rdVertexFormat = item.rdVertexFormat;
            rdVertexArrayP = (Vector3Value[])item.rdVertexArrayP?.Clone();
            rdVertexArrayPC = (Vector3ColorInt[])item.rdVertexArrayPC?.Clone();
            rdVertexArrayPN = (VPos1UI1Nor3[])item.rdVertexArrayPN?.Clone();
            rdVertexArrayPT = (VPosTex1UI1[])item.rdVertexArrayPT?.Clone();
            rdVertexArrayPTN = (VPosTex1Nor3[])item.rdVertexArrayPTN?.Clone();
            rdIndexArray = (uint[])item.rdIndexArray?.Clone();
            rdIndexCount = item.rdIndexCount;
            rdVertexCount = item.rdVertexCount;
            rdVertexStructSize = item.rdVertexStructSize;
            rdPrimitiveTopology = item.rdPrimitiveTopology;
            rdShaderResourceView = item.rdShaderResourceView;
        }

        internal override DrawData11 CloneDrawData() => new RenderData11(this);

        internal RenderData11 Clone() => new RenderData11(this);
    }

    /// <summary>Surface grid or point data built in system memory, with standard or extended vertices.</summary>
    internal class DrawDataLocal : DrawData11
    {
        internal enum BuildFlags
        {
            fvfVertex,
            fvfVertexColorInt
        }

        internal BuildFlags buildFlags;
        internal PrimitiveTopology InputTopology;
        internal Vector3[] pointPositions;
        internal Vector3ColorInt[] colorVertices;
        internal VertexBuffer[] verticesStd;
        internal VertexBufferExtended[] verticesEx;
        internal uint[] indices;
        internal AlignedBuffer alignedBuffer;
        internal int colorPointSprite;
        internal int vertexCount;
        internal int vertexStride;

        internal DrawDataLocal(RenderingEngine11 re) : base(re)
        {
        }

        internal override void GetGeometry(out Array vertices, out PrimitiveTopology topology, out Array indices, out Array instances)
        {
            base.GetGeometry(out vertices, out topology, out indices, out instances);
            vertices = (Array)verticesEx ?? (Array)verticesStd ?? (Array)colorVertices ?? (Array)pointPositions ?? vertices;
            topology = InputTopology;
            indices = (Array)this.indices ?? indices;
        }
    }

    /// <summary>Triangles of a 2D or 3D shape, drawn with the shader its ShaderType names, optionally instanced.</summary>
    internal class TriDD : DrawData11
    {
        internal enum ShaderTypes
        {
            ColorOnly,
            Color3D,
            TintChannel1BitmapWithAlpha
        }

        internal ShaderTypes ShaderType;
        internal TriData[] arrTri;
        internal TriData3D[] arrTri3D;
        internal BasicVertexPositionTextureNoDistortion[] arrTriTextured;
        internal PrimitiveTopology dd;
        internal PointFloat[] InstanceNodeOffset;
        internal int m_InstanceDataCount;
        internal int m_InstanceDataStride;
        internal int DataVertexCount;
        internal int VertexStride;
        internal int textureIDBitmapRGBAMulChannelAlphaForShapeDraw = -1;

        internal TriDD(RenderingEngine11 re) : base(re)
        {
        }

        internal override void GetGeometry(out Array vertices, out PrimitiveTopology topology, out Array indices, out Array instances)
        {
            base.GetGeometry(out vertices, out topology, out indices, out instances);
            vertices = (Array)arrTriTextured ?? (Array)arrTri3D ?? (Array)arrTri ?? vertices;
            topology = dd;
            instances = InstanceNodeOffset;
        }
    }

    /// <summary>Instanced triangles with one ARGB color per instance.</summary>
    internal class TriInstanceClrDD : TriDD
    {
        internal int[] colors;

        internal TriInstanceClrDD(RenderingEngine11 re) : base(re)
        {
        }
    }

    /// <summary>2D triangle vertex: position and ARGB color.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TriData
    {
        public float X;
        public float Y;
        public int Color;
    }

    /// <summary>3D triangle vertex: position, ARGB color and normal (28 bytes).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TriData3D : tgkxo, tgkxp
    {
        public Vector3 qfoyr => Pos;
        public Vector3 whvqb { get => Normal; set => Normal = value; }
        public Vector3 Pos;
        public int Color;
        public Vector3 Normal;
    }

    /// <summary>Line triangle vertex: position and the index of the line point it belongs to.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TriangleD3D
    {
        public float x;
        public float y;
        public int lidx;
    }

    /// <summary>3D line triangle vertex: position and value.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct TriangleValueD3D
    {
        public Vector3 pos;
        public float value;
    }

    /// <summary>Surface vertex: position and normal.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexBuffer : tgkxo, tgkxp
    {
        public Vector3 qfoyr => Position;
        public Vector3 whvqb { get => Normal; set => Normal = value; }
        public Vector3 Position;
        public Vector3 Normal;
    }

    /// <summary>Surface vertex: position, normal and ARGB color.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct VertexBufferExtended : tgkxo, tgkxp
    {
        public Vector3 qfoyr => Position;
        public Vector3 whvqb { get => Normal; set => Normal = value; }
        public Vector3 Position;
        public Vector3 Normal;
        public int Color;
    }

    /// <summary>Vertex data in memory aligned for the GPU copy; freed with EngineHelpers.AlignedFree.</summary>
    internal sealed class AlignedBuffer
    {
        internal IntPtr Pointer;
        internal int SizeInBytes;
    }

    /// <summary>Scatter series data: points in one dynamic vertex buffer, uploaded when m_requireUpdate is set.</summary>
    internal class DrawDataScatter : DrawData11
    {
        internal GpuBuffer m_pVertexBuffer;
        internal bool m_requireUpdate;

        internal DrawDataScatter(RenderingEngine11 re) : base(re)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                RenderingEngineBase.DisposeItem(ref m_pVertexBuffer);
            base.Dispose(disposing);
        }
    }

    /// <summary>A GPU buffer and the size and stride it was made with.</summary>
    internal class GpuBuffer : IDisposable
    {
        internal Buffer Buffer;
        internal int m_iSizeOfBuffer;
        internal int m_iStride;
        internal bool m_isInitialized;
        internal ref int VertexSize => ref m_iStride;

        public void Dispose()
        {
            RenderingEngineBase.DisposeItem(ref Buffer);
            m_isInitialized = false;
        }
    }

    /// <summary>Creates the engine's GPU buffers on its device.</summary>
    internal sealed class GpuResourceFactory
    {
        private readonly RenderingEngine11 m_engine;

        internal GpuResourceFactory(RenderingEngine11 engine)
        {
            m_engine = engine;
        }

        internal GpuBuffer InternalCreateBuffer(BufferDescription description, int sizeInBytes, int stride, bool structured)
        {
            description.SizeInBytes = sizeInBytes;
            description.StructureByteStride = structured ? stride : 0;
            return new GpuBuffer
            {
                Buffer = new Buffer(m_engine.m_device, description),
                m_iSizeOfBuffer = sizeInBytes,
                m_iStride = stride,
                m_isInitialized = true
            };
        }
    }

    /// <summary>Mesh draw data: its vertices in one of the position, normal, texture or screen-space layouts.</summary>
    internal class DrawData4ArctionMesh : DrawData11
    {
        internal PrimitiveTopology m_primitiveTopology;
        internal new uint[] m_indices;
        internal MeshVertex[] m_verticesPosition;
        internal VertexPositionNormal[] m_verticesPositionNormal;
        internal VertexPositionNormal[] m_verticesPositionNormalNonTextured;
        internal VertexPositionNormalTextured[] m_verticesPositionNormalTextured;
        internal VertexPositionNormalTextured[] m_verticesPositionTextured;
        internal VertexTransformed[] m_verticesTransformed;
        internal VertexTransformedColored[] m_verticesTransformedColored;
        internal VertexTransformed[] m_verticesTransformedTextured;
        internal PointFloat[] m_referencePoint;
        internal float m_textureHorizontalStretchingOfRectangle;
        internal float m_textureVerticalStretchingOfRectangle;

        internal DrawData4ArctionMesh(RenderingEngine11 re) : base(re)
        {
        }

        internal override void GetGeometry(out Array vertices, out PrimitiveTopology topology, out Array indices, out Array instances)
        {
            base.GetGeometry(out vertices, out topology, out indices, out instances);
            vertices = (Array)m_verticesPositionNormalTextured ?? (Array)m_verticesPositionNormal ?? (Array)m_verticesPositionNormalNonTextured
                ?? (Array)m_verticesPositionTextured ?? (Array)m_verticesPosition ?? vertices;
            topology = m_primitiveTopology;
            indices = (Array)m_indices ?? indices;
        }
    }

    /// <summary>Clip and fill geometry in one of several vertex formats (DATA_TYPE).</summary>
    internal class DrawDataClip : DrawData11
    {
        internal enum DATA_TYPE
        {
            VECTOR3,
            VECTOR3_WIDTH_COLOR,
            LINEARGRADIENTRECTANGLE16,
            LINEARGRADIENTELLIPSE128,
            TRIANGLERECTANGLE38,
            TRIANGLEPATTERNCOLOR42,
            TRIANGLEPATTERNCOLOR46,
            TRIANGLEPATTERNCOLOR50,
            TRIANGLEPATTERNPOINTS52
        }

        /// <summary>Vertex of the width and color format: X, Y, width, two color values.</summary>
        internal struct VertexWidthColor
        {
            public float X;
            public float Y;
            public int Width;
            public Vector2 Color;
        }

        internal DATA_TYPE m_dataType;
        internal Vector3[] m_vVertices;
        internal VertexWidthColor[] m_v3f32c32f;
        internal float[] m_vVertices16;
        internal float[] m_vVertices128;
        internal float[] m_vVertices38;
        internal float[] m_vVertices42;
        internal float[] m_vVertices46;
        internal float[] m_vVertices50;
        internal float[] m_vVertices52;

        internal DrawDataClip(RenderingEngine11 re) : base(re)
        {
        }

        /// <summary>Makes sure the array of the data type exists, so an upload writes no missing array.</summary>
        internal void CalculateData()
        {
            switch (m_dataType)
            {
                case DATA_TYPE.VECTOR3: m_vVertices = m_vVertices ?? new Vector3[0]; break;
                case DATA_TYPE.VECTOR3_WIDTH_COLOR: m_v3f32c32f = m_v3f32c32f ?? new VertexWidthColor[0]; break;
                case DATA_TYPE.LINEARGRADIENTRECTANGLE16: m_vVertices16 = m_vVertices16 ?? new float[0]; break;
                case DATA_TYPE.LINEARGRADIENTELLIPSE128: m_vVertices128 = m_vVertices128 ?? new float[0]; break;
                case DATA_TYPE.TRIANGLERECTANGLE38: m_vVertices38 = m_vVertices38 ?? new float[0]; break;
                case DATA_TYPE.TRIANGLEPATTERNCOLOR42: m_vVertices42 = m_vVertices42 ?? new float[0]; break;
                case DATA_TYPE.TRIANGLEPATTERNCOLOR46: m_vVertices46 = m_vVertices46 ?? new float[0]; break;
                case DATA_TYPE.TRIANGLEPATTERNCOLOR50: m_vVertices50 = m_vVertices50 ?? new float[0]; break;
                case DATA_TYPE.TRIANGLEPATTERNPOINTS52: m_vVertices52 = m_vVertices52 ?? new float[0]; break;
            }
        }
    }

    /// <summary>Fast line data with one ARGB color per point.</summary>
    internal class DrawDataFast11 : DrawData11
    {
        internal int[] Colors;

        internal DrawDataFast11(RenderingEngine11 re) : base(re)
        {
        }
    }
}
