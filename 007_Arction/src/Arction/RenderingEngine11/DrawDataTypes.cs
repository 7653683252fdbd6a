using Arction.RenderingEngine;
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
        internal int m_numVertexData;
        internal int m_Stride;

        internal DrawDataGL11(RenderingEngine11 re) : base(re)
        {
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
}
