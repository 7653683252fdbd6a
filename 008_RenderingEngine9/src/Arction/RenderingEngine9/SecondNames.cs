// The engine's files come from several builds of one source and call some of its classes by other names. Each
// name below is the same class:
// - MeshDrawData (3D meshes, MeshAndSeriesDrawData.cs) is dyhwa, DrawData3D, DrawData3DObject, DrawDataPrim9_3D and
//   DrawData3DWith3D (boxes, spheres, cylinders, tori, axes, 3D lines and model meshes); SeriesDrawData (2D lines, areas and
//   markers) is dyhwb; their base EngineDrawData is DrawDataIndexIntoBuffer, the data an index buffer is filled from.
//   The files of other builds call MeshDrawData DrawData9, DrawDataD9 and DrawData3D_Internal (DrawDataLogic is
//   DrawData3DObject), and SeriesDrawData DrawData2D9 and DrawData_Internal.
// - DxVertexBuffer and DxIndexBuffer are the vertex and index buffers under every name the files construct them
//   with; BufferInfo is the size record in their Tag.
// - DxTexture is the texture item of the texture container under every name the files look it up with.
// - Vertices: dyhwr is VertexPositionNormalColor, DrawTriangle, DrawVertex3D, MeshVertex and VertexNormal9_3D;
//   dyhwo is Vertex9_3D and VectorVertex; dyhxa (pre-transformed, colored, textured) is Vertex_XYZTex1,
//   FVF_VtxTex, TexturedVertex and VertexXYZWUV; VertexPositionColor is Vertex9 and Vertex_XYZColor2;
//   VerticePosition2 is VertexPosition.
// - ParallelSettings gives the parallel-loop options under the names EngineOptions, RenderingOptions,
//   EngineSettings, ParallelHelper and dyhvv.
// The members those files use under other names stand for the readable members, by reference (the obfuscated
// names follow the readable fields in declaration order).
global using dyhwa = Arction.RenderingEngine9.MeshDrawData;
global using DrawData3D = Arction.RenderingEngine9.MeshDrawData;
global using dyhwb = Arction.RenderingEngine9.SeriesDrawData;
global using DrawData2D = Arction.RenderingEngine9.SeriesDrawData;
global using HDrawData = Arction.RenderingEngine9.SeriesDrawData;
global using DrawData3DWithPosNorUv = Arction.RenderingEngine9.DrawVertex3DTextured;
global using DrawDataType2D = Arction.RenderingEngine9.dyhwc;
global using PrimitiveType9 = Arction.RenderingEngine9.dyhwc;
global using AnnotationPrimitiveType = Arction.RenderingEngine9.dyhwc;
global using PointDataType = Arction.RenderingEngine9.dyhwc;
global using DrawDataInternal = Arction.RenderingEngine9.SeriesDrawData;
global using DrawDataD3D9 = Arction.RenderingEngine9.SeriesDrawData;
global using DrawDataBase3D = Arction.RenderingEngine9.SeriesDrawData;
global using DrawDataBase3D2 = Arction.RenderingEngine9.MeshDrawData;
global using ColorVertex2D = Arction.RenderingEngine9.dyhwg;
global using CustomVertex_NonIndexed = Arction.RenderingEngine9.MeshDrawData.vertexdata3dPerPolygon;
global using DrawDataIndexIntoBuffer = Arction.RenderingEngine9.EngineDrawData;
global using dyhvx = Arction.RenderingEngine9.DxVertexBuffer;
global using SD3DVertexBuffer = Arction.RenderingEngine9.DxVertexBuffer;
global using VertexBufferD3D9 = Arction.RenderingEngine9.DxVertexBuffer;
global using Direct3DVertexBufferData = Arction.RenderingEngine9.DxVertexBuffer;
global using VertexBuffer_Colored = Arction.RenderingEngine9.DxVertexBuffer;
global using dyhvy = Arction.RenderingEngine9.DxIndexBuffer;
global using IndexBuffer9 = Arction.RenderingEngine9.DxIndexBuffer;
global using IndexBufferD3D9 = Arction.RenderingEngine9.DxIndexBuffer;
global using Direct3DIndexBufferData = Arction.RenderingEngine9.DxIndexBuffer;
global using SD3DBuffInfo = Arction.RenderingEngine9.BufferInfo;
global using dyhwk = Arction.RenderingEngine9.BufferInfo;
global using BufferInfoSubclass = Arction.RenderingEngine9.BufferInfo;
global using TextureAndUVs = Arction.RenderingEngine9.DxTexture;
global using dyhwm = Arction.RenderingEngine9.DxTexture;
global using RenderingEngine9Texture = Arction.RenderingEngine9.DxTexture;
global using TextureUVDirect3D9 = Arction.RenderingEngine9.DxTexture;
global using D3D9TextureUV = Arction.RenderingEngine9.DxTexture;
global using TextureItem = Arction.RenderingEngine9.DxTexture;
global using c_DXTextureUV = Arction.RenderingEngine9.DxTexture;
global using DrawData3DWithTexture = Arction.RenderingEngine9.DxTexture;
global using EngineOptions = Arction.RenderingEngine9.ParallelSettings;
global using RenderingOptions = Arction.RenderingEngine9.ParallelSettings;
global using EngineSettings = Arction.RenderingEngine9.ParallelSettings;
global using ParallelHelper = Arction.RenderingEngine9.ParallelSettings;
global using dyhvv = Arction.RenderingEngine9.ParallelSettings;
global using dyhwr = Arction.RenderingEngine9.MeshDrawData.vertexdata3dPerPolygon;
global using dyhwn = Arction.RenderingEngine9.MeshDrawData.vertexDataPerPoint;
global using dyhwo = Arction.RenderingEngine9.MeshDrawData.vertexDataPerPoly;
global using dyhwt = Arction.RenderingEngine9.MeshDrawData.vertexdata3d;
global using DrawDataPerPoint = Arction.RenderingEngine9.SeriesDrawData;
global using DrawDataBase = Arction.RenderingEngine9.SeriesDrawData;
global using VertexPositionNormalColor = Arction.RenderingEngine9.MeshDrawData.vertexdata3dPerPolygon;
global using DrawTriangle = Arction.RenderingEngine9.MeshDrawData.vertexdata3dPerPolygon;
global using DrawVertex3D = Arction.RenderingEngine9.MeshDrawData.vertexdata3dPerPolygon;
global using MeshVertex = Arction.RenderingEngine9.MeshDrawData.vertexdata3dPerPolygon;
global using VertexNormal9_3D = Arction.RenderingEngine9.MeshDrawData.vertexdata3dPerPolygon;
global using Vertex9_3D = Arction.RenderingEngine9.MeshDrawData.vertexDataPerPoly;
global using VectorVertex = Arction.RenderingEngine9.MeshDrawData.vertexDataPerPoly;
global using VertexPosition = Arction.RenderingEngine9.dyhwi;
global using VerticePosition2 = Arction.RenderingEngine9.dyhwi;
global using TriangleVertex = Arction.RenderingEngine9.dyhwi;
global using Vertex2D3D = Arction.RenderingEngine9.dyhwi;
global using VerticePosition = Arction.RenderingEngine9.dyhwg;
global using VertexPositionColor = Arction.RenderingEngine9.dyhwg;
global using Vertex9D2 = Arction.RenderingEngine9.dyhwg;
global using custom2 = Arction.RenderingEngine9.dyhwg;
global using VerticesPT = Arction.RenderingEngine9.dyhwg;
global using VerticesPC = Arction.RenderingEngine9.dyhwg;
global using DotVertex = Arction.RenderingEngine9.dyhwg;
global using VerticePositionColor = Arction.RenderingEngine9.dyhwf;
global using Vertex_XYZTex1 = dyhxa;
global using FVF_VtxTex = dyhxa;
global using VertexXYZWUV = dyhxa;
global using Vertex9 = Arction.RenderingEngine9.dyhwg;
global using Vertex_XYZColor2 = Arction.RenderingEngine9.dyhwg;
global using DrawDataPrim9_3D = Arction.RenderingEngine9.DrawData3DObject;
global using Direct3DData3D = Arction.RenderingEngine9.MeshDrawData;
global using SurfaceVertex = Arction.RenderingEngine9.MeshDrawData.vertexdata3dPerPolygon;
global using NonIndexedPointFloat = Arction.RenderingEngine9.MeshDrawData.vertexdata3d;
global using NonIndexedPointFloat1 = Arction.RenderingEngine9.MeshDrawData.vertexDataPerPoint;
global using NonIndexedTriangleList3D = Arction.RenderingEngine9.dyhwg;
global using DrawData3DWith3D = Arction.RenderingEngine9.MeshDrawData;
global using DrawDataTriangle = Arction.RenderingEngine9.MeshDrawData;
global using DrawTriangleVertexTextured = Arction.RenderingEngine9.MeshDrawData.vertexdata3d;
global using DrawData9 = Arction.RenderingEngine9.MeshDrawData;
global using DrawData2D9 = Arction.RenderingEngine9.SeriesDrawData;
global using Vertices0 = Arction.RenderingEngine9.dyhwg;
global using Vertices1 = Arction.RenderingEngine9.dyhwi;
global using Vertices2 = Arction.RenderingEngine9.dyhwf;
global using Vertices4 = dyhxa;
global using DrawData_Internal = Arction.RenderingEngine9.SeriesDrawData;
global using DrawData3D_Internal = Arction.RenderingEngine9.MeshDrawData;
global using RawVertexD = Arction.RenderingEngine9.dyhwg;
global using DynamicLine = Arction.RenderingEngine9.dyhwi;
global using VertexD = Arction.RenderingEngine9.dyhwi;
global using TextureManaged = Arction.RenderingEngine9.DxTexture;
global using TextureUV = Arction.RenderingEngine9.DxTexture;
global using DrawDataD9 = Arction.RenderingEngine9.MeshDrawData;
global using Vertex3D_D9 = Arction.RenderingEngine9.MeshDrawData.vertexDataPerPoly;
global using DrawDataLogic = Arction.RenderingEngine9.DrawData3DObject;
global using PointFloat3DColorValue = Arction.RenderingEngine9.MeshDrawData.vertexDataPerPoint;
global using PointFloat3DColored = Arction.RenderingEngine9.MeshDrawData.vertexDataPerPoly;
global using PointRender1V = Arction.RenderingEngine9.MeshDrawData.vertexdata3dPerPolygon;
global using PointRenderValue1V = Arction.RenderingEngine9.dyhws;

using System;
using System.Threading.Tasks;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D9;

namespace Arction.RenderingEngine9
{
    partial class EngineDrawData
    {
        internal ref uint[] trianglesData => ref indices32;
        internal ref ushort[] trianglesData16 => ref indices16;
    }

    partial class MeshDrawData
    {
        internal ref float hdrus => ref lineWidth;
        internal ref LinePattern hdrut => ref linePattern;
        internal ref int hdruu => ref patternFactor;
        internal bool hdruv
        {
            get { return lineAntialias != LineAntialias.None; }
            set { lineAntialias = value ? LineAntialias.Normal : LineAntialias.None; }
        }
        internal ref System.Drawing.Color hdruw => ref lineColor;
        internal ref ushort[] hdrux => ref indices16;
        internal ref uint[] hdruy => ref indices32;
        internal ref TextureUVBase hdruz => ref textureUV;
        internal ref int hdrva => ref textureId;
        internal ref DrawDataType3D hdrvc => ref dataType;
        internal ref dyhwr[] hdrvd => ref vertexArray1;
        internal ref dyhwn[] hdrve => ref vertexArray2;
        internal ref dyhwo[] hdrvf => ref vertexArray3;
        internal ref dyhwt[] hdrvg => ref vertexArray4;
        internal ref dyhws[] hdrvh => ref vertexArray5;
        internal ref Vector3[] hdrvi => ref vectorArray1;
        internal ref DxIndexBuffer hdrvj => ref indexBuffer;
        internal ref DxVertexBuffer hdrvk => ref vertexBuffer;
        internal ref DxVertexBuffer hdrvl => ref vertexBuffer2;
        internal ref DxVertexBuffer hdrvm => ref vertexBuffer3;
        internal ref dyhwu[] hdrvn => ref auxiliaryVertices;
        internal ref Vector3[] hdrvo => ref vectorArray2;
        internal ref Vector2[] hdrvp => ref uvArray;
        internal ref Vector3[] hdrvq => ref vectorArray3;
        internal ref Vector3[] hdrvr => ref vectorArray4;
        internal ref int[] hdrvs => ref intArray;
        internal ref float hdrvt => ref floatValue1;
        internal ref float hdrvu => ref floatValue2;
        internal ref float hdrvv => ref floatValue3;
        internal ref bool hdrvw => ref flagValue;

        /// <summary>
        /// How often the instanced quad of an instanced point list is repeated (stream 0 frequency).
        /// </summary>
        internal int xknlv;

        // DrawData3D names.
        internal ref DrawDataType3D DataType => ref dataType;
        internal ref DrawDataType3D DrawDataType => ref dataType;
        internal ref DrawDataType3D vertexDataType3D => ref dataType;
        internal ref ushort[] indices => ref indices16;
        internal ref uint[] indicesI => ref indices32;
        internal int vertexCount { get { return VertexCount; } }
        internal int indicesCount { get { return IndexCount; } }
        internal ref dyhwr[] triangleSurfaceVertices => ref vertexArray1;
        internal ref dyhwn[] lineVertexData => ref vertexArray2;
        internal ref dyhwo[] colorVertexData => ref vertexArray3;
        internal ref dyhwt[] triangleColorMappedImageTextureVertices => ref vertexArray4;
        internal ref dyhws[] surfaceVertexData => ref vertexArray5;

        internal ref dyhwr[] Triangles => ref vertexArray1;
        internal ref dyhwr[] meshVertices => ref vertexArray1;

        // DrawData3DObject, DrawDataPrim9_3D and DrawData3DWith3D names.
        internal ref DrawDataType3D drawDataType => ref dataType;
        internal ref DrawDataType3D primitiveType => ref dataType;
        internal ref dyhwr[] VertexData => ref vertexArray1;
        internal ref dyhwr[] Vertices => ref vertexArray1;
        internal ref dyhwr[] vertices3D => ref vertexArray1;
        internal ref dyhwo[] DrawVectorData => ref vertexArray3;
        internal ref dyhwr[] vertices => ref vertexArray1;
        internal ref Vector3[] verticesForGeometry => ref vectorArray2;
        internal ref ushort[] Indices16Bit => ref indices16;
        internal ref ushort[] ShortIndices => ref indices16;
        internal ref uint[] Indices32Bit => ref indices32;
        internal ref uint[] Indices => ref indices32;
        internal ref int texture => ref textureId;
        internal ref int TextureIndex => ref textureId;
        internal ref LineAntialias antialias => ref lineAntialias;
        internal ref System.Drawing.Color color => ref lineColor;
        internal ref int patternScale => ref patternFactor;

        // Names of the first draw-data file (RenderingEngine9.Shapes3D.cs), where DrawData is this class.
        internal ref DrawDataType3D DrawType => ref dataType;
        internal ref vertexdata3dPerPolygon[] vertDataPerPolygon => ref vertexArray1;
        internal ref vertexDataPerPoint[] vertDataPerPoint => ref vertexArray2;
        internal ref vertexDataPerPoly[] vertPerPoly => ref vertexArray3;
        internal ref vertexdata3d[] vertData => ref vertexArray4;
        internal ref vertexdata3d[] TriangleList => ref vertexArray4;
        internal ref Vector3[] vertVectorData => ref vectorArray1;
        internal ref Vector3[] postransdata => ref vectorArray3;
        internal ref Vector3[] vertVector3Data => ref vectorArray4;
        internal ref Vector2[] vertVector2Data => ref uvArray;
        internal ref int[] vertColorData => ref intArray;
        internal ref bool useVertexData => ref flagValue;
        internal ref DxVertexBuffer VertexBuffer => ref vertexBuffer;

        // Direct3DData3D names (surfaces).
        internal ref DrawDataType3D type => ref dataType;
        internal ref dyhwr[] verticesNonIndexed => ref vertexArray1;
        internal ref dyhwn[] pointFloatData => ref vertexArray2;
        internal ref dyhwt[] assignedPointFloats => ref vertexArray4;
        internal ref DxVertexBuffer vb => ref vertexBuffer;
        internal ref DxIndexBuffer ib => ref indexBuffer;
        internal ref System.Drawing.Color ColorFill => ref lineColor;
        internal ref DxIndexBuffer IndexBuffer => ref indexBuffer;
        internal ref TextureUVBase Texture => ref textureUV;

        // DrawData3D_Internal names (hit test of the surfaces): the surface's kind of vertices (colored, value or
        // textured) and its vertex buffer.
        internal ref DxVertexBuffer SurfaceTrisDataVertexBuffer9 => ref vertexBuffer;
        internal MeshDrawData TriangleColorsVertexBuffer { get { return vertexArray1 != null ? this : null; } }
        internal MeshDrawData gradientTriangleVertexBuffer9 { get { return vertexArray2 != null ? this : null; } }
        internal MeshDrawData gradientTriangleVertexBuffer10 { get { return vertexArray4 != null ? this : null; } }
        internal Array vertexArray { get { return (Array)vertexArray1 ?? (Array)vertexArray2 ?? vertexArray4; } }

        // DrawData9 names (hit tests of engine meshes and pie slices).
        internal int indexCount { get { return IndexCount; } }
        internal ref dyhwo[] vertices0 => ref vertexArray3;
        internal ref dyhwr[] vertices3 => ref vertexArray1;
        internal ref DrawVertex3DTextured[] vertices6 => ref TwVData;

        // DrawDataD9 names (transform of the 3D point shapes, 3D hairlines): the line vertices are m_points, the
        // triangle vertices m_real3DPoints; the quad point shapes of the other build are not made by this engine.
        internal ref dyhwo[] m_points => ref vertexArray3;
        internal ref dyhwr[] m_real3DPoints => ref vertexArray1;
        internal int m_iMaxArrayLength { get { return VertexCount; } }
        internal QuadCorners[] m_pointsInQuads;
        internal QuadCorners[] m_pointsInQuads2D;
        internal QuadCorners[] m_pointsIn3DQuads;

        // DrawDataLogic names (surface wireframes, contour lines and waterfalls).
        internal ref LinePattern m_patternType => ref linePattern;
        internal ref int m_patternScale => ref patternFactor;
        internal ref LineAntialias m_patternAntialias => ref lineAntialias;
        internal ref float m_lineWidth => ref lineWidth;
        internal ref DrawDataType3D m_drawDataType => ref dataType;
        internal ref dyhwn[] m_aP_TimeColor => ref vertexArray2;
        internal ref dyhwo[] m_aPoints => ref vertexArray3;
        internal ref dyhwr[] m_aPointsPR1V => ref vertexArray1;
        internal ref dyhws[] m_aPointsPRV1V => ref vertexArray5;
        internal vertexdata3dTextured[] vertDataTextured;
        internal vertexdata3dPerPolygon[] vertDataTransparent;
        // Shader constants of the point shapes.
        internal float isAutosizedPointShape;
        internal float hasPointShape;
        internal float hasTexturedFill;

        /// <summary>
        /// Textured triangles of a model mesh with a texture (position, normal and texture coordinate).
        /// </summary>
        internal DrawVertex3DTextured[] TwVData;
        /// <summary>
        /// Vertices of the paletted 3D line strips and filled triangles, which CombineDrawData merges.
        /// </summary>
        internal Vertex3DPositionPaletted[] primitiveVertices3DPP;

        internal void AllocateMemoryForVertices(Type vertexType, int vertexCount, int indexCount)
        {
            ResizeArrays(vertexType, vertexCount, indexCount);
        }

        internal void AppendVertices(MeshDrawData source, int vertexOffset, int indexOffset)
        {
            AppendFrom(source, vertexOffset, indexOffset);
        }
    }

    partial class SeriesDrawData
    {
        internal ref float hdrus => ref lineWidth;
        internal ref LinePattern hdrut => ref linePattern;
        internal ref int hdruu => ref patternFactor;
        internal ref LineAntialias hdruv => ref lineAntialias;
        internal ref System.Drawing.Color hdruw => ref lineColor;
        internal ref ushort[] hdrux => ref indices16;
        internal ref uint[] hdruy => ref indices32;
        internal ref TextureUVBase hdruz => ref textureUV;
        internal ref int hdrva => ref textureId;
        internal ref dyhwc hdrvc => ref primitiveType;
        internal ref dyhwi[] hdrve => ref vertexArray1;
        internal ref dyhwf[] hdrvx => ref vertexArray2;
        internal ref dyhwg[] hdrvy => ref vertexArray3;
        internal ref SharpDX.Mathematics.Interop.RawVector2[] hdrvz => ref points;
        internal ref ColorBGRA[] hdrwa => ref colors;
        internal ref dyhxa[] hdrwb => ref vertexArray4;

        // DrawData2D names.
        internal ref dyhwc DrawDataType => ref primitiveType;
        internal ref dyhwi[] verticesPositions2 => ref vertexArray1;
        internal ref dyhwf[] verticesPositionsColor => ref vertexArray2;
        internal ref dyhwg[] verticesPositions => ref vertexArray3;
        internal ref dyhxa[] vertexXYZWUVs => ref vertexArray4;
        internal ref SharpDX.Mathematics.Interop.RawVector2[] linesV => ref points;
        internal ref ColorBGRA[] vertexColors => ref colors;
        internal ref float size => ref lineWidth;
        internal ref LinePattern pattern => ref linePattern;
        internal ref int patternScale => ref patternFactor;
        internal ref System.Drawing.Color color => ref lineColor;
        internal ref ushort[] indices => ref indices16;
        internal ref uint[] indicesI => ref indices32;
        internal ref TextureUVBase texture => ref textureUV;
        internal int Count { get { return VertexCount; } }
        internal ref dyhwg[] vertices => ref vertexArray3;
        internal ref dyhwi[] verticesPnt => ref vertexArray1;
        internal ref dyhwf[] vertices2 => ref vertexArray2;
        internal ref LineAntialias antialias => ref lineAntialias;
        /// <summary>
        /// The kind of 2D data a maker built (rectangle lists).
        /// </summary>
        internal DrawDataType type;

        // Names of the files where DrawData is the series draw data (hit testing of lines, intensity grids).
        internal ref dyhwi[] triangleVertices => ref vertexArray1;
        internal ref dyhwi[] lineVertices => ref vertexArray1;
        internal ref dyhwf[] lineVertices5 => ref vertexArray2;
        internal ref dyhwg[] lineVertices3 => ref vertexArray3;
        internal ref SharpDX.Mathematics.Interop.RawVector2[] lineVertices2D => ref points;
        internal ref TextureUVBase triangleTextures => ref textureUV;
        internal ref float lineWeight => ref lineWidth;
        internal ref int textureID => ref textureId;

        // HDrawData names (points and textured rectangles).
        internal ref dyhwc m_ePrimitiveType => ref primitiveType;
        internal ref dyhxa[] m_Vertexes => ref vertexArray4;
        internal ref dyhwi[] m_Vertexes1 => ref vertexArray1;
        internal ref dyhwg[] m_Vertexes2 => ref vertexArray3;
        internal ref int m_iPrimitiveCount => ref textureId;
        internal ref TextureUVBase m_TextureMap => ref textureUV;

        // DrawDataBase3D names (2D data stored into vertex buffers).
        internal ref dyhwi[] Vertices2D3D => ref vertexArray1;
        internal ref DrawDataType DataType => ref type;
        /// <summary>
        /// The 2D form the hardware path of the shape makers keeps (X, Y, color and RHW).
        /// </summary>
        internal Vertex2D[] Vertices2D;
        /// <summary>
        /// Pre-transformed textured vertices with normals stored into a vertex buffer.
        /// </summary>
        internal VertexColoredTextureTransformed[] Vertices3D2;

        // DrawDataInternal names (annotations and point shapes).
        internal ref dyhwc PrimitiveType => ref primitiveType;
        internal ref dyhwc m_pointDataType => ref primitiveType;
        internal ref dyhwg[] DefaultVertices => ref vertexArray3;
        internal ref dyhwg[] m_allDotPointsDataUntransformed => ref vertexArray3;
        internal ref dyhwi[] ColoredVertices => ref vertexArray1;
        internal ref dyhwi[] m_allDotPointsData => ref vertexArray1;
        internal ref dyhxa[] m_allBitmapPointsData => ref vertexArray4;
        internal ref int m_BmpPointTexture => ref textureId;
        internal ref TextureUVBase m_BmpPointTV => ref textureUV;

        // DrawData_Internal names (trims before and after an X, highlighted triangles and intensity wireframes): the
        // untransformed vertices are vertexArray, the pre-transformed ones dynamicLineVertices (as the engine keeps
        // them with and without swuia), and the pre-transformed value vertices gradientVertexTripletArray.
        internal ref DrawDataType drawDataType => ref type;
        internal ref dyhwg[] vertexArray => ref vertexArray3;
        internal ref dyhwi[] dynamicLineVertices => ref vertexArray1;
        internal ref dyhwi[] gradientVertexTripletArray => ref vertexArray1;
        internal ref SharpDX.Mathematics.Interop.RawVector2[] vertices2D => ref points;
        internal ref int linePatternScale => ref patternFactor;

        // DrawData2D9 names (hit tests of 2D triangles).
        internal ref dyhwg[] vertices0 => ref vertexArray3;
        internal ref dyhwi[] vertices1 => ref vertexArray1;
        internal ref dyhxa[] vertices4 => ref vertexArray4;

        // DrawDataPerPoint names (the 2D point shapes that 3D point shapes are built from).
        internal ref dyhwi[] vertDataPerPoint => ref vertexArray1;
        internal ref dyhwf[] colordata => ref vertexArray2;
        internal ref dyhwg[] postransdata => ref vertexArray3;
        internal ref dyhxa[] DataPerPolygon => ref vertexArray4;
        internal ref DrawDataType DrawType => ref type;
        internal ref TextureUVBase Texture => ref textureUV;
        internal ref int TextureIndex => ref textureId;
    }

    partial class DxVertexBuffer
    {
        /// <summary>Releases the buffer.</summary>
        internal void xygss()
        {
            ReleaseBuffer();
        }
    }

    partial class DxIndexBuffer
    {
        /// <summary>Releases the buffer.</summary>
        internal void jtcms()
        {
            ReleaseBuffer();
        }
    }

    partial class BufferInfo
    {
        internal ref int uniqueDataSize => ref usedCount;
        internal ref int xpskw => ref allocatedSize;
        internal ref int xpskx => ref usedCount;
        internal ref int Length => ref allocatedSize;
        internal ref int Size => ref usedCount;
    }

    partial class DxTexture
    {
        /// <summary>
        /// How many draw data use the texture (the markers that share it).
        /// </summary>
        internal int UsageCount;
        internal void IncreaseUsageCount() { UsageCount++; }
        internal void DecreaseUsageCount() { UsageCount--; }

        internal ref Texture TextureMap => ref m_texture;
        internal ref Texture TextureRef => ref m_texture;
        internal ref RenderingEngine9.LRTexDispCB m_RemoveCallback => ref m_disposeCallback;
        internal ref Texture Texture => ref m_texture;
        internal ref Texture m_Texture => ref m_texture;
        internal ref Texture m_texDirect3D9 => ref m_texture;
        internal ref Texture d3dTexture => ref m_texture;
        internal ref Texture ndqdz => ref m_texture;
        internal ref Surface ndqea => ref m_surface;
        internal ref Surface m_surfRenderTarget => ref m_surface;
        internal ref Surface m_surfTargetLevel0 => ref m_auxSurface;
        internal ref Surface Surface => ref m_surface;
        internal ref Surface TextureSurface => ref m_auxSurface;
        internal ref Surface ndqeb => ref m_auxSurface;
    }

    static partial class ParallelSettings
    {
        public static ParallelOptions Options { get { return DefaultOptions; } }
        public static ParallelOptions ParallelOptions { get { return DefaultOptions; } }
        public static ParallelOptions parallelOptions { get { return DefaultOptions; } }
        public static ParallelOptions kokox { get { return DefaultOptions; } }
        /// <summary>
        /// Loops limited to eight threads.
        /// </summary>
        public static readonly ParallelOptions m_po8Threads = new ParallelOptions { MaxDegreeOfParallelism = 8 };
    }
}
