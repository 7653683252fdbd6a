// The engine's Direct3D 11 device and render targets, which the source does not create: written from the fields and
// the callers (Initialize, the render target helpers the engine's files call, the depth and stencil buffers). The
// device is created the plainest way the fields imply (SharpDX.Direct3D11.Device on the chosen driver, its immediate
// context, a swap chain on a window or a render target texture for the WPF image). Creating it needs the native
// d3d11 host; where that is missing the device creation throws and Initialize reports the failure.
using System;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.Mathematics.Interop;
using Device = SharpDX.Direct3D11.Device;
using MessageSeverity = Arction.RenderingDefinitions.MessageSeverity;
using SamplerState = SharpDX.Direct3D11.SamplerState;

namespace Arction.RenderingEngine11
{
    public partial class RenderingEngine11
    {
        /// <summary>
        /// Creates the device for the control (a WinForms control gets a swap chain on its window, a WPF control a render
        /// target texture), its render target and depth buffer, and Direct2D/DirectWrite for the text. Returns false,
        /// keeping the exception, when any of it fails.
        /// </summary>
        public override bool Initialize(object parentControl, EngineInitSettings initSettings)
        {
            base.Initialize(parentControl, initSettings);
            kmkdk = parentControl;
            m_bIsWPFControl = initSettings.wpfControl;
            m_bDesignMode = initSettings.designMode;
            m_bInHeadlessMode = initSettings.HeadlessMode;
            kmkdi = initSettings.gpuPreference;
            kmkdh = initSettings.deviceType == Arction.RenderingDefinitions.DeviceType.Hardware;
            m_bForceRecreateDeviceOnResize = initSettings.forceDeviceCreateOnResize;
            m_uiAntiAliasFactor = initSettings.antiAliasFactor;
            m_bVSync = initSettings.waitForVSync;
            m_fontsQuality = initSettings.fontQuality;
            kmklt = initSettings.D2DEnabled;
            m_parentHandle = initSettings.ParentHandle;
            m_iBackBufferW = Math.Max(1, (int)initSettings.Width);
            m_iBackBufferH = Math.Max(1, (int)initSettings.Height);
            try
            {
                m_device = new Device(kmkdh ? DriverType.Hardware : DriverType.Warp, DeviceCreationFlags.BgraSupport, FEATURE_LEVELS);
                m_deviceContext = m_device.ImmediateContext;
                m_featureLevel = m_device.FeatureLevel;
                m_resourceFactory = new GpuResourceFactory(this);
                kmkcp = Format.B8G8R8A8_UNorm;
                Control control = parentControl as Control;
                if (control != null && !m_bIsWPFControl && !m_bInHeadlessMode)
                {
                    m_parentHandle = control.Handle;
                    SetUpInitialResources(RebuildStateBlocks(m_iBackBufferW, m_iBackBufferH));
                }
                else
                {
                    BeginRenderWPF(m_iBackBufferW, m_iBackBufferH);
                    SetUpInitialResources(kmkcr);
                }
                CreatePrimaryDepthSurface();
                drhqo();
                m_bDeviceCreated = m_bIsInitialized = true;
                OnDeviceCreated(EventArgs.Empty);
                return true;
            }
            catch (Exception ex)
            {
                m_InitException.Add(ex);
                EmitEngineMessage(MessageSeverity.Error, EngineMessageType.Initialization, "DirectX 11 device creation failed",
                    ex.ToString(), this, this, DateTime.Now);
                drhmm();
                DisposeItem(ref m_swapChain);
                DisposeItem(ref m_deviceContext);
                DisposeItem(ref m_device);
                m_bDeviceCreated = m_bIsInitialized = false;
                return false;
            }
        }

        /// <summary>
        /// The back buffer of the given size: that of the swap chain on the control's window (created on first use), or
        /// without a window a render target texture.
        /// </summary>
        private Texture2D RebuildStateBlocks(int width, int height)
        {
            if (m_parentHandle == IntPtr.Zero || m_bHeadless)
                return drhlq(width, height);
            if (m_swapChain == null)
            {
                if (m_factoryDXGI == null)
                    m_factoryDXGI = new SharpDX.DXGI.Factory1();
                SwapChainDescription description = new SwapChainDescription
                {
                    BufferCount = 1,
                    ModeDescription = new ModeDescription(width, height, new Rational(60, 1), kmkcp),
                    IsWindowed = true,
                    OutputHandle = m_parentHandle,
                    SampleDescription = new SampleDescription(1, 0),
                    SwapEffect = SwapEffect.Discard,
                    Usage = Usage.RenderTargetOutput,
                    Flags = c_swapChainFlags
                };
                m_swapChain = new SwapChain(m_factoryDXGI, m_device, description);
            }
            return m_swapChain.GetBackBuffer<Texture2D>(0);
        }

        /// <summary>Makes the back buffer the render target and sets the default states and constants on the device.</summary>
        private void SetUpInitialResources(Texture2D backBuffer)
        {
            if (!ReferenceEquals(kmkcr, backBuffer))
            {
                DisposeItem(ref kmkbo);
                kmkcr = backBuffer;
            }
            if (kmkbo == null)
                kmkbo = new RenderTargetView(m_device, kmkcr);
            m_renderTargetViews = new[] { kmkbo };
            kmkcd = RasterizerStateDescription.Default();
            kmkcd.CullMode = CullMode.None;
            kmkcd.IsScissorEnabled = false;
            kmkdt = true;
            UpdateRasterizerState();
            m_blendStateDescription = BlendStateDescription.Default();
            InitializeRenderStateDefaults();
            drhlr(m_iBackBufferW, m_iBackBufferH);
            drhjn();
        }

        /// <summary>The depth-stencil buffer of the render target's size.</summary>
        private void CreatePrimaryDepthSurface() => drhmj();

        /// <summary>Depth-stencil texture and view of the render target's size, bound with it.</summary>
        private void drhmj()
        {
            if (kmkcr == null)
                return;
            DisposeItem(ref kmkhi);
            DisposeItem(ref kmkhh);
            Texture2DDescription description = kmkcr.Description;
            description.Format = Format.D24_UNorm_S8_UInt;
            description.BindFlags = BindFlags.DepthStencil;
            description.Usage = ResourceUsage.Default;
            description.CpuAccessFlags = CpuAccessFlags.None;
            description.OptionFlags = ResourceOptionFlags.None;
            kmkhh = new Texture2D(m_device, description);
            kmkhi = new DepthStencilView(m_device, kmkhh);
            m_deviceContext.OutputMerger.SetRenderTargets(kmkhi, kmkbo);
        }

        /// <summary>Stencil texture and view of the depth buffer's size, for drawing data as a stencil mask.</summary>
        private void CreateDSVStencil()
        {
            DisposeItem(ref m_pDSVTextureStencil);
            DisposeItem(ref m_textureStencil);
            Texture2DDescription description = m_textureDepthBuffer.Description;
            m_textureStencil = new Texture2D(m_device, description);
            m_pDSVTextureStencil = new DepthStencilView(m_device, m_textureStencil);
        }

        /// <summary>A render target texture of the given size in the engine's format, readable by shaders.</summary>
        private Texture2D drhlq(int width, int height)
        {
            return new Texture2D(m_device, new Texture2DDescription
            {
                Width = width,
                Height = height,
                MipLevels = 1,
                ArraySize = 1,
                Format = kmkcp,
                SampleDescription = new SampleDescription(1, 0),
                Usage = ResourceUsage.Default,
                BindFlags = BindFlags.RenderTarget | BindFlags.ShaderResource,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = m_bIsWPFControl ? ResourceOptionFlags.Shared : ResourceOptionFlags.None
            });
        }

        /// <summary>A render target texture of the given size, wrapped for the texture container.</summary>
        private tgkya drhlp(int width, int height) => new tgkya(this, drhlq(width, height), false);

        /// <summary>
        /// Makes the texture the render target: it is registered in the texture container (kmkbs its index, kmkbr the
        /// texture), its view is bound with a depth buffer of its size, and the viewport covers it.
        /// </summary>
        private void drhlg(tgkya renderTarget)
        {
            kmkbr = renderTarget;
            kmkbs = renderTarget.ID >= 0 && ReferenceEquals(m_TextureUVContainer.GetItem(renderTarget.ID), renderTarget)
                ? renderTarget.ID : m_TextureUVContainer.AddItem(renderTarget, false);
            kmkcr = renderTarget.wfavo;
            DisposeItem(ref kmkbo);
            kmkbo = new RenderTargetView(m_device, kmkcr);
            if (kmkhh == null || kmkhh.Description.Width != kmkcr.Description.Width || kmkhh.Description.Height != kmkcr.Description.Height)
                drhmj();
            m_deviceContext.OutputMerger.SetRenderTargets(kmkhi, kmkbo);
            drhlr(kmkcr.Description.Width, kmkcr.Description.Height);
        }

        /// <summary>Draws into the texture (the auxiliary surface), cleared first when clear is set.</summary>
        private void drhlf(Texture2D texture, bool clear)
        {
            DisposeItem(ref kmkcx);
            kmkcx = new RenderTargetView(m_device, texture);
            if (clear)
                m_deviceContext.ClearRenderTargetView(kmkcx, new RawColor4(0, 0, 0, 0));
            m_deviceContext.OutputMerger.SetRenderTargets(kmkhi, kmkcx);
        }

        /// <summary>A copy of the texture the CPU can read (multisampled textures resolved first); the caller disposes it.</summary>
        private Texture2D drhkc(Texture2D source)
        {
            Texture2DDescription description = source.Description;
            if (description.SampleDescription.Count > 1)
                Resolve(ref source);
            description.SampleDescription = new SampleDescription(1, 0);
            description.Usage = ResourceUsage.Staging;
            description.BindFlags = BindFlags.None;
            description.CpuAccessFlags = CpuAccessFlags.Read;
            description.OptionFlags = ResourceOptionFlags.None;
            Texture2D copy = new Texture2D(m_device, description);
            m_deviceContext.CopyResource(source, copy);
            return copy;
        }

        /// <summary>Viewport and projection of 2D drawing in pixels: (0, 0) at the upper left, y down.</summary>
        private void drhlr(int width, int height)
        {
            if (m_deviceContext == null)
                return;
            m_deviceContext.Rasterizer.SetViewport(0, 0, width, height, 0, 1);
            m_worldMatrix = Matrix.Identity;
            m_viewAndProjectionMatrix = Matrix.OrthoOffCenterLH(0, width, height, 0, 0, 1);
        }

        /// <summary>The per-frame constants (matrices, eye, back buffer size) go to the shaders.</summary>
        private void drhjn() => SetConstantBufferPerFrame();

        /// <summary>Views of the render target (the m_renderTarget property's texture).</summary>
        private void CreateRenderTargetViews()
        {
            kmkbo = new RenderTargetView(m_device, m_renderTarget);
            m_renderTargetViews = new[] { kmkbo };
            m_renderTargetViewsCreated = true;
        }

        private void ReleaseRenderTargetViews()
        {
            m_deviceContext?.OutputMerger.SetRenderTargets((RenderTargetView)null);
            DisposeItem(ref kmkbo);
            m_renderTargetViews = null;
            m_renderTargetViewsCreated = false;
        }

        /// <summary>The resources only 3D drawing uses: the light and material constant buffers and the volume sampler.</summary>
        private void DisposeUnmanagedResourcesFor3DOnly()
        {
            DisposeItem(ref kmkbz);
            DisposeItem(ref kmkca);
            DisposeItem(ref m_bufferLight);
            DisposeItem(ref m_bufferPerEffect);
            DisposeItem(ref kmkbb);
        }

        /// <summary>
        /// A depth-stencil state for drawing data as a stencil mask (drawZTestWrite: every pixel drawn writes the
        /// reference value) or for drawing through the mask (stencilTest: only where the stencil equals it).
        /// </summary>
        private DepthStencilState CreateDepthStencilState(DepthInfoType type, DepthStencilStateDescription description)
        {
            description.IsStencilEnabled = true;
            description.StencilReadMask = 0xFF;
            description.StencilWriteMask = 0xFF;
            if (description.DepthComparison == 0)
                description.DepthComparison = Comparison.LessEqual;
            DepthStencilOperationDescription face = new DepthStencilOperationDescription
            {
                FailOperation = StencilOperation.Keep,
                DepthFailOperation = StencilOperation.Keep,
                PassOperation = type == DepthInfoType.drawZTestWrite ? StencilOperation.Replace : StencilOperation.Keep,
                Comparison = type == DepthInfoType.drawZTestWrite ? Comparison.Always : Comparison.Equal
            };
            description.FrontFace = description.BackFace = face;
            return new DepthStencilState(m_device, description);
        }

        /// <summary>Sets the depth state of the Z-buffer type on the device (No_Write_in_Meshdata: tested, not written).</summary>
        private void drhld(ref DepthStencilStateDescription description, ZBufferType zBufferType)
        {
            description.IsDepthEnabled = zBufferType != ZBufferType.DontUseZBuffer;
            description.DepthWriteMask = zBufferType == ZBufferType.UseZBuffer ? DepthWriteMask.All : DepthWriteMask.Zero;
            if (description.DepthComparison == 0)
                description.DepthComparison = Comparison.LessEqual;
            DisposeItem(ref kmkbw);
            kmkbw = new DepthStencilState(m_device, description);
            m_deviceContext.OutputMerger.SetDepthStencilState(kmkbw, 0);
        }

        /// <summary>The view description of the model's texture (kmkkx), and with createSampler the linear sampler it is read with.</summary>
        private void drhjc(tgkww model, bool createSampler)
        {
            kmkkx = new ShaderResourceViewDescription
            {
                Format = model.xaacw.wfavo.Description.Format,
                Dimension = ShaderResourceViewDimension.Texture2D,
                Texture2D = new ShaderResourceViewDescription.Texture2DResource { MipLevels = 1 }
            };
            if (createSampler && kmkks == null)
            {
                SamplerStateDescription description = SamplerStateDescription.Default();
                CopyLinearSamplerDescription(ref description);
                kmkks = new SamplerState(m_device, description);
            }
        }

        /// <summary>Pending rasterizer changes go to the device.</summary>
        private void PrepareRenderStateChanges() => UpdateRasterizerState();

        /// <summary>Set while state changes are to reach the device at once (each group of DrawEngineMesh's changes).</summary>
        internal bool m_hideObj;

        #region Volumes

        /// <summary>Volumes are drawn into the render target with the depth buffer.</summary>
        private void BeginVolumeDraw()
        {
            m_deviceContext.OutputMerger.SetRenderTargets(kmkhi, kmkbo);
        }

        /// <summary>Default state after (or before) a volume: no blending, no volume textures; unless keepShaders, no shaders.</summary>
        private void setDefaultState(bool keepShaders)
        {
            SetRenderState(RenderState.AlphaBlending, false);
            m_deviceContext.PixelShader.SetShaderResources(0, 2, new ShaderResourceView[2]);
            if (!keepShaders)
            {
                m_deviceContext.VertexShader.Set(null);
                m_deviceContext.PixelShader.Set(null);
                kmkjp = null;
                kmkjq = null;
            }
        }

        /// <summary>
        /// The back faces of the volume's box into its back-face texture (created on first use with the engine's float
        /// texture description), which the ray pass reads.
        /// </summary>
        private void RenderBackFace(VolumeData11 volData)
        {
            if (volData.m_backFace == null)
            {
                volData.m_backFace = new Texture2D(m_device, kmkba);
                volData.m_backFaceResource = new ShaderResourceView(m_device, volData.m_backFace);
                volData.m_backBufferRenderTargetView = new RenderTargetView(m_device, volData.m_backFace);
            }
            m_deviceContext.ClearRenderTargetView(volData.m_backBufferRenderTargetView, new RawColor4(0, 0, 0, 0));
            m_deviceContext.OutputMerger.SetRenderTargets(volData.m_backBufferRenderTargetView);
            CullMode cullMode = kmkcd.CullMode;
            kmkcd.CullMode = CullMode.Front;
            kmkdt = true;
            UpdateRasterizerState();
            m_deviceContext.PixelShader.Set(kmkeo);
            kmkjq = kmkeo;
            m_deviceContext.DrawIndexed(volData.m_index.Length, 0, 0);
            kmkcd.CullMode = cullMode;
            kmkdt = true;
            UpdateRasterizerState();
            m_deviceContext.OutputMerger.SetRenderTargets(kmkhi, kmkbo);
        }

        #endregion
    }
}
