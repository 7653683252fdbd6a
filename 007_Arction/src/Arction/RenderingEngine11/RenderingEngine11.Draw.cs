// The engine's draw pipeline and device states, which the engine's files call (SetVerticesIfNeeded, SetInputLayout,
// ...) and which 006's engine base declares abstract (DrawWithDrawData, SetRenderState, the frame and buffer calls).
// A draw data's vertices go to a vertex buffer of its own (m_bufferInfo, with its indices in m_buffer0 and its
// per-instance offsets in m_buffer1) when they changed, and are drawn with the state the engine keeps.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.Mathematics.Interop;
using BlendOperation = SharpDX.Direct3D11.BlendOperation;
using BlendOption = SharpDX.Direct3D11.BlendOption;
using Buffer = SharpDX.Direct3D11.Buffer;
using FillMode = SharpDX.Direct3D11.FillMode;
using Cull = Arction.RenderingDefinitions.Cull;
using Matrix = SharpDX.Matrix;
using Result = SharpDX.Result;

namespace Arction.RenderingEngine11
{
    public partial class RenderingEngine11
    {
        #region Pipeline

        /// <summary>A buffer holding the array (vertices, indices or instance offsets) on the device.</summary>
        private tgkwq CreateFilledBuffer(Array data, BindFlags bindFlags)
        {
            int size = data.Length * Marshal.SizeOf(data.GetType().GetElementType());
            tgkwq buffer = new tgkwq(m_device, new BufferDescription(size, ResourceUsage.Default, bindFlags, CpuAccessFlags.None, ResourceOptionFlags.None, 0));
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                m_deviceContext.UpdateSubresource(new DataBox(handle.AddrOfPinnedObject()), buffer);
            }
            finally
            {
                handle.Free();
            }
            return buffer;
        }

        /// <summary>
        /// The draw data's vertices and indices go to its buffers when they changed (or have none yet): vertex count and
        /// stride from its vertex array, index count from its index array. With bind the buffers are set on the device.
        /// </summary>
        private void SetVerticesIfNeeded(ref DrawData11 dd, bool bind)
        {
            if (dd == null || m_device == null)
                return;
            if (dd.VertexDataDirty || dd.m_bufferInfo == null)
            {
                dd.GetGeometry(out Array vertices, out _, out Array indices, out _);
                DisposeItem(ref dd.m_bufferInfo);
                DisposeItem(ref dd.m_buffer0);
                dd.m_vertexCount = vertices == null ? 0 : vertices.Length;
                if (dd.m_vertexCount > 0)
                {
                    dd.m_vertexStride = Marshal.SizeOf(vertices.GetType().GetElementType());
                    dd.m_bufferInfo = CreateFilledBuffer(vertices, BindFlags.VertexBuffer);
                    dd.m_bufferInfo.iravi = dd.Name;
                }
                if (indices != null && indices.Length > 0)
                {
                    dd.m_buffer0 = CreateFilledBuffer(indices, BindFlags.IndexBuffer);
                    dd.m_parameterA = indices.Length;
                }
                dd.VertexDataDirty = false;
            }
            if (bind && dd.m_bufferInfo != null)
                SetVertexAndIndexBufferAndPrimitiveTopology(dd, true);
        }

        /// <summary>Sets the draw data's vertex buffer (and instance buffer), with bindIndices its index buffer, and its topology.</summary>
        private void SetVertexAndIndexBufferAndPrimitiveTopology(DrawData11 dd, bool bindIndices)
        {
            if (dd.m_buffer1 != null)
                m_deviceContext.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(dd.m_bufferInfo, dd.m_vertexStride, 0), new VertexBufferBinding(dd.m_buffer1, dd.m_parameterC, 0));
            else
                m_deviceContext.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(dd.m_bufferInfo, dd.m_vertexStride, 0));
            dd.m_bufferInfo.uoeuo();
            if (bindIndices && dd.m_buffer0 != null)
                m_deviceContext.InputAssembler.SetIndexBuffer(dd.m_buffer0, SharpDX.DXGI.Format.R32_UInt, 0);
            dd.GetGeometry(out _, out PrimitiveTopology topology, out _, out _);
            if (m_PrimitiveTopologyCache != topology)
            {
                m_deviceContext.InputAssembler.PrimitiveTopology = topology;
                m_PrimitiveTopologyCache = topology;
            }
        }

        /// <summary>The draw data's per-instance offsets go to its instance buffer (count in m_parameterB, stride in m_parameterC).</summary>
        private void drhlv(tgkww dd)
        {
            dd.GetGeometry(out _, out _, out _, out Array instances);
            DisposeItem(ref dd.m_buffer1);
            dd.m_parameterB = instances == null ? 0 : instances.Length;
            if (dd.m_parameterB > 0 && m_device != null)
            {
                dd.m_parameterC = Marshal.SizeOf(instances.GetType().GetElementType());
                dd.m_buffer1 = CreateFilledBuffer(instances, BindFlags.VertexBuffer);
            }
            dd.InstanceDataDirty = false;
        }

        /// <summary>
        /// The input layout the draw data's vertices are read with: the engine's 2D layout for flat vertices, its 3D line
        /// layout for positions with a color, its 3D polygon layout for positions with normals.
        /// </summary>
        private void SetInputLayout(ref DrawData11 dd)
        {
            dd.GetGeometry(out Array vertices, out _, out _, out _);
            int vectors = vertices == null ? 0 : Array.FindAll(vertices.GetType().GetElementType().GetFields(), f => f.FieldType == typeof(Vector3)).Length;
            dd.m_inputLayout = vectors == 0 ? m_pInputLayoutDefault : vectors == 1 ? m_inputLayout3D_lines : m_inputLayout_Polygon3DFromVS;
        }

        private void UpdateDrawData<T>(ref T dd, bool bind) where T : DrawData11
        {
            DrawData11 data = dd;
            SetVerticesIfNeeded(ref data, bind);
            if (data.InstanceDataDirty)
                drhlv(data);
        }

        private void UpdateDrawDataBuffers<T>(ref T dd, bool bind) where T : DrawData11 => UpdateDrawData(ref dd, bind);

        private void CompileDrawData2<T>(ref T dd, bool bind) where T : DrawData11 => UpdateDrawData(ref dd, bind);

        /// <summary>The instance offsets of instanced 3D points are their positions (m_coordsW); they go to the device with the instance data.</summary>
        private void CreateInstanceOffsets(DrawDataD3D11 dd)
        {
            dd.m_iInstanceCount = dd.m_coordsW == null ? 0 : dd.m_coordsW.Length;
            dd.InstanceDataDirty = true;
        }

        /// <summary>Instances without colors of their own take the color of the mesh's first vertex.</summary>
        private void CreateInstanceColors(ref DrawDataD3D11 dd)
        {
            if (dd.m_coordsW == null || (dd.m_pVertexColors != null && dd.m_pVertexColors.Length == dd.m_coordsW.Length))
                return;
            int color = dd.m_pVertexColors3D != null && dd.m_pVertexColors3D.Length > 0 ? dd.m_pVertexColors3D[0].m_iColor
                : dd.m_vertices != null && dd.m_vertices.Length > 0 ? dd.m_vertices[0].Color : ColorRD.White.ToArgb();
            dd.m_pVertexColors = new int[dd.m_coordsW.Length];
            for (int i = 0; i < dd.m_pVertexColors.Length; i++)
                dd.m_pVertexColors[i] = color;
        }

        /// <summary>Point sprites: the points as a point list; without a texture they are drawn with their vertex colors only.</summary>
        private void SetUpPointSpriteDrawData(ref DrawData11 dd, bool textured)
        {
            dd.TopologyType = PrimitiveTopology.PointList;
            if (!textured)
                dd.PerDrawFlags |= DrawData11.DrawFlags.PerVertexNoTexturing;
            dd.MarkVertexDataDirty();
        }

        public override void DrawWithDrawData(DrawData drawData)
        {
            DrawData11 dd = drawData as DrawData11;
            if (dd == null || m_device == null)
                return;
            SetVerticesIfNeeded(ref dd, false);
            if (dd.m_vertexCount == 0 || dd.m_bufferInfo == null)
                return;
            if (dd.InstanceDataDirty)
                drhlv(dd);
            if (dd.m_inputLayout == null || dd.m_inputLayout.IsDisposed)
                SetInputLayout(ref dd);
            if (m_VertexLayoutCache != dd.m_inputLayout)
            {
                m_deviceContext.InputAssembler.InputLayout = dd.m_inputLayout;
                m_VertexLayoutCache = dd.m_inputLayout;
            }
            SetVertexAndIndexBufferAndPrimitiveTopology(dd, true);
            SetTexture(0, dd.m_textureSlot);
            SetTransformData(1f, new PointFloat(0, 0), false, dd.m_vertexCount, dd.m_lineWidth);
            int instances = dd.m_buffer1 != null ? dd.m_parameterB : 0;
            if (dd.m_buffer0 != null && instances > 0)
                m_deviceContext.DrawIndexedInstanced(dd.m_parameterA, instances, 0, 0, 0);
            else if (dd.m_buffer0 != null)
                m_deviceContext.DrawIndexed(dd.m_parameterA, 0, 0);
            else if (instances > 0)
                m_deviceContext.DrawInstanced(dd.m_vertexCount, instances, 0, 0);
            else
                m_deviceContext.Draw(dd.m_vertexCount, 0);
        }

        #endregion

        #region Buffers kept by the caller

        /// <summary>The draw data's vertices in a buffer the caller keeps (the given one is replaced); the stride goes out.</summary>
        public override object StoreVertexBufferDataFromVertices(object vertexBuffer, DrawData drawData, bool isDynamic, out int vertexStrideSize)
        {
            vertexStrideSize = 0;
            DisposeItem(ref vertexBuffer);
            DrawData11 dd = drawData as DrawData11;
            if (dd == null || m_device == null)
                return null;
            dd.GetGeometry(out Array vertices, out _, out _, out _);
            if (vertices == null || vertices.Length == 0)
                return null;
            vertexStrideSize = Marshal.SizeOf(vertices.GetType().GetElementType());
            return CreateFilledBuffer(vertices, BindFlags.VertexBuffer);
        }

        public override object StoreVertexBufferDataFrom3DVertices(object vertexBuffer, DrawData drawData, bool isDynamic)
            => StoreVertexBufferDataFromVertices(vertexBuffer, drawData, isDynamic, out _);

        public override object StoreIndexBufferDataFromIndices(object indexBuffer, DrawData drawData, bool isDynamic)
        {
            DisposeItem(ref indexBuffer);
            DrawData11 dd = drawData as DrawData11;
            if (dd == null || m_device == null)
                return null;
            dd.GetGeometry(out _, out _, out Array indices, out _);
            return indices == null || indices.Length == 0 ? null : CreateFilledBuffer(indices, BindFlags.IndexBuffer);
        }

        /// <summary>Draws a kept vertex buffer (and index buffer) as the given topology; its counts come from the buffer sizes.</summary>
        private bool DrawKeptBuffers(object vertexBuffer, object indexBuffer, PrimitiveTopology topology, int vertexStrideSize)
        {
            Buffer vertices = vertexBuffer as Buffer;
            Buffer indices = indexBuffer as Buffer;
            if (vertices == null || m_deviceContext == null || vertexStrideSize <= 0)
                return false;
            m_deviceContext.InputAssembler.SetVertexBuffers(0, new VertexBufferBinding(vertices, vertexStrideSize, 0));
            m_deviceContext.InputAssembler.PrimitiveTopology = topology;
            m_PrimitiveTopologyCache = topology;
            if (indices != null)
            {
                m_deviceContext.InputAssembler.SetIndexBuffer(indices, SharpDX.DXGI.Format.R32_UInt, 0);
                m_deviceContext.DrawIndexed(indices.Description.SizeInBytes / 4, 0, 0);
            }
            else
                m_deviceContext.Draw(vertices.Description.SizeInBytes / vertexStrideSize, 0);
            return true;
        }

        private static PrimitiveTopology ToTopology(DrawDataType3D type)
        {
            switch (type)
            {
                case DrawDataType3D.TriangleStripPrimitives: return PrimitiveTopology.TriangleStrip;
                case DrawDataType3D.LineListPrimitives:
                case DrawDataType3D.LINE_LIST_POSITION:
                case DrawDataType3D.LINE_LIST_POSITION_COLOR: return PrimitiveTopology.LineList;
                case DrawDataType3D.LineStripPrimitives:
                case DrawDataType3D.LINE_STRIP_POSITION:
                case DrawDataType3D.LINE_STRIP_POSITION_COLOR: return PrimitiveTopology.LineStrip;
                case DrawDataType3D.Dots:
                case DrawDataType3D.DotsValue: return PrimitiveTopology.PointList;
                default: return PrimitiveTopology.TriangleList;
            }
        }

        public override bool DrawWithVertexAndIndexBufferData(object vertexBuffer, object indexBuffer, int type, int vertexStrideSize)
            => DrawKeptBuffers(vertexBuffer, indexBuffer, ToTopology((DrawDataType3D)type), vertexStrideSize);

        public override bool DrawWithVertexBufferData(object vertexBuffer, DrawData drawDataContainingType, int vertexStrideSize)
            => DrawKeptBuffers(vertexBuffer, null, ToTopology(Get3DDDType(drawDataContainingType)), vertexStrideSize);

        public override bool DrawWithVertexBufferData3D(object vertexBuffer, DrawDataType3D type)
        {
            Buffer vertices = vertexBuffer as Buffer;
            return vertices != null && DrawKeptBuffers(vertices, null, ToTopology(type), vertices.Description.StructureByteStride > 0 ? vertices.Description.StructureByteStride : 28);
        }

        public override bool DrawWithVertexAndIndexBufferData3D(DrawData drawData)
        {
            if (!(drawData is DrawData11) || m_device == null)
                return false;
            DrawWithDrawData(drawData);
            return true;
        }

        /// <summary>The 3D kind of the draw data, from its topology.</summary>
        public override DrawDataType3D Get3DDDType(object dd)
        {
            DrawData11 data = dd as DrawData11;
            if (data == null)
                return DrawDataType3D.TriangleList;
            data.GetGeometry(out _, out PrimitiveTopology topology, out _, out _);
            switch (topology)
            {
                case PrimitiveTopology.TriangleStrip: return DrawDataType3D.TriangleStrip;
                case PrimitiveTopology.LineList: return DrawDataType3D.LineList;
                case PrimitiveTopology.LineStrip: return DrawDataType3D.LineStrip;
                case PrimitiveTopology.PointList: return DrawDataType3D.Dots;
                default: return DrawDataType3D.TriangleList;
            }
        }

        #endregion

        #region States

        public override void SetRenderState(RenderState state, bool value) => SetRenderState(state, value ? 1 : 0);

        public override void SetRenderState(RenderState state, float value) => SetRenderState(state, (int)value);

        public override void SetRenderState<T>(RenderState state, T value) => SetRenderState(state, value.ToInt32(null));

        /// <summary>
        /// Sets a render state (values of Direct3D 9, which Direct3D 11 shares for the cull and fill modes, the blend
        /// options and operations) on the engine's rasterizer, depth, blend and shader settings.
        /// </summary>
        public override void SetRenderState(RenderState state, int value)
        {
            switch (state)
            {
                case RenderState.CullMode:
                    m_nCullMode = value;
                    kmkcd.CullMode = value == (int)Cull.Clockwise ? CullMode.Front : value == (int)Cull.CCW ? CullMode.Back : CullMode.None;
                    break;
                case RenderState.FillMode:
                    kmkcd.FillMode = value == (int)FillMode.Wireframe ? FillMode.Wireframe : FillMode.Solid;
                    break;
                case RenderState.AntialiasedLineEnable:
                    kmkcd.IsAntialiasedLineEnabled = kmkcd.IsMultisampleEnabled = value != 0;
                    break;
                case RenderState.ZEnable:
                case RenderState.ZWriteEnable:
                    // Enabling the Z-buffer enables its writes too (Direct3D 9's default); ZWriteEnable turns them alone.
                    m_bDepthWriteEnabled = value != 0;
                    if (state == RenderState.ZEnable)
                        m_bDepthTestEnabled = value != 0;
                    SetDepthState();
                    return;
                case RenderState.SpecularEnable:
                    kmkcl.SpecularIntensity = value != 0 ? 1f : 0f;
                    RefreshShaderSettings();
                    return;
                case RenderState.Lighting:
                    m_bLightingEnabled = value != 0;
                    return;
                case RenderState.ClipPlaneEnable:
                    m_bClipTestEnable = value != 0;
                    return;
                default:
                    SetBlendState(state, value);
                    return;
            }
            kmkdt = true;
            if (m_device != null)
                UpdateRasterizerState();
        }

        private void SetDepthState()
        {
            if (m_device == null)
                return;
            DepthStencilStateDescription depth = kmkbw != null ? kmkbw.Description : DepthStencilStateDescription.Default();
            depth.IsDepthEnabled = m_bDepthTestEnabled;
            depth.DepthWriteMask = m_bDepthWriteEnabled ? DepthWriteMask.All : DepthWriteMask.Zero;
            DisposeItem(ref kmkbw);
            kmkbw = new DepthStencilState(m_device, depth);
            m_deviceContext.OutputMerger.SetDepthStencilState(kmkbw, 0);
        }

        /// <summary>Blending states of render target 0; unset options take drhne's alpha-blending defaults.</summary>
        private void SetBlendState(RenderState state, int value)
        {
            if (m_blendStateDescription.RenderTarget == null)
                m_blendStateDescription = BlendStateDescription.Default();
            RenderTargetBlendDescription[] targets = m_blendStateDescription.RenderTarget;
            switch (state)
            {
                case RenderState.AlphaBlendEnable: m_bAlphaBlendEnabled = targets[0].IsBlendEnabled = value != 0; break;
                case RenderState.SeparateAlphaBlendEnable: m_blendStateDescription.IndependentBlendEnable = value != 0; break;
                case RenderState.SourceBlend: targets[0].SourceBlend = (BlendOption)value; break;
                case RenderState.DestinationBlend: targets[0].DestinationBlend = (BlendOption)value; break;
                case RenderState.BlendOperation: targets[0].BlendOperation = (BlendOperation)value; break;
                case RenderState.SourceBlendAlpha: targets[0].SourceAlphaBlend = (BlendOption)value; break;
                case RenderState.DestinationBlendAlpha: targets[0].DestinationAlphaBlend = (BlendOption)value; break;
                case RenderState.BlendOperationAlpha: targets[0].AlphaBlendOperation = (BlendOperation)value; break;
                default: return;
            }
            if (m_device == null)
                return;
            m_blendStateDescription = drhne(m_blendStateDescription);
            DisposeItem(ref kmkkz);
            kmkkz = new BlendState(m_device, m_blendStateDescription);
            m_deviceContext.OutputMerger.SetBlendState(kmkkz);
            kmkjt = kmkkz;
        }

        /// <summary>World, view or projection transform: the per-frame constants follow.</summary>
        public override void SetTransform(TransformState transformstate, Matrix matrix)
        {
            if (transformstate == TransformState.World)
                m_matrixWorld = m_worldMatrix = matrix;
            else if (transformstate == TransformState.View)
                m_matrixView = matrix;
            else
                m_matrixProj = matrix;
            if (transformstate != TransformState.World)
                m_viewAndProjectionMatrix = m_matrixView * m_matrixProj;
            if (m_device != null)
                SetConstantBufferPerFrame();
        }

        /// <summary>Uploads constants to a buffer of their size (created on first use) and binds it to the vertex and pixel shaders' slot.</summary>
        private void UploadConstants<T>(ref Buffer buffer, ref T constants, int slot) where T : struct
        {
            if (m_device == null)
                return;
            if (buffer == null)
            {
                int size = Utilities.SizeOf<T>();
                RoundUpConstantBufferSize(ref size);
                buffer = new Buffer(m_device, size, ResourceUsage.Default, BindFlags.ConstantBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
            }
            m_deviceContext.UpdateSubresource(ref constants, buffer);
            m_deviceContext.VertexShader.SetConstantBuffer(slot, buffer);
            m_deviceContext.PixelShader.SetConstantBuffer(slot, buffer);
        }

        /// <summary>The material's colors and shininess go to the shaders (slot 3).</summary>
        public override void SetMaterial(Material material)
        {
            m_material = material;
            MaterialConstants constants = new MaterialConstants
            {
                AmbientColor = RawColor4FromColor(material.m_ambientColor),
                DiffuseColor = RawColor4FromColor(material.m_diffuseColor),
                SpecularColor = RawColor4FromColor(material.m_specularColor),
                EmissiveColor = RawColor4FromColor(material.m_emissiveColor),
                Shininess = material.m_fSpecularPower
            };
            UploadConstants(ref m_bufferPerObject, ref constants, 3);
            m_bMaterialChanged = false;
        }

        /// <summary>The shader settings (colors, fog, light counts) go to the shaders (slot 2).</summary>
        private void RefreshShaderSettings() => UploadConstants(ref m_bufferPerEffect, ref kmkcl, 2);

        private void EnsureLightingEnabled()
        {
            m_bLightingEnabled = true;
        }

        /// <summary>Lighting is on while there are lights; the shader settings carry their counts.</summary>
        private void RebuildLightingCBufferAndEnableNeeded()
        {
            m_bLightingEnabled = kmkcl.dirLightCount + kmkcl.pointLightCount > 0;
            RefreshShaderSettings();
        }

        /// <summary>The clip planes go to the shaders (slot 9).</summary>
        private void SetupClipTest()
        {
            ClipPlaneVectors planes = kmkcm;
            UploadConstants(ref m_bufferClipPlanes, ref planes, 9);
        }

        /// <summary>The clip planes' constant buffer.</summary>
        private Buffer m_bufferClipPlanes;

        /// <summary>Per-series constants of the multi-series lines (slot 1).</summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SeriesConstants
        {
            public int m_iSeriesIndex;
            public float m_fHalfLineWidth;
            public float m_fVariation;
            public float m_fYAxisMax;
            public float m_fPointCount;
            private Vector3 m_padding;
        }

        private SeriesConstants cb1;

        /// <summary>
        /// The line width constants of the multi-series lines (slot 12 of the geometry shader): half the width and the
        /// pixel size, the per-series constant buffer made ready.
        /// </summary>
        private void PrepareLineMatsWithThickness(float lineWidth, bool startAtEnd)
        {
            if (m_device == null)
                return;
            if (m_pConstant1Buffer == null)
                m_pConstant1Buffer = new Buffer(m_device, Utilities.SizeOf<SeriesConstants>(), ResourceUsage.Default, BindFlags.ConstantBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
            FourFloatConstants thickness = new FourFloatConstants { X = lineWidth / 2, Y = 1f / m_iBackBufferW, Z = 1f / m_iBackBufferH, W = startAtEnd ? 1 : 0 };
            if (m_pConstant2Buffer == null)
                m_pConstant2Buffer = new Buffer(m_device, Utilities.SizeOf<FourFloatConstants>(), ResourceUsage.Default, BindFlags.ConstantBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
            m_deviceContext.UpdateSubresource(ref thickness, m_pConstant2Buffer);
        }

        /// <summary>Fills a constant buffer with an array, one 16-byte register an element; the buffer is made again only when
        /// the array's size changes.</summary>
        private void UploadConstantArray<T>(ref Buffer buffer, T[] data) where T : struct
        {
            if (buffer != null && buffer.Description.SizeInBytes == Utilities.SizeOf(data))
            {
                m_deviceContext.UpdateSubresource(data, buffer);
                return;
            }
            DisposeItem(ref buffer);
            buffer = Buffer.Create(m_device, BindFlags.ConstantBuffer, data);
        }

        /// <summary>The palette of value coloring: the values (one a 16-byte register) to slot 5 and the colors to slot 6 of the pixel shader.</summary>
        public override void UpdatePaletteBuffers(float[] values, int[] color)
        {
            if (m_device == null || values == null || color == null)
                return;
            RawVector4[] levels = Array.ConvertAll(values, v => new RawVector4(v, 0, 0, 0));
            RawColor4[] colors = Array.ConvertAll(color, c => RawColor4FromColor(ColorRD.FromArgb(c)));
            UploadConstantArray(ref m_paletteValueBuffer, levels);
            UploadConstantArray(ref m_paletteColorBuffer, colors);
            m_deviceContext.PixelShader.SetConstantBuffer(5, m_paletteValueBuffer);
            m_deviceContext.PixelShader.SetConstantBuffer(6, m_paletteColorBuffer);
        }

        private Buffer m_paletteValueBuffer, m_paletteColorBuffer;

        /// <summary>
        /// The multi-series lines' colors (slot 10) and offsets and factors (slot 11), one 16-byte register a series, to the
        /// vertex and geometry shaders, which read them at the series index of slot 1 (RenderMultiSeriesDrawData).
        /// </summary>
        public override void UpdateColorOffsetAndFactorConstantBuffers(ColorRD[] colors, float[][] aaOffsetsAndFactor)
        {
            if (m_device == null || colors == null || aaOffsetsAndFactor == null)
                return;
            RawVector4[] offsetsAndFactors = Array.ConvertAll(aaOffsetsAndFactor, f => new RawVector4(f[0], f[1], f[2], f[3]));
            UploadConstantArray(ref m_seriesColorBuffer, Array.ConvertAll(colors, RawColor4FromColor));
            UploadConstantArray(ref m_seriesOffsetAndFactorBuffer, offsetsAndFactors);
            m_deviceContext.VertexShader.SetConstantBuffers(10, m_seriesColorBuffer, m_seriesOffsetAndFactorBuffer);
            m_deviceContext.GeometryShader.SetConstantBuffers(10, m_seriesColorBuffer, m_seriesOffsetAndFactorBuffer);
        }

        private Buffer m_seriesColorBuffer, m_seriesOffsetAndFactorBuffer;

        /// <summary>The text's antialiasing follows the fonts quality; cached text images are redrawn with it.</summary>
        private void RecreateFragmentShaders()
        {
            UpdateTextRenderMode();
            if (m_textRenderTarget != null)
                m_textRenderTarget.TextAntialiasMode = DirectXUtility.ToTextAntialiasMode(m_fontsQuality);
            CleanUpCachedTextBuffers(true);
        }

        public override void EnableAntiAlias(bool enable)
        {
            m_AntiAliasState = enable ? AntialiasState.Enabled : AntialiasState.Disabled;
            SetRenderState(RenderState.AntialiasedLineEnable, enable);
        }

        /// <summary>A depth-stencil buffer for the auxiliary surface (the render target's size), bound with it.</summary>
        public override void EnableAuxDepthStencilSurface()
        {
            if (m_device == null)
                return;
            if (kmkhh == null)
                drhmj();
            m_deviceContext.OutputMerger.SetRenderTargets(kmkhi, kmkcx ?? kmkbo);
        }

        public override void SetVSync(bool vSync)
        {
            m_bVSync = vSync;
        }

        public override void SetRemoteDeskTopVendorId(int value)
        {
            m_iRemoteDeskTopVendorId = value;
        }

        public override int GetDirectX() => 11;

        /// <summary>Sampler states are read back from the engine's sampler once there is one.</summary>
        public override bool SupportGettingSamplerState() => kmkbx != null;

        /// <summary>
        /// A state of the engine's one sampler (the slot is ignored, as SetSamplerState does): the address modes carry the
        /// Direct3D 9 values SetSamplerState casts from, the filters are read from the combined filter's min, mag and mip
        /// bits; -1 with no sampler or for another state.
        /// </summary>
        public override int GetSamplerState(int slot, Arction.RenderingDefinitions.SamplerState ss)
        {
            if (kmkbx == null)
                return -1;
            SamplerStateDescription description = kmkbx.Description;
            int filter = (int)description.Filter;
            switch (ss)
            {
                case Arction.RenderingDefinitions.SamplerState.AddressU: return (int)description.AddressU;
                case Arction.RenderingDefinitions.SamplerState.AddressV: return (int)description.AddressV;
                case Arction.RenderingDefinitions.SamplerState.AddressW: return (int)description.AddressW;
                case Arction.RenderingDefinitions.SamplerState.MinFilter: return (int)((filter & 0x40) != 0 ? TextureFilter.Anisotropic : (filter & 0x10) != 0 ? TextureFilter.Linear : TextureFilter.Point);
                case Arction.RenderingDefinitions.SamplerState.MagFilter: return (int)((filter & 0x40) != 0 ? TextureFilter.Anisotropic : (filter & 0x4) != 0 ? TextureFilter.Linear : TextureFilter.Point);
                case Arction.RenderingDefinitions.SamplerState.MipFilter: return (int)((filter & 0x1) != 0 ? TextureFilter.Linear : TextureFilter.Point);
                default: return -1;
            }
        }

        /// <summary>32-bit indices.</summary>
        public override int IndexBufferMaxSize() => int.MaxValue;

        /// <summary>Stencil tests need a depth-stencil view bound with the target texture.</summary>
        public override bool StencilTestOnRenderTargetTextureNeedsDepthStencilSurface()
        {
            // Direct3D 11 tests the stencil only in a depth-stencil view bound with the target (no vendor exceptions as under Direct3D 9).
            return true;
        }

        public override Lazy<uint> MaxAntiAliasLevel() => new Lazy<uint>(drhra);

        public override Result GetDeviceState() => m_device == null ? new Result(-1) : m_device.DeviceRemovedReason;

        #endregion

        #region Frames and render targets

        public override bool IsReadyForDrawing()
        {
            if (m_device == null || kmkbo == null)
                return false;
            return !m_bIsWPFControl || (FrontBufferAvailable && m_d3dImageWPF != null);
        }

        /// <summary>A frame was drawn and presented since the last StartDrawingFrame.</summary>
        public override bool HasRenderedImage => m_bHasRenderedImage;

        private bool m_bHasRenderedImage;

        /// <summary>Starts a frame on the render target (with allowRenderTargetChanging, the auxiliary surface when in use).</summary>
        public override void StartDrawingFrame(bool allowRenderTargetChanging)
        {
            m_bHasRenderedImage = false;
            if (m_device == null)
                return;
            if (allowRenderTargetChanging && m_bUseAuxSurface && kmkct != null)
                drhlf(kmkct, false);
            else
                m_deviceContext.OutputMerger.SetRenderTargets(kmkhi, kmkbo);
            drhlr(m_iBackBufferW, m_iBackBufferH);
            drhjn();
        }

        /// <summary>Ends a frame: the text drawing is finished and, unless skipped, the swap chain presents it.</summary>
        public override EnumEndDrawingFrameResult EndDrawingFrame(bool skipPresent, bool errorState = false)
        {
            if (m_device == null)
                return EnumEndDrawingFrameResult.NoDevice;
            EndDraw();
            m_uiFrameCount++;
            m_fpsCounter?.Frame();
            if (m_device.DeviceRemovedReason.Failure)
                return EnumEndDrawingFrameResult.DeviceLost;
            if (m_swapChain != null && !skipPresent)
            {
                Result result = m_swapChain.Present(m_bVSync ? 1 : 0, SharpDX.DXGI.PresentFlags.None);
                if (result.Failure)
                {
                    m_lFrameCountFailed++;
                    return EnumEndDrawingFrameResult.OtherError;
                }
            }
            else
                m_deviceContext.Flush();
            m_bHasRenderedImage = !errorState;
            return EnumEndDrawingFrameResult.OK;
        }

        /// <summary>Direct3D 11 has no scene bracket: the commands queued so far are sent.</summary>
        public override void EndScene()
        {
            m_deviceContext?.Flush();
        }

        /// <summary>Closes the Direct2D drawing bracket the text drawing opened.</summary>
        public override void EndDraw()
        {
            if (m_bBeginAndEndDrawBracketsDirectly && m_renderTarget2D != null)
                m_renderTarget2D.EndDraw();
            m_bBeginAndEndDrawBracketsDirectly = false;
        }

        /// <summary>Hands the frame to the WPF image: its Direct3D 9 surface (shared with the render target) when there is one.</summary>
        public override void EndRenderWPF()
        {
            EndDraw();
            m_deviceContext?.Flush();
            if (m_d3dImageWPF == null || m_surface9 == null || !FrontBufferAvailable)
                return;
            m_d3dImageWPF.Lock();
            m_d3dImageWPF.SetBackBuffer(System.Windows.Interop.D3DResourceType.IDirect3DSurface9, m_surface9.NativePointer);
            m_d3dImageWPF.AddDirtyRect(new System.Windows.Int32Rect(0, 0, m_d3dImageWPF.PixelWidth, m_d3dImageWPF.PixelHeight));
            m_d3dImageWPF.Unlock();
        }

        /// <summary>The container index of the render target, with a reference for the caller.</summary>
        public override int GetRenderTarget()
        {
            m_TextureUVContainer.AddRef(kmkbs);
            return kmkbs;
        }

        /// <summary>Makes the container's texture the render target; with ReduceRefCount the caller's reference is given back.</summary>
        public override void SetRenderTarget(int index, ref int texture, bool ReduceRefCount = false)
        {
            tgkya renderTarget = m_TextureUVContainer.GetItem(texture) as tgkya;
            if (renderTarget != null && m_device != null)
                drhlg(renderTarget);
            if (ReduceRefCount)
                m_TextureUVContainer.DisposeItem(ref texture);
        }

        public override object GetDepthStencilSurface() => kmkhh;

        public override PointInt GetSurfaceSize(object surface)
        {
            Texture2D texture = surface as Texture2D ?? (surface as global::Texture11)?.texture;
            if (texture != null)
                return new PointInt(texture.Description.Width, texture.Description.Height);
            TextureUVBase textureUV = surface as TextureUVBase;
            return textureUV != null ? new PointInt(textureUV.Width, textureUV.Height) : new PointInt(0, 0);
        }

        #endregion
    }
}
