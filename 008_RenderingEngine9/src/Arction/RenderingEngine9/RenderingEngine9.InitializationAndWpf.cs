/*
 * Creates and configures a Direct3D 9 device for a Windows Forms user control or a WPF content
 * control, and runs the per-frame handshake that hands the device's surface to a WPF D3DImage.
 * InitD3D9 reads the init settings, picks an adapter and device type, probes capabilities, adjusts
 * feature flags by vendor id, and creates the device with one fallback attempt. It stores the
 * device, its present parameters and the Direct3D object in fields that the other methods read.
 * BeginRenderWPF leaves m_d3dImageWPF locked and EndRenderWPF unlocks it, so they must be called
 * as a pair. GetRenderDeviceInfo reports the flags recorded during initialization.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using SharpDX.Direct3D9;
using Device = SharpDX.Direct3D9.Device;
using DeviceType = SharpDX.Direct3D9.DeviceType;
using Effect = SharpDX.Direct3D9.Effect;
using Format = SharpDX.Direct3D9.Format;
using RenderState = SharpDX.Direct3D9.RenderState;
using Cull = SharpDX.Direct3D9.Cull;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// DirectX9 Rendering engine for LightningChart.
    /// </summary>
    public partial class RenderingEngine9 : RenderingEngineBase
    {
        #region Initialization

        /// <summary>
        /// Returns true only when a device was created and set up. It returns false when another
        /// initialization is running, when renderTarget is neither a Forms UserControl nor a WPF
        /// ContentControl, or on capability, blacklist or creation failures; several of these also
        /// add an EngineException to m_InitException. Exceptions thrown inside the main try are
        /// swallowed and leave the result false.
        /// </summary>
        private bool InitD3D9(object renderTarget, EngineInitSettings initSettings, bool deviceRenew = false)
        {
            // For an unsupported target both casts give null, and the parent check further down
            // rejects it.
            swuhw = renderTarget as System.Windows.Forms.UserControl;
            swuhx = renderTarget as ContentControl;
            m_bForceRecreateDeviceOnResize = initSettings.forceDeviceCreateOnResize;
            m_bVSync = initSettings.waitForVSync;
            m_uiAntiAliasFactor = initSettings.antiAliasFactor;
            m_deviceTypeRE = initSettings.deviceType;
            m_bDesignMode = initSettings.designMode;
            m_rendererDeviceType = (RendererDeviceType)m_deviceTypeRE;
            m_bIsWPFControl = initSettings.wpfControl;

            // Host handle
            if (swuhw != null)
            {
                m_parentHandle = swuhw.Handle;
            }
            else if (swuhx != null)
            {
                // If the WPF control is not yet inside a Window, m_parentHandle keeps whatever
                // value it already had.
                if (System.Windows.Window.GetWindow(swuhx) != null)
                {
                    m_parentHandle = new System.Windows.Interop.WindowInteropHelper(System.Windows.Window.GetWindow(swuhx)).Handle;
                }
            }
            // Re-entry guard: a caller that finds swuku already set returns false without touching
            // the device. The finally block at the end clears the flag again.
            lock (swukv)
            {
                if (swuku)
                    return false;
                swuku = true;
            }

            //Validate parent existe.
            if (swuhw == null && swuhx == null)
            {
                // This return comes before the try, so the finally block does not run and the flag
                // must be cleared here by hand.
                lock (swukv)
                {
                    swuku = false;
                }
                return false;
            }

            bool ret = false;
            // If InitDirectX fails, swuif stays false and the call is retried on the next
            // initialization. Once it succeeds, it is skipped.
            if (!swuif)
                swuif = Arction.DirectXInit.DirectXInit.InitDirectX(out swujm, Arction.DirectXInit.DirectXInit.DxVersion.DX9);

            // Any device type setting other than Hardware maps to the reference rasterizer.
            swuib = (m_deviceTypeRE == RenderingDefinitions.DeviceType.Hardware)
                   ? DeviceType.Hardware
                   : DeviceType.Reference;

            bool bTerminalServerSession = System.Windows.Forms.SystemInformation.TerminalServerSession;

            Device tempDevice = null;
            Direct3D temp = null;

            try
            {
                yegyy();
                // temp is the Direct3D object the device is built from. Every failure return
                // inside this try disposes it; on success it is kept in swuke.
                temp = yegym(m_bIsWPFControl, this);
                swukg = true;

                var temp2 = new PresentParameters();
                temp2.Windowed = true;

                //SELECT BACK BUFFER FORMAT
                m_uiAntiAliasFactor = initSettings.antiAliasFactor = yegza(temp, m_uiAntiAliasFactor, out swuio);
                // The factor returned by yegza is also written back into initSettings. It is
                // converted to a multisample type, and the quality level stays at 0.
                temp2.MultiSampleType = yegyq(m_uiAntiAliasFactor);
                temp2.MultiSampleQuality = 0;

                // With VSync each present waits for one vertical retrace; otherwise frames are
                // presented immediately.
                if (m_bVSync)
                {
                    temp2.PresentationInterval = PresentInterval.One;
                }
                else
                {
                    temp2.PresentationInterval = PresentInterval.Immediate;
                }

                temp2.PresentFlags = PresentFlags.None;
                // A zero size lets Direct3D size the back buffer from the device window. The
                // actual size is read back from the viewport once the device exists.
                temp2.BackBufferHeight = 0;
                temp2.BackBufferWidth = 0;

                temp2.BackBufferFormat = Format.A8R8G8B8;

                temp2.EnableAutoDepthStencil = true;
                temp2.AutoDepthStencilFormat = SharpDX.Direct3D9.Format.D24S8;

                // Depth/stencil contents are not kept between presents, which fits the Discard
                // swap effect.
                temp2.PresentFlags |= PresentFlags.DiscardDepthStencil;
                temp2.SwapEffect = SwapEffect.Discard;

                // These capability flags are reset before probing, so values from an earlier
                // device do not carry into this one.
                swuih = false;
                swukf = false;
                swukc = false;
                m_bReusingAATextureAsRenderTargetSupported = true;

                // Create Device
                CreateFlags createFlags = CreateFlags.None;

                // FpuPreserve stops Direct3D from switching the FPU to single precision, which
                // would affect double-precision math elsewhere in the process.
                createFlags |= CreateFlags.FpuPreserve;

                swujg = true;
                // This snapshot is compared with dyhwd.wsxuk() after creation. If the value has
                // dropped by then, swujg is cleared and dyhwd.wsxuj is called.
                int statusBefore = dyhwd.wsxuk();

                // With no adapters, only an info message and an init exception are recorded here.
                // Execution continues, and later steps decide whether creation fails.
                if (temp.AdapterCount <= 0)
                {
                    EmitEngineMessage(MessageSeverity.Info, EngineMessageType.DeviceNotFound, dyhxh.xrjrf(6500), dyhxh.xrjrf(6577), this, this, DateTime.Now);
                    m_InitException.Add(new EngineException(EngineMessageType.DeviceNotFound, dyhxh.xrjrf(6577), DateTime.Now, null));
                }

                int iAdapter = 0;
                try
                {
                    // Adapter 0 is used unless a different adapter's monitor matches the monitor
                    // nearest the parent window. Any exception during this search is ignored and
                    // keeps adapter 0.
                    if (temp.AdapterCount > 1)//This may be slow...
                    {
                        IntPtr hAdapterMonitor = yegxc(m_parentHandle, 2);//The function returns a handle to the display monitor that is nearest to the window.
                        for (int i = 0; i < temp.AdapterCount; i++)
                        {
                            var monitor = temp.Adapters[i].Monitor;
                            if (hAdapterMonitor == monitor)
                            {
                                iAdapter = i;
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }

                // For a hardware device, initialization stops when yegyn returns false for this
                // host and the vendor id equals the id recorded for a remote desktop session.
                if ((swuib == DeviceType.Hardware) && !yegyn(m_parentHandle, initSettings.wpfControl, temp) && m_iRemoteDeskTopVendorId == m_iVendorId)
                {
                    m_InitException.Add(new EngineException(EngineMessageType.CreatingDeviceFailed, "This device is not added to Rendering Engine's Full Capabilities GPU list yet. ", DateTime.Now, null));
                    temp.Dispose();
                    return false;
                }

                Capabilities dev9Cap = new Capabilities();
                try
                {
                    // Without capabilities none of the later feature decisions can be made, so
                    // failure ends initialization.
                    dev9Cap = temp.GetDeviceCaps(iAdapter, swuib);
                }
                catch (Exception)
                {
                    m_InitException.Add(new EngineException(EngineMessageType.CreatingDeviceFailed, "Not able to retrieve device capabilities.", DateTime.Now, null));
                    temp.Dispose();
                    return false;
                }

                // swujh is reported as TexturesSizesNonPowerOf2 by GetRenderDeviceInfo.
                if ((dev9Cap.TextureCaps & SharpDX.Direct3D9.TextureCaps.NonPow2Conditional) != SharpDX.Direct3D9.TextureCaps.None)
                {
                    swujh = true;
                }

                if ((dev9Cap.PrimitiveMiscCaps & SharpDX.Direct3D9.PrimitiveMiscCaps.SeparateAlphaBlend) != SharpDX.Direct3D9.PrimitiveMiscCaps.None)
                {
                    swuie = true;
                }

                swuji = dev9Cap.MaxTextureWidth;
                swujj = dev9Cap.MaxTextureHeight;

                // swuia starts true only when the driver does not set DoNotStripElements. In this
                // method the vendor rules, the reference device and the test draw below can only
                // clear it, never set it.
                swuia = (dev9Cap.FVFCaps & SharpDX.Direct3D9.FVFCaps.DoNotStripElements) == SharpDX.Direct3D9.FVFCaps.None;

                if (swuib == DeviceType.Hardware)
                {
                    if (temp.AdapterCount > 0)
                    {
                        var adapterInfo = temp.Adapters[iAdapter];
                        swuhv = adapterInfo.Details.Description;
                        m_iVendorId = adapterInfo.Details.VendorId;

                        // A blacklisted GPU ends initialization with false.
                        if (CheckGpuBlacklisted(adapterInfo.Details.VendorId, adapterInfo.Details.DeviceId, adapterInfo.Details.Description))
                        {
                            temp.Dispose();
                            return false;
                        }
                    }

                    if (m_iVendorId == 0x1AB8) // Parallels
                    {
                        // X8R8G8B8 drops the alpha channel of the back buffer. WPF hosts are told
                        // about the change through an info message.
                        temp2.BackBufferFormat = SharpDX.Direct3D9.Format.X8R8G8B8;
                        if (m_bIsWPFControl)
                            EmitEngineMessage(MessageSeverity.Info, EngineMessageType.RenderingFallback, "RenderingEngine_D3D9_Native_BackBufferParallelsFormatChange", "", this, this, DateTime.Now);
                    }

                    // For these two vendor ids, fast vertex format, reuse of the anti-alias
                    // texture as render target, and swukg are switched off, and swukb is set.
                    if (32902 == m_iVendorId || 32903 == m_iVendorId)
                    {
                        swuia = false;
                        m_bReusingAATextureAsRenderTargetSupported = false;
                        swukg = false;
                        swukb = true;
                        // When the description contains X700 and the OS version is not at most
                        // 5.1, the last four characters are parsed as a number, and 2000 or more
                        // sets swukg. For example, version 5.1 skips the check and 6.1 runs it. A
                        // description ending in X700 fails to parse, and the failure is only
                        // logged.
                        if (swuhv.Length >= 4 && swuhv.IndexOf("X700") >= 0)
                        {
                            bool checkForeNextHigherOSVersion = true;
                            var osver = System.Environment.OSVersion.Version;
                            if ((osver.Major <= 5) && (osver.Minor <= 1))
                                checkForeNextHigherOSVersion = false;

                            if (checkForeNextHigherOSVersion)
                            {
                                //X700
                                string sSubText = swuhv.Substring(swuhv.Length - 4, 4);
                                try
                                {
                                    int driverVersion = Int32.Parse(sSubText);
                                    if (driverVersion >= 2000)// HD
                                    {
                                        swukg = true;
                                    }
                                }
                                catch (Exception e)
                                {
                                    m_InitException.Add(new EngineException(EngineMessageType.CreatingDeviceFailed, "ATI X700, not able to check driver version. OS >XP", DateTime.Now, e));
                                }
                            }
                        }
                        swuid = false;
                    }

                    // Each of the vendor ids below adjusts swuid, swukb, swuic or the anti-alias
                    // texture reuse flag independently of the rules above.
                    if (m_iVendorId == 0x1002)
                    {
                        swuid = false;
                        if (swuhv.Contains("Nvidia NVS"))
                        {
                            swukb = true;
                        }
                    }
                    else if (m_iVendorId == 0x10DE)
                    {
                        m_bReusingAATextureAsRenderTargetSupported = false;
                        swuic = true;
                    }
                    else if (m_iVendorId == 0x1414)
                    {
                        // swuic is cleared only when the description contains 8000G; every other
                        // device with this vendor id sets it.
                        if (swuhv.Length >= 4 && swuhv.IndexOf("8000G") >= 0)
                            swuic = false;
                        else
                            swuic = true;
                    }
                    else if (m_iVendorId == 0x15AD)
                    {
                        swuid = false;
                    }
                }
                else // reference rast
                {
                    // The reference rasterizer has no adapter details, so a fixed description and
                    // vendor id 0 are recorded.
                    swuhv = "reference device"; // no adapters available
                    m_iVendorId = 0;
                }

                // EndRenderWPF compares m_iRemoteDeskTopVendorId with m_iVendorId to choose its
                // compatibility path. On a reference device outside a terminal session both are 0,
                // so that comparison also selects the compatibility path.
                if (m_bIsWPFControl)
                {
                    if (bTerminalServerSession)
                        m_iRemoteDeskTopVendorId = m_iVendorId;
                    else
                        m_iRemoteDeskTopVendorId = 0;
                }

                // check for good shader model version
                swukc = (dev9Cap.VertexShaderVersion.Major >= 3) && (dev9Cap.PixelShaderVersion.Major >= 3);

                if (swuib == DeviceType.Hardware)
                {
                    // The Multithreaded flag is added only for hardware devices.
                    createFlags |= CreateFlags.Multithreaded;
                }

                swukh = dev9Cap.MaxPrimitiveCount;
                swuln = dev9Cap.MaxVertexIndex;
                // A maximum vertex index below 66000 selects wnjaz.mniuv, for example a limit of
                // 65535. GetRenderDeviceInfo reports 32-bit index buffers only for wnjaz.mniuw.
                if (swuln < 66000)
                    swulm = wnjaz.mniuv;
                else
                    swulm = wnjaz.mniuw;

                // Hardware vertex processing, and pure device on top of it, are requested only
                // when the capabilities advertise them. swuih and swukf record the choice for
                // GetRenderDeviceInfo.
                if (swuib == DeviceType.Hardware && ((dev9Cap.DeviceCaps & SharpDX.Direct3D9.DeviceCaps.HWTransformAndLight) != SharpDX.Direct3D9.DeviceCaps.None))
                {
                    createFlags |= CreateFlags.HardwareVertexProcessing;
                    swuih = true;

                    if ((dev9Cap.DeviceCaps & SharpDX.Direct3D9.DeviceCaps.PureDevice) != SharpDX.Direct3D9.DeviceCaps.None)
                    {
                        createFlags |= CreateFlags.PureDevice;
                        swukf = true;
                    }
                }
                else
                {
                    createFlags |= CreateFlags.SoftwareVertexProcessing;
                }

                if (swuib == DeviceType.Reference)
                    swuia = false;

                // These sizes are used for the WPF host window. For WPF the render size is scaled
                // by the DPI factor and clamped to at least 60, so a 40×100 control at factor 1.5
                // gives 60×150.
                int backW = 0;
                int backH = 0;
                if (swuhw != null)
                {
                    backW = swuhw.Width;
                    backH = swuhw.Height;
                }
                else if (swuhx != null)
                {
                    backW = (int)System.Math.Max(swuhx.RenderSize.Width * m_sizeDpiFactor.Width, 60d);// At least X because adapter window size may have been limited.
                    backH = (int)System.Math.Max(swuhx.RenderSize.Height * m_sizeDpiFactor.Height, 60d);// At least X because adapter window size may have been limited.
                }

                //Create device for WPF
                if (m_bIsWPFControl)
                {
                    // For WPF the device renders into its own HwndSource window, and any earlier
                    // one is disposed first. With swukq set the window has no parent. Otherwise it
                    // is parented to m_parentHandle, with the extra style value passed only when
                    // that handle is non-zero.
                    if (swuli != null && !swuli.IsDisposed)
                    {
                        swuli.Dispose();
                    }
                    if (swukq)
                    {
                        swuli = new System.Windows.Interop.HwndSource(0x200, 0, 0, 0, 0, backW, backH, "D3D9Host", IntPtr.Zero);
                    }
                    else
                    {
                        swuli = new System.Windows.Interop.HwndSource(0x200, (m_parentHandle != IntPtr.Zero) ? (0x40000000) : 0, 0, 0, 0, backW, backH, "D3D9Host", m_parentHandle);
                    }
                    swukn = swuli.Handle;
                }
                else
                {
                    // A Forms host uses its own window handle as the device window.
                    swukn = m_parentHandle;
                }

                try
                {
                    // The DeviceEx path needs temp to be a Direct3DEx, since it is passed through
                    // an as-cast.
                    if (m_bIsWPFControl && swukq)
                    {
                        tempDevice = new SharpDX.Direct3D9.DeviceEx(temp as SharpDX.Direct3D9.Direct3DEx, iAdapter, swuib, swukn, createFlags, temp2);
                    }
                    else
                    {
                        tempDevice = new Device(temp, iAdapter, swuib, swukn, createFlags, temp2);
                    }
                }
                catch (Exception)
                {
                    // The fallback turns off multisampling and passes only
                    // HardwareVertexProcessing, which drops FpuPreserve, Multithreaded and
                    // PureDevice. A second SharpDXException ends initialization with false; other
                    // exception types reach the outer catch, which also gives false.
                    temp2.MultiSampleType = MultisampleType.None;
                    swukg = false;
                    m_uiAntiAliasFactor = 0;
                    try
                    {
                        if (m_bIsWPFControl && swukq)
                        {
                            tempDevice = new SharpDX.Direct3D9.DeviceEx(temp as SharpDX.Direct3D9.Direct3DEx, iAdapter, swuib, swukn, CreateFlags.HardwareVertexProcessing, temp2);
                        }
                        else
                        {
                            tempDevice = new Device(temp, iAdapter, swuib, swukn, CreateFlags.HardwareVertexProcessing, temp2);
                        }
                    }
                    catch (SharpDXException)
                    {
                        m_InitException.Add(new EngineException(EngineMessageType.CreatingDeviceFailed, "Not enough resources to execute graphics device creation procedure.", DateTime.Now, null));
                        temp.Dispose();
                        return false;
                    }
                }

                // The present parameters asked for 0×0, so the real back buffer size comes from
                // the device viewport. For a Forms host, a mismatch with the client area only
                // emits an info message.
                temp2.BackBufferWidth = tempDevice.Viewport.Width;
                temp2.BackBufferHeight = tempDevice.Viewport.Height;

                if (swuhw != null)
                {
                    if (temp2.BackBufferWidth != swuhw.ClientSize.Width ||
                        temp2.BackBufferHeight != swuhw.ClientSize.Height)
                    {
                        EmitEngineMessage(MessageSeverity.Info, EngineMessageType.BackBufferSizeChanged, "RenderingEngine_D3D9_Native_BackBufferSizeChange", "", this, this, DateTime.Now);
                    }
                }
                m_iBackBufferW = temp2.BackBufferWidth;
                m_iBackBufferH = temp2.BackBufferHeight;

                // The previous device and Direct3D object are disposed here, only once a new
                // device exists, and are then replaced by the new ones.
                if (swukp != null)
                {
                    swukp.Dispose();
                }
                if (swuke != null)
                {
                    swuke.Dispose();
                }
                yegyv();
                swukp = tempDevice;
                swukd = temp2;

                swuke = temp;

                // After creation swukg depends only on whether anti-aliasing is still on; the
                // creation fallback sets m_uiAntiAliasFactor to 0.
                swukg = (m_uiAntiAliasFactor != 0);

                if (dyhwd.wsxuk() < statusBefore)
                {
                    swujg = false;
                    dyhwd.wsxuj(dyhwd.ddenw.onfkn);
                }

                // Solid fill and counterclockwise culling are the starting render states for every
                // new device.
                swukp.SetRenderState(RenderState.FillMode, FillMode.Solid);
                swukp.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);

                yegzb();
                yegzd();

                // A test frame draws a 1×1 black rectangle to probe the fast vertex format. A
                // SharpDXException clears swuia, other exceptions are ignored, and the frame is
                // then ended.
                if (swuia)
                {
                    StartDrawingFrame(true);
                    Clear(ColorRD.Black, 1f, 0);
                    try
                    {
                        DrawRect(new RectangleRD(0f, 0f, 1f, 1f), ColorRD.Black);
                    }
                    catch (SharpDXException)
                    {
                        swuia = false;
                    }
                    catch (Exception)
                    {
                    }
                    EndDrawingFrame(true, false);
                }

                ret = true;

                // The WPF setup raises the created and reset events, detaches any surface from the
                // D3DImage, and then binds the aux surface, the save surface or the device's own
                // back buffer as render target.
                if (m_bIsWPFControl)
                {
                    OnDeviceCreated(EventArgs.Empty);
                    OnDeviceReset(EventArgs.Empty);

                    if (m_d3dImageWPF != null)
                    {
                        m_d3dImageWPF.Lock();
                        // Here our D3DImage has no Surface
                        m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero);
                        m_d3dImageWPF.Unlock();
                    }

                    // Unlike backW and backH, this size is not clamped to 60. BeginRenderWPF
                    // compares it with swukd to decide whether to rebuild the back buffer.
                    m_iBackBufferW = (int)(swuhx.ActualWidth * m_sizeDpiFactor.Width);
                    m_iBackBufferH = (int)(swuhx.ActualHeight * m_sizeDpiFactor.Height);

                    if (m_bUseAuxSurface)
                    {
                        yegyp();
                        swukp.SetRenderTarget(0, swukj);
                        swukp.DepthStencilSurface = swukk;
                    }
                    else if (m_bUseSaveSurface)
                    {
                        yegyr();
                        swukp.SetRenderTarget(0, swukl);
                        swukp.DepthStencilSurface = swukm;
                    }
                    else
                    {
                        if (swulj != null)
                        {
                            swulj.Dispose();
                        }

                        int renderTargetIndex = GetRenderTarget();
                        this.swukp.SetRenderTarget(0, swulj);//gets its own back buffer
                        m_TextureUVContainer.DisposeItem(renderTargetIndex);
                    }

                    // The Image is created once and reused. EndRenderWPF shows it on the
                    // compatibility path.
                    if (swuhy == null)
                    {
                        swuhy = new System.Windows.Controls.Image();
                        swuhy.MinWidth = 10;
                        swuhy.MinHeight = 10;
                        swuhy.HorizontalAlignment = HorizontalAlignment.Left;
                        swuhy.VerticalAlignment = VerticalAlignment.Top;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception disposes the Direct3D object and device created in this call and
                // leaves the result false.
                if (temp != null)
                {
                    temp.Dispose();
                }

                if (tempDevice != null)
                {
                    tempDevice.Dispose();
                }
                yegyy();
            }
            finally
            {
                // The guard flag is cleared on every exit from the try, so a later call can
                // initialize again.
                lock (swukv)
                {
                    swuku = false;
                }
            }

            return ret;
        }

        #endregion

        #region From RenderingEngineBase

        #region Overrides

        /// <summary>
        /// Leaves m_d3dImageWPF locked on every path, so EndRenderWPF must follow. The back buffer
        /// is rebuilt when swuko is set, when the stored present parameters differ from the
        /// recorded size, or when front buffer availability has changed. width and height are used
        /// only for that rebuild.
        /// </summary>
        public override void BeginRenderWPF(int width, int height)
        {
            if (swukp == null)
                yegyz(false);

            // With no front buffer the image is still locked, so EndRenderWPF's unlock stays
            // balanced.
            if (FrontBufferAvailable == false)
            {
                m_d3dImageWPF.Lock();
                return;
            }

            if (swuko || swukd.BackBufferWidth != this.m_iBackBufferW || swukd.BackBufferHeight != this.m_iBackBufferH || m_bFrontBufferAvailableChanged)
            {
                this.m_iBackBufferW = width;
                this.m_iBackBufferH = height;
                swukd.BackBufferWidth = m_iBackBufferW;
                swukd.BackBufferHeight = m_iBackBufferH;

                // OnDeviceLost is raised before the reset or recreation, and OnDeviceReset after
                // it.
                yegze(true);
                OnDeviceLost(EventArgs.Empty);

                // With swukq the device is reset in place with the new size. Otherwise it is torn
                // down and created again.
                if (swukq)
                {
                    swukp.Reset(new PresentParameters[] { swukd });
                }
                else
                {
                    yegyy();
                    yegyz(false);
                }
                OnDeviceReset(EventArgs.Empty);

                // After a reset the chosen surface is bound as render target again, and the
                // D3DImage is pointed at its native pointer.
                if (m_bUseAuxSurface)
                {
                    yegyp();
                    swukp.SetRenderTarget(0, swukj);
                    swukp.DepthStencilSurface = swukk;

                    m_d3dImageWPF.Lock();
                    m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, swukj.NativePointer);
                    m_d3dImageWPF.Unlock();
                }
                else if (m_bUseSaveSurface)
                {
                    yegyr();
                    swukp.SetRenderTarget(0, swukl);
                    swukp.DepthStencilSurface = swukm;

                    m_d3dImageWPF.Lock();
                    m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, swukl.NativePointer);
                    m_d3dImageWPF.Unlock();
                }
                else
                {
                    // The old back buffer wrapper is released before the reset device's render
                    // target is fetched and handed to the D3DImage.
                    if (swulj != null && !swulj.IsDisposed)
                    {
                        swulj.Dispose();
                    }
                    swulj = this.swukp.GetRenderTarget(0);

                    m_d3dImageWPF.Lock();
                    m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, swulj.NativePointer);
                    m_d3dImageWPF.Unlock();//SetBackbuffer won't change Isfrontbufferavailable property
                }
                // The changed flag is cleared only once the front buffer is available again, so
                // the rebuild repeats on each frame until then.
                swuko = false;

                if (m_bFrontBufferAvailableChanged)
                    if (m_bFrontBufferAvailable)
                        m_bFrontBufferAvailableChanged = false;
            }

            // swulk is the dirty rectangle that OnWpfImageChange adds.
            swulk = new Int32Rect(0, 0, this.m_iBackBufferW, this.m_iBackBufferH);
            m_d3dImageWPF.Lock();
        }

        /// <summary>
        /// Re-attaches swulj to the D3DImage and marks swulk dirty, or detaches the surface when
        /// swulj is missing or disposed.
        /// </summary>
        protected override void OnWpfImageChange()
        {
            if (this.m_d3dImageWPF != null)
            {
                m_d3dImageWPF.Lock();
                if (swulj != null && !swulj.IsDisposed)
                {
                    m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, swulj.NativePointer);
                    m_d3dImageWPF.AddDirtyRect(swulk);
                }
                else
                {
                    m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero);
                }
                m_d3dImageWPF.Unlock();

            }
            base.OnWpfImageChange();
        }

        /// <summary>
        /// Completes the frame started by BeginRenderWPF and unlocks m_d3dImageWPF on every path.
        /// Without a front buffer or device, or when the aux or save surface is missing, the
        /// surface is detached instead.
        /// </summary>
        public override void EndRenderWPF()
        {
            if (FrontBufferAvailable == false || swukp == null)
            {
                this.m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero);
                m_d3dImageWPF.Unlock();
                return;
            }

            // The compatibility path is taken when the vendor id matches the one recorded for a
            // remote session, or when running in a terminal server session now.
            bool useBetterCompatibilityMethod = ((m_iVendorId == m_iRemoteDeskTopVendorId) || System.Windows.Forms.SystemInformation.TerminalServerSession);

            if (m_bUseAuxSurface)
            {
                if (swukj == null || swukj.NativePointer == IntPtr.Zero)
                {
                    this.m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero);
                    m_d3dImageWPF.Unlock();
                    return;
                }
            }
            else if (m_bUseSaveSurface)
            {
                if (swukl == null || swukl.NativePointer == IntPtr.Zero)
                {
                    this.m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero);
                    m_d3dImageWPF.Unlock();
                    return;
                }
            }
            else if (swulj == null || swulj.NativePointer == IntPtr.Zero ||
                     m_d3dImageWPF.Width < 1 || m_d3dImageWPF.Height < 1 ||
                     m_d3dImageWPF.Width != m_iBackBufferW || m_d3dImageWPF.Height != m_iBackBufferH ||
                     useBetterCompatibilityMethod)
            {
                // On the default path the surface is re-attached when it is missing, when the
                // D3DImage is empty or differs in size from the back buffer, or when the
                // compatibility path is on.
                int renderTargetIndex = -1;
                if (swulj == null)
                {
                    renderTargetIndex = GetRenderTarget();
                }
                this.m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, swulj.NativePointer);
                m_TextureUVContainer.DisposeItem(renderTargetIndex);
            }

            // The dirty rectangle covers the whole image in pixels, so WPF recomposes all of it.
            var rect = new Int32Rect(0, 0, m_d3dImageWPF.PixelWidth, m_d3dImageWPF.PixelHeight);
            m_d3dImageWPF.AddDirtyRect(rect);
            this.m_d3dImageWPF.Unlock();

            // A snapshot from m_d3dImageWPF.GetBackBuffer is shown in swuhy, which becomes the
            // control's content with Fill stretch. A null snapshot keeps the previous source, and
            // a Canvas content has its children cleared first.
            if (useBetterCompatibilityMethod)
            {
                var bitmapSource = m_d3dImageWPF.GetBackBuffer();
                if (bitmapSource != null)
                {
                    swuhy.Source = bitmapSource;
                }
                if (swuhx.Content is Canvas)
                {
                    (swuhx.Content as Canvas).Children.Clear();
                }
                swuhy.Stretch = System.Windows.Media.Stretch.Fill;
                swuhx.Content = swuhy;
            }
        }

        /// <summary>
        /// Creates a D24S8 depth stencil sized to the current back buffer, without multisampling,
        /// and binds it. An existing surface is reused as long as it is not disposed.
        /// </summary>
        public override void EnableAuxDepthStencilSurface()
        {
            if (swukp != null)
            {
                if (swukk == null || swukk.IsDisposed)
                {
                    swukk = Surface.CreateDepthStencil(swukp, m_iBackBufferW, m_iBackBufferH, Format.D24S8, MultisampleType.None, 0, false);
                }
                swukp.DepthStencilSurface = swukk;
            }
        }

        /// <summary>
        /// Only detaches the surface. swukk is kept for a later enable.
        /// </summary>
        public override void DisableAuxDepthStencilSurface()
        {
            if (swukp != null)
                swukp.DepthStencilSurface = null;
        }

        #endregion

        #region RenderingEngineBase

        /// <summary>
        /// Without a Direct3D object in swuke, the defaults of a new RenderDeviceInfo are returned.
        /// Anti-aliasing is reported only when swukg is set and swuio is positive. AllGPUs lists
        /// each adapter description on its own line prefixed with an asterisk, or an error line if
        /// enumeration throws.
        /// </summary>
        public override RenderDeviceInfo GetRenderDeviceInfo()
        {
            RenderDeviceInfo di = new RenderDeviceInfo();

            if (swuke != null)
            {
                di.Created = true;
                di.VendorID = m_iVendorId;
                di.Description = swuhv;
                di.PureDevice = swukf;
                di.FastVertexFormat = swuia;
                di.HardwareVertexProcessing = swuih;
                di.AntiAliasingSupported = (swukg && (swuio > 0));
                di.ShaderModel3 = swukc;
                di.IndexBuffers32Bit = (swulm == wnjaz.mniuw);
                di.IndexBufferMaxSize = swuln;
                di.TexturesSizesNonPowerOf2 = swujh;
                di.TextureMaxWidth = swuji;
                di.TextureMaxHeight = swujj;

                di.RenderDeviceFeatureLevel = DXFeatureLevel.Feature_9_1;
                di.D2Dv11Supported = false;
                di.D3DImageUsed = FrontBufferAvailable;

                try
                {
                    for (int i = 0; i < swuke.Adapters.Count; i++)
                    {
                        di.AllGPUs += "\r\n*" + swuke.Adapters[i].Details.Description;
                    }
                }
                catch
                {
                    di.AllGPUs += "\r\n*Error getting possible GPUs.";
                }
            }

            return di;
        }

        /// <summary>
        /// Returns swukp as an object; it is null before a device has been created.
        /// </summary>
        public override object GetDevice()
        {
            return swukp;
        }

        /// <summary>
        /// A value that is not an Effect throws InvalidCastException; null is stored as no effect.
        /// </summary>
        public override void CurrentEffectSet(object effect)
        {
            swujk = (Effect)effect;
        }

        /// <summary>
        /// True only when an effect is set and has not been disposed.
        /// </summary>
        public virtual bool IsCurrentEffectSet()
        {
            if (swujk != null && !swujk.IsDisposed)
                return true;
            else return false;
        }

        #endregion
        #endregion
    }
}
