/*
 * Draws through a Direct3D 11 device context: it renders geometry into a stencil buffer to mask
 * later drawing, uploads per-frame, per-draw and sector-strip constant buffers, draws engine
 * meshes in fill and wireframe passes, and builds vertex data for point shapes. Several fields
 * mirror what is bound on the context (primitive topology, input layout, vertex, pixel and
 * geometry shaders, rasterizer state), and a set call is skipped when its mirror already matches,
 * so any code that binds these on the context must also update the matching field.
 * DrawDataAsStencil uploads per-draw constants through SetTransformData and, for thick line lists,
 * picks geometry shaders through SetWarpAndJointMeshGeoms, which may refresh the sector-strip
 * buffer through SetConstantsToD3D11Device. UpdatePointShapeDrawData only fills a DrawData11;
 * drawing happens later through the draw methods.
 */
#region

using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using Arction.DirectXInit;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using Buffer = SharpDX.Direct3D11.Buffer;
using Color = SharpDX.Color;
using FillMode = SharpDX.Direct3D11.FillMode;
using MapFlags = SharpDX.Direct3D11.MapFlags;
using Matrix = SharpDX.Matrix;
using Rectangle = SharpDX.Rectangle;
using RectangleD = System.Windows.Rect;
using ResourceUsage = SharpDX.Direct3D11.ResourceUsage;
using SamplerState = Arction.RenderingDefinitions.SamplerState;
using Vector3 = SharpDX.Vector3;

#endregion

namespace Arction.RenderingEngine11
{
    [Export(typeof(IRenderingEngine))]
    public partial class RenderingEngine11 : RenderingEngineBase, Arction.RenderingDefinitions.IDebugRE
    {
        #region Class methods overriden

        /// <summary>
        /// Writes the shape of drawData into a stencil buffer and leaves the context set up so that
        /// later draws pass the stencil test only where this shape was drawn. The steps run in
        /// order: make the stencil view match the depth buffer size, bind shaders and input state,
        /// draw with no color targets and no culling, then swap in a stencil-test state and restore
        /// render targets, culling, the pixel shader and the geometry shader. Inputs that are null
        /// or not a DrawData11 return with nothing changed.
        /// </summary>
        public override void DrawDataAsStencil(DrawData drawData)
        {
            // A null argument and a DrawData of another type are both ignored silently rather than
            // raising an error.
            if (drawData == null)
                return;

            var drawData11 = drawData as DrawData11;
            if (drawData11 == null)
                return;

            // create textureStencil when first needed or renderTarget has chandes in size
            if (m_textureStencil == null ||
                m_textureDepthBuffer.Description.Width != m_textureStencil.Description.Width ||
                m_textureDepthBuffer.Description.Height != m_textureStencil.Description.Height)
                CreateDSVStencil();

            // make sure depth/stencil state is such that it supports stencil
            var dssd = new DepthStencilStateDescription();
            // Starts from the previous draw-stencil description when one exists, otherwise from a
            // default description; either way depth writes are forced on and a new state is
            // created for each call, after disposing the old one so the device object is not
            // leaked.
            if (m_depthStencilStateDrawStencil != null)
                dssd = m_depthStencilStateDrawStencil.Description;
            if (dssd.DepthWriteMask != DepthWriteMask.All)
                dssd.DepthWriteMask = DepthWriteMask.All;
            DisposeItem(ref m_depthStencilStateDrawStencil);
            m_depthStencilStateDrawStencil = CreateDepthStencilState(DepthInfoType.drawZTestWrite, dssd);

            // An input layout that was never built, or was disposed, is rebuilt from the draw data
            // before it is compared with the cached layout below.
            if (drawData11.m_vertexLayout == null || drawData11.m_vertexLayout.IsDisposed)
                SetInputLayout(ref drawData11);

            // set primitive topology
            if (m_PrimitiveTopologyCache != drawData11.m_primitiveTopology)
            {
                m_pD3D11DeviceContext.InputAssembler.PrimitiveTopology = drawData11.m_primitiveTopology;
                m_PrimitiveTopologyCache = drawData11.m_primitiveTopology;
            }

            // set vertex layout
            if (m_VertexLayoutCache != drawData11.m_vertexLayout)
            {
                m_pD3D11DeviceContext.InputAssembler.InputLayout = drawData11.m_vertexLayout;
                m_VertexLayoutCache = drawData11.m_vertexLayout;
            }
            // Holds the pixel shader to restore after the stencil pass, because the pixel shader
            // is unbound for the pass itself.
            PixelShader psTextureCache = null;

            float fTextureMultiplier = 1f;
            // A non-negative texture id selects the textured vertex shader and reads the texture's
            // UV multiplier; a negative id keeps the multiplier at 1 and uses the standard vertex
            // shader.
            if (0 <= drawData11.m_textureID)
            {
                // A missing shader is treated as an internal error and thrown, since drawing
                // without a vertex shader cannot produce stencil coverage.
                if (m_vertexShaderSliceTexById == null)
                    throw new Exception(StringTableRE.tableInternalErrorInD11
     );
                if (m_VertexShaderCache != m_vertexShaderSliceTexById)
                {
                    m_pD3D11DeviceContext.VertexShader.Set(m_vertexShaderSliceTexById);
                    m_VertexShaderCache = m_vertexShaderSliceTexById;
                }
                // The multiplier comes from the TextureUV entry registered under this texture id
                // and is passed on to the per-draw constants by SetTransformData.
                fTextureMultiplier = (m_TextureUVContainer.GetItem(drawData11.m_textureID) as TextureUV).m_fMultiply;
                psTextureCache = m_psTextureCache;
            }
            else
            {
                if (m_vertexShaderStd == null)
                    throw new Exception(StringTableRE.tableInternalErrorInD11
     );
                if (m_VertexShaderCache != m_vertexShaderStd)
                {
                    m_pD3D11DeviceContext.VertexShader.Set(m_vertexShaderStd);
                    m_VertexShaderCache = m_vertexShaderStd;
                }
                psTextureCache = m_psTextureCache;
            }

            // With no pixel shader bound and no render targets bound further down, the draw only
            // rasterizes coverage; no color is produced.
            m_pD3D11DeviceContext.PixelShader.Set(null);
            m_psTextureCache = null;

            // Set vertices (if vertices changed)
            SetVerticesIfNeeded(ref drawData11, true);

            // Draw
            if (drawData11.m_vertexCount == 0)
                return;

            // A drawable vertex count with a zero vertex size or zero vertex mode means the draw
            // data was never filled in properly, so it is reported as an internal error instead of
            // drawing garbage.
            if (drawData11.m_vertexByteSize == 0 || drawData11.m_vertexMode == 0)
                throw new Exception(StringTableRE.tableInternalErrorInD11
);

            // Set vertex and index buffer and primitive topology
            SetVertexAndIndexBufferAndPrimitiveTopology(drawData11, true);

            // Culling is turned off for the stencil pass so triangles of either winding order mark
            // the stencil; the original mode is kept to rebuild the rasterizer state afterwards.
            var originalCullMode = m_RasterizerStateDescCache.CullMode;
            if (originalCullMode != CullMode.None)
            {
                m_RasterizerStateDescCache.CullMode = CullMode.None;
                DisposeItem(ref m_rasterizerStateCache);
                m_rasterizerStateCache = new RasterizerState(m_d3dDevice, m_RasterizerStateDescCache);
                m_pD3D11DeviceContext.Rasterizer.State = m_rasterizerStateCache; // set culling for CFW or CCFW vertex order
            }

            // don't write color, but do write stencil
            m_pD3D11DeviceContext.OutputMerger.SetRenderTargets(m_pDSVTextureStencil, new RenderTargetView[0]);
            // Reference value 1 is what the drawZTestWrite state writes into the stencil for each
            // covered pixel.
            m_pD3D11DeviceContext.OutputMerger.SetDepthStencilState(m_depthStencilStateDrawStencil, 1);
            bool isJointGeometryUsed = false;
            // draw pixels writing stencil for every pixel drawn
            PointFloat fTextureOffset;
            // The texture offset only applies to line topologies; triangles always get a zero
            // offset.
            if (drawData11.m_primitiveTopology == PrimitiveTopology.LineList ||
                drawData11.m_primitiveTopology == PrimitiveTopology.LineStrip)
                fTextureOffset = m_fTextureOffset;
            else
                fTextureOffset = new PointFloat(0, 0);
            // Only a line list wider than one pixel that has color vertices goes through the
            // geometry shader path; everything else is drawn as plain primitives with a line width
            // of 1.
            if (drawData11.m_primitiveTopology == PrimitiveTopology.LineList &&
                1f < drawData11.m_fLinewidth && drawData11.m_vertices != null &&
                drawData11.m_vertices.Length > 0)
            {
                //thick pattern defined line with FVF_COLORED vertices.
                bool isWarpMeshGeom = false;
                // Sets isJointGeometryUsed when the line mitering is joint or warp, which also
                // tells SetTransformData to bind the per-draw constants to the geometry shader.
                SetWarpAndJointMeshGeoms(drawData11, ref isJointGeometryUsed, ref isWarpMeshGeom);
                SetTransformData(fTextureMultiplier, fTextureOffset, isJointGeometryUsed, drawData11.m_vertexCount,
                    drawData11.m_fLinewidth, true);
            }
            else
            {
                // remove geometry shader if was in use
                if (m_geometryShader != null)
                {
                    // Unbinding here keeps a geometry shader left from an earlier thick-line draw
                    // from expanding these plain primitives.
                    m_pD3D11DeviceContext.GeometryShader.Set(null);
                    m_geometryShader = null;
                }
                SetTransformData(fTextureMultiplier, fTextureOffset, false, drawData11.m_vertexCount, 1.0f, true);
            }

            // draw, writing stencil for every pixel drawn
            if (drawData11.m_indexBuffer != null)
            {
                // Indices are read as 32-bit unsigned values starting at offset 0, and
                // m_indexCount of them are drawn.
                m_pD3D11DeviceContext.InputAssembler.SetIndexBuffer(drawData11.m_indexBuffer,
                    SharpDX.DXGI.Format.R32_UInt, 0);
                m_pD3D11DeviceContext.DrawIndexed(drawData11.m_indexCount, 0, 0);
            }
            else m_pD3D11DeviceContext.Draw(drawData11.m_vertexCount, 0);

            // rebind depth state so that stencil tests passes where refval is 1 (writes as 0) => draws only to stencil = 1.
            var dsd = m_depthStencilStateDrawStencil.Description;
            DisposeItem(ref m_depthStencilStateDrawStencil);
            m_depthStencilStateDrawStencil = CreateDepthStencilState(DepthInfoType.stencilTest, dsd);
            m_pD3D11DeviceContext.OutputMerger.SetDepthStencilState(m_depthStencilStateDrawStencil, 1);

            // reset render target views to normal
            m_pD3D11DeviceContext.OutputMerger.SetRenderTargets(m_pDSVTextureStencil, m_renderTargetViews);

            // reset cull mode to original
            if (originalCullMode != CullMode.None)
            {
                // Rebuilds the rasterizer state with the culling mode saved before the pass,
                // keeping the cached description and the bound state in agreement.
                m_RasterizerStateDescCache.CullMode = originalCullMode;
                DisposeItem(ref m_rasterizerStateCache);
                m_rasterizerStateCache = new RasterizerState(m_d3dDevice, m_RasterizerStateDescCache);
                m_pD3D11DeviceContext.Rasterizer.State = m_rasterizerStateCache; // set culling for CFW or CCFW vertex order
            }

            // reset pixel shader to original
            m_pD3D11DeviceContext.PixelShader.Set(psTextureCache);
            // The pixel shader cache field is set along with the context so that later cache
            // comparisons stay correct.
            m_psTextureCache = psTextureCache;

            // Removes the thick-line geometry shader after the pass so it does not stay bound for
            // ordinary draws.
            if (isJointGeometryUsed && m_geometryShader != null)
            {
                // remove geometry shader if was in use
                m_pD3D11DeviceContext.GeometryShader.Set(null);
                m_geometryShader = null;
            }
        }

        /// <summary>
        /// Picks the geometry and vertex shaders for a thick line list from its mitering mode and
        /// reports through both ref flags whether a geometry shader path was chosen. Joint mitering
        /// binds the joint-cut geometry shader; warp mitering binds one of two warp geometry
        /// shaders and ensures the sector-strip constants match the line width. Any other mitering
        /// value leaves the flags and the bound shaders unchanged.
        /// </summary>
        private void SetWarpAndJointMeshGeoms(DrawData11 drawData11, ref bool isJointMeshGeom,
            ref bool isWarpMeshGeom)
        {
            // Joint mitering uses the joint-cut geometry shader together with the Jc vertex
            // shader.
            if (drawData11.m_eLineJointMitering == LineJointMitering.joint)
            {
                isJointMeshGeom = true;
                isWarpMeshGeom = true;
                if (m_geometryShader != m_geometryShaderJointcut)
                {
                    m_pD3D11DeviceContext.GeometryShader.Set(m_geometryShaderJointcut);
                    m_geometryShader = m_geometryShaderJointcut;
                }
                // jointType == LineJointMitering.joint turns on warping in vertex shader.
                if (m_VertexShaderCache != m_vertexShaderJc)
                {
                    m_pD3D11DeviceContext.VertexShader.Set(m_vertexShaderJc);
                    m_VertexShaderCache = m_vertexShaderJc;
                }
            }
            else if (drawData11.m_eLineJointMitering == LineJointMitering.warp)
            {
                // jointType == LineJointMitering.warp turns on warping geometry shader
                isJointMeshGeom = true;
                isWarpMeshGeom = true;
                // A positive line width either rebuilds the sector-strip constants for the new
                // width, or, when the width matches the last one, just binds the existing buffer
                // to geometry shader slot 12, since SetConstantsToD3D11Device only binds it when
                // the sector-strip shader exists.
                if (0f < drawData11.m_fLinewidth)
                {
                    if (m_fLinestripPatternScale != drawData11.m_fLinewidth)
                        SetConstantsToD3D11Device(drawData11.m_fLinewidth);
                    else m_pD3D11DeviceContext.GeometryShader.SetConstantBuffer(12, m_bufferSectorStrip);
                }
                // The alternative flag chooses between the W and T warp geometry shaders; both
                // share the Jc vertex shader set below.
                if (m_alternativeTriangleQuadValue)
                {
                    if (m_geometryShader != m_geometryShaderW)
                    {
                        m_pD3D11DeviceContext.GeometryShader.Set(m_geometryShaderW);
                        m_geometryShader = m_geometryShaderW;
                    }
                }
                else if (m_geometryShader != m_geometryShaderT)
                {
                    m_pD3D11DeviceContext.GeometryShader.Set(m_geometryShaderT);
                    m_geometryShader = m_geometryShaderT;
                }
                if (m_VertexShaderCache != m_vertexShaderJc)
                {
                    m_pD3D11DeviceContext.VertexShader.Set(m_vertexShaderJc);
                    m_VertexShaderCache = m_vertexShaderJc;
                }
            }
        }

        /// <summary>
        /// Uploads the per-frame constants and binds them to slot 0 of the vertex and pixel
        /// shaders, and of the geometry shader when either sector-strip or circle-sector geometry
        /// shaders exist. The buffer is created on first use or after disposal.
        /// </summary>
        private void SetConstantBufferPerFrame()
        {
            if (m_constantBufferPerFrame == null || m_constantBufferPerFrame.IsDisposed)
                InitConstantBufferPerFrame();
            var perFrame = new ConstantBufferPerFrame();
            perFrame.m_viewProjection = m_viewAndProjectionMatrix;
            perFrame.m_eyePosition = m_eyePosition;
            // SharpDX uses row vectors, so world times view-projection applies the world transform
            // first.
            perFrame.m_worldViewProjection = m_worldMatrix * m_viewAndProjectionMatrix;
            // Stores reciprocal back buffer sizes so shaders can multiply instead of divide; an
            // 800 by 600 back buffer gives (0.00125, about 0.001667).
            perFrame.m_inverseBackBufferSize = new Vector2(1f / m_iBackBufferW, 1f / m_iBackBufferH);
            // The buffer is created with default usage, so it is filled with UpdateSubresource
            // rather than by mapping.
            m_pD3D11DeviceContext.UpdateSubresource(ref perFrame, m_constantBufferPerFrame);
            m_pD3D11DeviceContext.VertexShader.SetConstantBuffer(0, m_constantBufferPerFrame);
            m_pD3D11DeviceContext.PixelShader.SetConstantBuffer(0, m_constantBufferPerFrame);
            if (m_geometryShaderSectorStrip != null || m_geometryShaderCircleSector != null)
                m_pD3D11DeviceContext.GeometryShader.SetConstantBuffer(0, m_constantBufferPerFrame);
        }

        /// <summary>
        /// Set-only override; the stored flag is read elsewhere in the engine.
        /// </summary>
        public override bool ZoomRectEnabled
        {
            set { m_ZoomRectEnabled = value; }
        }

        /// <summary>
        /// Uploads the per-draw constants (texture multiplier, line pattern scale, pattern offset,
        /// pattern start flag and vertex count) to slot 1 of the pixel and vertex shaders, and of
        /// the geometry shader when geometryON is set. The upload and binding happen only when a
        /// value differs from the cached copy, so an unchanged call does nothing on the context.
        /// </summary>
        private void SetTransformData(float fMultiply, PointFloat fOffset, bool geometryON, int vertexCount,
            float lineWidth = 1.0f, bool geomPatternStartAtEnd = true)
        {
            //apply also ITransformData's vertex shader transformation settings and if needed further pixelshader settings.
            if (m_transformData == null || m_transformData.IsDisposed)
                InitTransformData();
            // Without a geometry shader the width is forced to 1, so the pattern scale stored
            // below is 0.5; with the geometry path a width of 3 gives a scale of 1.5.
            if (!geometryON) lineWidth = 1.0f;
            // Each field is compared with the value it would be set to, so a change in any one of
            // the six triggers a full upload.
            if (m_transformDataCache.m_textureMultiply != fMultiply ||
                m_transformDataCache.m_geometryPatternScale != lineWidth / 2 ||
                m_transformDataCache.m_geometryMultiplyXOffset != fOffset.X ||
                m_transformDataCache.m_geometryMultiplyYOffset != fOffset.Y ||
                m_transformDataCache.m_geometryPatternStartAtEnd != (geomPatternStartAtEnd ? 1 : 0) ||
                m_transformDataCache.m_vertexCount != vertexCount)
            {
                m_transformDataCache.m_textureMultiply = fMultiply;
                m_transformDataCache.m_geometryPatternScale = lineWidth / 2;
                m_transformDataCache.m_geometryMultiplyXOffset = fOffset.X;
                m_transformDataCache.m_geometryMultiplyYOffset = fOffset.Y;
                m_transformDataCache.m_geometryPatternStartAtEnd = geomPatternStartAtEnd ? 1 : 0;
                m_transformDataCache.m_vertexCount = vertexCount;

                // The whole cached struct is copied into the default-usage buffer, so the cache
                // always equals what the GPU last received.
                m_pD3D11DeviceContext.UpdateSubresource(ref m_transformDataCache, m_transformData);

                m_pD3D11DeviceContext.PixelShader.SetConstantBuffer(1, m_transformData);
                m_pD3D11DeviceContext.VertexShader.SetConstantBuffer(1, m_transformData);
                if (geometryON)
                    m_pD3D11DeviceContext.GeometryShader.SetConstantBuffer(1, m_transformData);
            }
        }

        /// <summary>
        /// Fills the sector-strip constant buffer with points on a circle and returns true, or
        /// returns false without work when the scale matches the last one and the buffer exists.
        /// The point count grows with the scale: 4 + 2 * (int)sqrt(2 * scale), capped at 32. For
        /// scale 8 that is 4 + 2 * 4 = 12 points of radius 4, spaced 30 degrees apart starting at
        /// (4, 0); for scale 200 the formula gives 44 and is capped to 32.
        /// </summary>
        private bool SetConstantsToD3D11Device(float fPatternScale, bool unitRadius = false)
        {
            if (m_fLinestripPatternScale == fPatternScale && m_bufferSectorStrip != null)
                return false;
            // The scale is remembered before the buffer is written so later calls with the same
            // width can skip the rebuild.
            m_fLinestripPatternScale = fPatternScale; //save
            var scale = fPatternScale / 2;
            var fBufferPixelTo2pi = 4 + 2 * (int)Math.Sqrt((double)(fPatternScale + fPatternScale));
            if (fBufferPixelTo2pi > 32) fBufferPixelTo2pi = 32; //let's not exceed 32 vertexes
            // With unitRadius the points lie on a circle of radius 1 regardless of the pattern
            // scale; only the point count still depends on the scale.
            if (unitRadius) scale = 1f;
            var vector2Circle = new Vector2(1, 0);
            var m_PSM = Matrix.Scaling(scale, scale, 0);
            //rotation matrix
            var m_PRM = Matrix.Identity;
            //Buffer for the rotations.
            var rotationArray
                = new Vector2[fBufferPixelTo2pi];
            // Each point is (1, 0) rotated by the previous step's angle and then scaled, since the
            // rotation matrix for index i is computed after point i is stored; point 0 therefore
            // uses the identity rotation.
            for (var i = 0; i < fBufferPixelTo2pi; i++)
            {
                rotationArray[i] = vector2Circle;
                rotationArray[i] = Vector2.TransformCoordinate(rotationArray[i], m_PRM * m_PSM);
                m_PRM = Matrix.RotationZ((i + 1) * 2 * (float)Math.PI / fBufferPixelTo2pi);
            }
            // The struct only gathers the values; the buffer is written field by field below, so
            // the written order, not the struct layout, decides the byte layout.
            var tG = new ConstantBuffer
            {
                vBufferAngle = rotationArray,
                iSectorsCount = fBufferPixelTo2pi,
                fBufferReserved =
                    new Vector3(1, 2, 3)
            };
            //buffer size in bytes as declared in tG.
            int tGSizeInBytes = 8 * fBufferPixelTo2pi + 4 + 3 * 4;
            // Direct3D 11 requires constant buffer sizes to be multiples of 16 bytes, and the size
            // passes through this helper before the buffer is created; for 12 points the raw size
            // is 96 + 16 = 112 bytes.
            GetSizeOfStructContainsOnlyValueTypes(ref tGSizeInBytes);
            //create buffer if is not created or if its not right size for this purpose.
            if (m_bufferSectorStrip == null || m_bufferSectorStrip.Description.SizeInBytes != tGSizeInBytes)
            {
                DisposeItem(ref m_bufferSectorStrip);
                // A dynamic buffer with CPU write access is used so it can be refilled by mapping
                // with WriteDiscard on every scale change.
                m_bufferSectorStrip = new Buffer(m_d3dDevice, tGSizeInBytes, ResourceUsage.Dynamic,
                    BindFlags.ConstantBuffer, CpuAccessFlags.Write, 0, tGSizeInBytes);
            }
            // Locking the device context keeps the map, write and unmap sequence from interleaving
            // with other code that locks the same context.
            lock (m_pD3D11DeviceContext)
            {
                //sets sector id:s - excluding first vertex - to constant buffer using CPU accessible resource.
                DataStream stream;
                m_pD3D11DeviceContext.MapSubresource(m_bufferSectorStrip, 0, MapMode.WriteDiscard,
                    MapFlags.None, out stream);
                // Byte layout: the point count as a 4-byte int, then 12 bytes of placeholder
                // vector, then the points as consecutive pairs of floats.
                stream.Write(tG.iSectorsCount); //using only first vertex for sectors count
                stream.Write(tG.fBufferReserved); //empty number 3d vector
                stream.WriteRange(tG.vBufferAngle);
                //Unlock stream
                m_pD3D11DeviceContext.UnmapSubresource(m_bufferSectorStrip, 0);
                //sets sector id:s - excluding first vertex - to constant buffer using GPU accessible resource.
                if (m_geometryShaderSectorStrip != null)
                    m_pD3D11DeviceContext.GeometryShader.SetConstantBuffer(12, m_bufferSectorStrip);
                // The stream is disposed after unmapping; it must not be written once the
                // subresource is unmapped.
                stream.Dispose();
                return true;
            }
        }

        /// <summary>
        /// Creates the per-frame constant buffer sized from ConstantBufferPerFrame, disposing any
        /// earlier buffer first so the device object is not leaked.
        /// </summary>
        private void InitConstantBufferPerFrame()
        {
            int iPerFrameSizeInBytes = Utilities.SizeOf<ConstantBufferPerFrame>();
            GetSizeOfStructContainsOnlyValueTypes(ref iPerFrameSizeInBytes);
            DisposeItem(ref m_constantBufferPerFrame);
            m_constantBufferPerFrame = new Buffer(m_d3dDevice, iPerFrameSizeInBytes, ResourceUsage.Default, BindFlags.ConstantBuffer,
                CpuAccessFlags.None, 0, iPerFrameSizeInBytes);
        }

        /// <summary>
        /// Creates the per-draw constant buffer that SetTransformData fills, sized from the
        /// marshalled size of ConstantBufferPerDraw.
        /// </summary>
        private void InitTransformData()
        {
            int iConstantsSizeInBytes = Marshal.SizeOf(typeof(ConstantBufferPerDraw));
            //buffer size in bytes is rounded up to next 16 bytes modulo.
            GetSizeOfStructContainsOnlyValueTypes(ref iConstantsSizeInBytes);
            DisposeItem(ref m_transformData);
            m_transformData = new Buffer(m_d3dDevice, iConstantsSizeInBytes, ResourceUsage.Default, BindFlags.ConstantBuffer,
                CpuAccessFlags.None, 0, iConstantsSizeInBytes);
        }

        #endregion

        #region Common funcs
        /// <summary>
        /// EngineMesh objects are drawn with themselves as both fill and wireframe list, both
        /// passes on, no culling, Gouraud shading and no highlight; any other object goes to
        /// DrawWithDrawData cast as DrawData, which is null for other types.
        /// </summary>
        public override void DrawMesh(object mesh)
        {
            if (mesh is EngineMesh)
            {
                DrawEngineMesh(mesh as EngineMesh, mesh as EngineMesh, true, true, Cull.None, ShadeMode.Gouraud, ColorRD.Empty);
            }
            else
            {
                DrawWithDrawData(mesh as DrawData);
            }
            return;
        }

        /// <summary>
        /// Draws a linked list of meshes in a fill pass and another list in a wireframe pass, each
        /// bracketed by render state changes that are reset afterwards. In the fill pass opaque
        /// meshes are drawn in list order and transparent ones are collected and drawn after them.
        /// Each mesh's material gets HighLightColor as its emissive color, which changes the mesh's
        /// material itself.
        /// </summary>
        public override void DrawEngineMesh(EngineMesh meshFill, EngineMesh meshWireframe, bool drawFill,
            bool drawWireframe, Cull cull, ShadeMode shadeMode, ColorRD HighLightColor)
        {
            bool blendingRelered = false;
            if (drawFill)
            {
                SetRenderState(RenderState.SpecularEnable, shadeMode != ShadeMode.Flat);
                this.SetRenderState(RenderState.CullMode, cull);
                SetRenderState(RenderState.ZEnable, true);
                SetSamplerState(0, SamplerState.AddressU, TextureAddress.Wrap);
                SetSamplerState(0, SamplerState.AddressV, TextureAddress.Wrap);
                // When m_hideObj is set, PrepareRenderStateChanges is called after each group of
                // state changes.
                if (this.m_hideObj)
                {
                    PrepareRenderStateChanges();
                }
                List<EngineMesh> AlphaModels = new List<EngineMesh>();
                for (var mesh = meshFill; mesh != null; mesh = mesh.Next)
                {
                    var drawData = mesh.DrawData as DrawData11;
                    // A mesh with a material texture but no texture id gets one created on first
                    // draw and stored on its draw data, so later draws reuse it.
                    if (mesh.Material.texture != null && drawData.m_textureID < 0)
                        drawData.m_textureID =
                            CreateTexture(mesh.Material.texture, 0xff);
                    // Transparent meshes are deferred so they are drawn over the opaque ones
                    // already in the depth buffer; the flag also changes how the wireframe pass
                    // sets culling and depth.
                    if (mesh.HasTransparentColors)
                    {
                        blendingRelered = true;
                        AlphaModels.Add(mesh);
                    }
                    else
                    {
                        mesh.Material.material.m_emissiveColor = HighLightColor;
                        SetMaterial(mesh.Material.material);
                        SetTexture(0, drawData.m_textureID);
                        DrawWithDrawData(mesh.DrawData);
                    }
                }

                foreach (var mesh in AlphaModels)
                {
                    mesh.Material.material.m_emissiveColor = HighLightColor;
                    SetMaterial(mesh.Material.material);
                    var drawData = mesh.DrawData as DrawData11;
                    SetTexture(0, drawData.m_textureID);
                    DrawWithDrawData(mesh.DrawData);
                }
                // After the fill pass, culling, texture, specular and depth test are reset so
                // state does not leak into the wireframe pass or later draws.
                this.SetRenderState(RenderState.CullMode, Cull.None);
                SetTexture(0, -1);
                SetRenderState(RenderState.SpecularEnable, false);
                SetRenderState(RenderState.ZEnable, false);
                if (this.m_hideObj)
                {
                    PrepareRenderStateChanges();
                }
            }
            //
            if (drawWireframe)
            {
                SetRenderState(RenderState.SpecularEnable, false);
                SetRenderState(RenderState.ZEnable, true);
                this.SetRenderState(RenderState.FillMode, FillMode.Wireframe);
                // When no fill was drawn or transparency was seen, culling is disabled, and depth
                // testing is off if transparent meshes were drawn; otherwise the wireframe uses
                // the caller's culling.
                if (!drawFill | blendingRelered)
                {
                    this.SetRenderState(RenderState.CullMode, Cull.None);
                    SetRenderState(RenderState.ZEnable, !blendingRelered);
                }
                else
                {
                    this.SetRenderState(RenderState.CullMode, cull);
                }
                if (this.m_hideObj)
                {
                    PrepareRenderStateChanges();
                }

                for (var mesh = meshWireframe; mesh != null; mesh = mesh.Next)
                {
                    var drawData = mesh.DrawData as DrawData11;
                    mesh.Material.material.m_emissiveColor = HighLightColor;
                    SetMaterial(mesh.Material.material);
                    SetTexture(0, drawData.m_textureID);
                    DrawWithDrawData(mesh.DrawData);
                }
                // Fill mode is restored to solid, since the wireframe mode would otherwise apply
                // to every later draw.
                this.SetRenderState(RenderState.FillMode, FillMode.Solid);
                SetRenderState(RenderState.ZEnable, false);
                SetRenderState(RenderState.SpecularEnable, false);
                if (this.m_hideObj)
                {
                    PrepareRenderStateChanges();
                }
            }
        }


        /// <summary>
        /// Builds or updates the vertex data for one point shape at (x, y) and stores it back in
        /// dd. A pure position change only offsets the existing data by the difference from the
        /// stored position. A texture rectangle gets float vertices bound to a texture; other
        /// shapes get color vertices from their triangulation helper, reusing the old vertex array
        /// when its length matches.
        /// </summary>
        public override void UpdatePointShapeDrawData(ref DrawData dd, int x, int y, PointShapeData pointShapeData)
        {
            if (dd is DrawData11 && pointShapeData.OnlyPositionChanged)
            {
                // The offset is the new position minus the stored position; moving from (10, 20)
                // to (15, 18) passes (5, -2).
                PointShapeOnlyPositionChanged(dd as DrawData11, x - pointShapeData.position2D.X, y - pointShapeData.position2D.Y);
                return;
            }
            var shape = pointShapeData.shape;
            var textureID = pointShapeData.textureID;
            var antialising = pointShapeData.antialiasing;
            var width = pointShapeData.width;
            var height = pointShapeData.height;
            var color0 = pointShapeData.color1;
            var color1 = pointShapeData.color2;
            var color2 = pointShapeData.color3;
            var gradientFillPoint = pointShapeData.gradientFillPoint;
            var gradientFillDirection = pointShapeData.gradientDirection;
            var borderWidth = pointShapeData.borderWidth;
            var colorBorderValue = pointShapeData.colorBorder;
            var pointshapeAngleValue = pointShapeData.angle;
            var colorBitmapTintArg = pointShapeData.colorBitmapTint;
            var bodyThickness = pointShapeData.bodyThickness;

            var texutureUV = m_TextureUVContainer.GetItem(textureID) as TextureUV;
            if (shape == Shape.textureRectangle)
            {
                // A texture rectangle without a valid texture id disposes the draw data and leaves
                // dd null.
                if (textureID < 0)
                {
                    DrawData.DisposeAndNull(ref dd);
                    return;
                }
                var vert = PrimitiveVerticesCreatePlain(new PointFloat(x, y), width, height, borderWidth,
                    pointshapeAngleValue, colorBitmapTintArg);

                var drawData = dd as DrawData11;
                if (drawData != null)
                {
                    // Any previous draw data is disposed, so a fresh DrawData11 is built below on
                    // every call for this shape.
                    drawData.Dispose(); //old reference is dropped because of clearing textureID
                    drawData = null;
                }

                //not an else if. same condition is checked, if variable is changed in condition met earlier
                if (drawData == null)
                {
                    drawData = new DrawData11(this);
                    drawData.m_textureID = textureID;
                    // The new draw data takes one reference on the texture; disposal of the draw
                    // data is expected to release it.
                    m_TextureUVContainer.AddRef(textureID, 1); //increase ref count
                }
                else if (drawData.m_textureID != textureID)
                {
                    m_TextureUVContainer.DisposeItem(drawData.m_textureID); //decrease ref count
                    drawData.m_textureID = textureID;
                    m_TextureUVContainer.AddRef(textureID, 1); //increase ref count
                }
                drawData.m_primitiveTopology = PrimitiveTopology.TriangleList;
                drawData.m_verticesFloat = vert;
                drawData.m_vertices = null;
                drawData.m_vertexCount = vert.Length;
                // 20-byte float vertices, as opposed to the 12-byte color vertices used for the
                // other shapes.
                drawData.m_vertexByteSize = 20;
                drawData.m_vertexMode = DrawData11.VertexMode.positionTextureBorderColorData;
                // Marks the vertices for upload; SetVerticesIfNeeded sends them to the GPU on the
                // next draw.
                drawData.MarkVertexDataDirty();
                dd = drawData;
            }
            else
            {
                PositionColorVertex[] pointFF = null;
                // Border triangulation uses the full outer size, the body size plus the border on
                // both sides; a width of 10 with a border of 2 gives 14.
                float fSquarePositionX2 = width + 2 * borderWidth;
                float fSquarePositionY2 = height + 2 * borderWidth;
                GradientFillPoint gradientFillPointTest = gradientFillPoint;
                var drawData11 = dd as DrawData11;
                // Color-vertex shapes use no texture, so an existing texture held by the draw data
                // is released first.
                if (drawData11 != null && 0 <= drawData11.m_textureID)
                    drawData11.DisposeTextures();
                switch (shape)
                {
                    case Shape.circle:
                        if (borderWidth > 0)
                        {
                            Vector2[] w2v;
                            // The border triangulation also returns w2v, which the fill
                            // triangulation then uses so that fill and border line up.
                            var circlePoints = TriangulateSector(new PointFloat(x, y), texutureUV, antialising,
                                fSquarePositionX2, fSquarePositionY2, borderWidth, pointshapeAngleValue, out w2v,
                                colorBorderValue);
                            // The array holds the fill in the first iCount entries, three per
                            // element of w2v, followed by the border points.
                            int iCount = w2v.Length * 3; //3 vertexes makes a triangle => 
                            // Reusing the old array when its length matches avoids an allocation
                            // but overwrites the vertices already stored in the draw data.
                            if (drawData11 != null && drawData11.m_vertices != null &&
                                drawData11.m_vertices.Length == iCount + circlePoints.Length)
                                pointFF = drawData11.m_vertices;
                            else pointFF = new PositionColorVertex[iCount + circlePoints.Length];
                            TriangulateCircleList(new PointFloat(x, y), texutureUV, antialising, width, height,
                                borderWidth, pointshapeAngleValue, w2v, ref pointFF, color0, color1, gradientFillPointTest
                                );
                            for (int i4 = 0; i4 < circlePoints.Length; i4++)
                            {
                                pointFF[iCount + i4].X = circlePoints[i4].X;
                                pointFF[iCount + i4].Y = circlePoints[i4].Y;
                                pointFF[iCount + i4].Color = circlePoints[i4].Color;
                            }
                        }
                        else
                        {
                            pointFF = PrimitiveVerticesForCircle(new PointFloat(x, y), texutureUV, antialising,
                                width, height, borderWidth, pointshapeAngleValue, color0, color1,
                                gradientFillPointTest);
                        }
                        break;
                    case Shape.triangle:
                        if (borderWidth > 0)
                        {
                            Vector2[] w2v;
                            var trianglePoints = TriangulateTriangleBorder(new PointFloat(x, y), shape, texutureUV, antialising,
                                fSquarePositionX2, fSquarePositionY2, borderWidth, pointshapeAngleValue, out w2v,
                                colorBorderValue);
                            var rectanglePoints = TriangulateTriangleFill(new PointFloat(x, y), shape, texutureUV, antialising, width,
                                height, borderWidth, pointshapeAngleValue, w2v, color0, color1, gradientFillPointTest,
                                gradientFillDirection);
                            // For bordered triangles and stars the fill vertices come first and
                            // the border vertices are appended, so the border is drawn over the
                            // fill.
                            int iCount = rectanglePoints.Length;
                            if (drawData11 != null && drawData11.m_vertices != null &&
                                drawData11.m_vertices.Length == iCount + trianglePoints.Length)
                                pointFF = drawData11.m_vertices;
                            else pointFF = new PositionColorVertex[iCount + trianglePoints.Length];
                            for (int i4 = 0; i4 < iCount; i4++)
                            {
                                pointFF[i4].X = rectanglePoints[i4].X;
                                pointFF[i4].Y = rectanglePoints[i4].Y;
                                pointFF[i4].Color = rectanglePoints[i4].Color;
                            }
                            for (int i5 = 0; i5 < trianglePoints.Length; i5++)
                            {
                                pointFF[iCount + i5].X = trianglePoints[i5].X;
                                pointFF[iCount + i5].Y = trianglePoints[i5].Y;
                                pointFF[iCount + i5].Color = trianglePoints[i5].Color;
                            }
                        }
                        else
                        {
                            pointFF = PrimitiveVerticesForTriangle(new PointFloat(x, y), texutureUV, antialising, width, height, borderWidth,
                                pointshapeAngleValue, color0, color1, gradientFillPointTest, gradientFillDirection);
                        }
                        break;
                    case Shape.star:
                        if (borderWidth > 0)
                        {
                            Vector2[] w2v;
                            var starPoints = TriangulateStarBorder(new PointFloat(x, y), shape, texutureUV, antialising,
                                fSquarePositionX2, fSquarePositionY2, borderWidth, pointshapeAngleValue, out w2v,
                                colorBorderValue);
                            var rectanglePoints = TriangulateStarFill(new PointFloat(x, y), shape, texutureUV, antialising, width,
                                height, borderWidth, pointshapeAngleValue, w2v, color0, color1, gradientFillPointTest,
                                gradientFillDirection);
                            int iCount = rectanglePoints.Length;
                            if (drawData11 != null && drawData11.m_vertices != null &&
                                drawData11.m_vertices.Length == iCount + starPoints.Length)
                                pointFF = drawData11.m_vertices;
                            else pointFF = new PositionColorVertex[iCount + starPoints.Length];
                            for (int i4 = 0; i4 < iCount; i4++)
                            {
                                pointFF[i4].X = rectanglePoints[i4].X;
                                pointFF[i4].Y = rectanglePoints[i4].Y;
                                pointFF[i4].Color = rectanglePoints[i4].Color;
                            }
                            for (int i5 = 0; i5 < starPoints.Length; i5++)
                            {
                                pointFF[iCount + i5].X = starPoints[i5].X;
                                pointFF[iCount + i5].Y = starPoints[i5].Y;
                                pointFF[iCount + i5].Color = starPoints[i5].Color;
                            }
                        }
                        else
                        {
                            pointFF = PrimitiveVerticesForStar(new PointFloat(x, y), shape, texutureUV, antialising, width, height,
                                borderWidth, pointshapeAngleValue, color0, color1, gradientFillPointTest,
                                gradientFillDirection);
                        }
                        break;
                    case Shape.cross:
                        // Crosses are always built by one helper that takes border and body
                        // thickness itself, so there is no separate border branch.
                        var crossPoints = TriangulateCrossList(new PointFloat(x, y), width, height,
                            pointshapeAngleValue,
                            borderWidth, shape, gradientFillPointTest, color0, color1, color2, colorBorderValue,
                            bodyThickness);
                        int i10 = crossPoints.Length;
                        if (drawData11 != null && drawData11.m_vertices != null &&
                            drawData11.m_vertices.Length == i10)
                            pointFF = drawData11.m_vertices;
                        else pointFF = new PositionColorVertex[i10];
                        for (int i11 = 0; i11 < i10; i11++)
                        {
                            pointFF[i11].X = crossPoints[i11].X;
                            pointFF[i11].Y = crossPoints[i11].Y;
                            pointFF[i11].Color = crossPoints[i11].Color;
                        }

                        break;
                    case Shape.rectangle:
                        pointFF = PrimitiveVerticesForRectangle(new PointFloat(x, y), shape, antialising, width, height, borderWidth,
                            colorBorderValue,
                            pointshapeAngleValue, color0, color1, gradientFillPointTest);

                        break;
                    case Shape.topleftFlag:
                    case Shape.toprightFlag:
                        // Both flag corners share one helper, which receives the shape to tell
                        // them apart and takes its colors as ArgbColorArray.
                        var flags = TriangulateFlagList(new PointFloat(x, y), shape, width, height, borderWidth,
                            pointshapeAngleValue, (ArgbColorArray)color0, (ArgbColorArray)color1,
                            (ArgbColorArray)color2, (ArgbColorArray)colorBorderValue, bodyThickness);
                        if (drawData11 != null && drawData11.m_vertices != null &&
                            drawData11.m_vertices.Length == flags.Length)
                            pointFF = drawData11.m_vertices;
                        else pointFF = new PositionColorVertex[flags.Length];
                        for (int i1 = 0; i1 < flags.Length; i1++)
                        {
                            pointFF[i1].X = flags[i1].X;
                            pointFF[i1].Y = flags[i1].Y;
                            pointFF[i1].Color = flags[i1].Color;
                        }
                        break;
                    case Shape.hProps:
                        pointFF = PrimitiveVerticesHProps(new PointFloat(x, y), shape, width, height,
                            pointshapeAngleValue,
                            color0);
                        break;
                    case Shape.hPropsGapCenter:
                        pointFF = PrimitiveVerticesHPropsGapCenter(new PointFloat(x, y), shape, width, height,
                            pointshapeAngleValue, color0);
                        break;
                    case Shape.vProps:
                        pointFF = PrimitiveVerticesVProps(new PointFloat(x, y), shape, width, height, pointshapeAngleValue,
                            color0);
                        break;
                    case Shape.hPropGapUpperLeft:
                        pointFF = PrimitiveVerticesHPropGapUpperLeft(new PointFloat(x, y), shape, width, height,
                            pointshapeAngleValue,
                            color0);
                        break;
                    case Shape.hPropGapUpperRight:
                        pointFF = PrimitiveVerticesHPropGapUpperRight(new PointFloat(x, y), shape, width, height,
                            pointshapeAngleValue,
                            color0);
                        break;
                    case Shape.hPropGapLowerRight:
                        pointFF = PrimitiveVerticesHPropGapLowerRight(new PointFloat(x, y), shape, width, height,
                            pointshapeAngleValue,
                            color0);
                        break;
                    case Shape.hPropGapLowerLeft:
                        pointFF = PrimitiveVerticesHPropGapLowerLeft(new PointFloat(x, y), shape, width, height,
                            pointshapeAngleValue,
                            color0);
                        break;
                }

                // If no vertices were produced, for example for a shape not handled above, dd is
                // left as it was.
                if (pointFF != null && pointFF.Length != 0)
                {
                    if (drawData11 == null)
                        drawData11 = new DrawData11(this);
                    // Shapes that come at or before hPropGapLowerLeft in the Shape enum are drawn
                    // as line lists; the others as triangle lists.
                    if (shape <= Shape.hPropGapLowerLeft) //0-6 are lines.
                    {
                        drawData11.m_primitiveTopology = PrimitiveTopology.LineList;
                    }
                    else
                    {
                        drawData11.m_primitiveTopology = PrimitiveTopology.TriangleList;
                    }
                    // Clearing the float vertices ensures the color vertex array is the only
                    // vertex source for this draw data.
                    drawData11.m_verticesFloat = null; //old float verticeis are replaced by fixed ones
                    drawData11.m_vertices = pointFF;
                    drawData11.m_vertexCount = pointFF.Length;
                    drawData11.m_vertexByteSize = 12;
                    drawData11.m_vertexMode = DrawData11.VertexMode.positionColorData;
                    drawData11.MarkVertexDataDirty();

                    // The input layout is rebuilt because the vertex format may have changed from
                    // float to color vertices.
                    SetInputLayout(ref drawData11);
                    dd = drawData11;
                }
            }
        }
        #endregion
    }
}
