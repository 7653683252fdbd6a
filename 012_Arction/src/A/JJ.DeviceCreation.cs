/*
 * Creates a Direct3D 9 device for a WPF control and rebuilds the device-bound resources around it.
 * WF picks Direct3DEx when it can be created (else plain Direct3D) and the adapter whose monitor
 * holds J's window. It then fills windowed present parameters, reads the device caps into flags
 * with vendor-specific adjustments, and creates a hidden HwndSource as the device window. Device
 * creation falls back step by step to software vertex processing and the Reference rasterizer. The
 * new device replaces TD, and ZF recreates vertex declarations, line, sprite, fonts and effects on
 * it. YF, AG and BG are small helpers for sample types, array limits and shader macro arrays.
 */
namespace A
{
    /// <summary>
    /// Encapsulates rendering using DirectX 9.
    /// </summary>
    internal partial class JJ : SharpDX.Component
    {
        /// <summary>
        /// Try initializing the DirectX 9.
        /// </summary>
        /// <param name="control">Control whose size defines the rendering window.</param>
        /// <param name="reuseEffects">True to clone the existing effects onto the new device.</param>
        /// <param name="deviceType">Requested device type.</param>
        /// <returns>Result of the initialization.</returns>
        private global::A.FJ WF(System.Windows.Controls.Control control, bool reuseEffects, SharpDX.Direct3D9.DeviceType deviceType)
        {
            // YD, read and written under the ZD lock, stops a second caller from running while
            // initialization is in progress: that caller gets FJ.B at once. Each return after this
            // point clears YD again so that a later call can proceed.
            lock (this.ZD)
            {
                if (this.YD)
                {
                    return global::A.FJ.B;
                }
                this.YD = true;
            }
            // A null control releases the flag and returns FJ.C before any Direct3D object is
            // created.
            if (control == null)
            {
                lock (this.ZD)
                {
                    this.YD = false;
                }
                return global::A.FJ.C;
            }
            bool initialized = false;
            // Once V is true the InitDirectX call is skipped on later calls; JC receives its out
            // value.
            if (!this.V)
            {
                this.V = Arction.DirectXInit.DirectXInit.InitDirectX(out this.JC);
            }
            // O starts as the requested type but can be lowered to Reference further down: for OS
            // version 6.1 when J.FZC() is true, by the KL check, or by the last creation fallback.
            this.O = deviceType;
            System.Version oSVersion = System.Environment.OSVersion.Version;
            bool fHighRes = J.FZC();
            if ((fHighRes && oSVersion.Major == 6) && (oSVersion.Minor == 1))
            {
                this.O = SharpDX.Direct3D9.DeviceType.Reference;
            }
            bool TerminalServerSession = System.Windows.Forms.SystemInformation.TerminalServerSession;
            SharpDX.Direct3D9.Device device = null;
            SharpDX.Direct3D9.Direct3D direct3D = null;
            // The current CD and JB are saved so that every failure path can restore them after LG
            // has changed them.
            uint previousMultisampleCount = this.CD;
            int previousMultisampleQuality = this.JB;
            try
            {
                this.PG();
                try
                {
                    // If the Direct3DEx constructor throws, plain Direct3D is used and UD records
                    // that. ZC is cleared as well, which makes the next steps start from a sample
                    // count of 0.
                    direct3D = new SharpDX.Direct3D9.Direct3DEx();
                    this.UD = true;
                }
                catch
                {
                    direct3D = new SharpDX.Direct3D9.Direct3D();
                    this.UD = false;
                    this.ZC = false;
                }
                int adapterIndex = 0;
                System.IntPtr windowHandle = new System.IntPtr(0);
                try
                {
                    // With one adapter the index stays 0 and windowHandle stays zero. With
                    // several, the monitor that FF returns for J's handle is matched against each
                    // adapter's Monitor. Any exception here leaves adapter 0 selected.
                    if (1 < direct3D.AdapterCount)
                    {
                        windowHandle = this.J.Handle;
                        System.IntPtr monitor = FF(windowHandle, 2u);
                        for (int j = 0; j < direct3D.AdapterCount; j++)
                        {
                            if (monitor == direct3D.Adapters[j].Monitor)
                            {
                                adapterIndex = j;
                                break;
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                this.DD = adapterIndex;
                SharpDX.Direct3D9.PresentParameters presentParameters = default(SharpDX.Direct3D9.PresentParameters);
                presentParameters.Windowed = true;
                // With ZC false the sample count is reset to 0 before LG adjusts it for this
                // Direct3D object; LG also writes JB.
                if (!this.ZC)
                {
                    this.CD = 0u;
                }
                this.CD = this.LG(direct3D, this.CD, out this.JB);
                // Quality is forced to 0 whatever JB holds.
                presentParameters.MultiSampleType = this.YF(this.CD);
                presentParameters.MultiSampleQuality = 0;
                // GC selects presentation synced to vertical retrace (One) or presenting without
                // waiting (Immediate).
                if (this.GC)
                {
                    presentParameters.PresentationInterval = SharpDX.Direct3D9.PresentInterval.One;
                }
                else
                {
                    presentParameters.PresentationInterval = SharpDX.Direct3D9.PresentInterval.Immediate;
                }
                presentParameters.PresentFlags = SharpDX.Direct3D9.PresentFlags.None;
                // In windowed mode a zero back buffer size makes Direct3D take the size of the
                // device window's client area. The real size is read back from the viewport after
                // creation.
                presentParameters.BackBufferHeight = 0;
                presentParameters.BackBufferWidth = 0;
                presentParameters.BackBufferFormat = SharpDX.Direct3D9.Format.A8R8G8B8;
                presentParameters.EnableAutoDepthStencil = true;
                presentParameters.AutoDepthStencilFormat = SharpDX.Direct3D9.Format.D24S8;
                presentParameters.PresentFlags = presentParameters.PresentFlags | SharpDX.Direct3D9.PresentFlags.DiscardDepthStencil;
                presentParameters.SwapEffect = SharpDX.Direct3D9.SwapEffect.Discard;
                // These capability flags are reset before the caps are read, so a failed or
                // partial run does not leave values from an earlier device behind.
                this.CB = false;
                this.YC = false;
                this.VC = false;
                this.P = true;
                SharpDX.Direct3D9.CreateFlags createFlags = 0;
                // FpuPreserve stops Direct3D from lowering the FPU precision of the calling
                // thread.
                createFlags |= SharpDX.Direct3D9.CreateFlags.FpuPreserve;
                this.BC = true;
                // TE.C() is sampled here and again after creation. If the second value is smaller,
                // BC is cleared and TE.B is called.
                int counterBefore = global::A.TE.C();
                // TC and SC still hold values stored by an earlier run of this method. When they
                // match and KL rejects windowHandle, the Hardware request drops to Reference and a
                // warning goes to J if it is set. windowHandle is zero unless the adapter search
                // above ran.
                if (((this.O == SharpDX.Direct3D9.DeviceType.Hardware) && !KL(windowHandle)) && (this.TC == this.SC))
                {
                    this.O = SharpDX.Direct3D9.DeviceType.Reference;
                    if (this.J != null)
                    {
                        this.J.YVC(Arction.WPF.LightningChartUltimate.ErrorType.Warning, global::A.DK.B(58768), global::A.DK.B(58845), this, null, System.DateTime.Now);
                    }
                }
                SharpDX.Direct3D9.Capabilities deviceCaps = default(SharpDX.Direct3D9.Capabilities);
                // For Hardware, a caps failure disposes direct3D, restores the saved sample values
                // and returns E (NotAvailable), F (other SharpDX error) or H (any other
                // exception). For other device types the exception is swallowed and deviceCaps
                // stays all zero. Traced through: CC and U are not set, DC and EC become 0, VC is
                // false, OE is 0 so NE becomes WI.A, and software vertex processing is chosen.
                try
                {
                    deviceCaps = direct3D.GetDeviceCaps(adapterIndex, this.O);
                }
                catch (System.Exception capsException)
                {
                    if (this.O == SharpDX.Direct3D9.DeviceType.Hardware)
                    {
                        direct3D.Dispose();
                        this.YD = false;
                        this.CD = previousMultisampleCount;
                        this.JB = previousMultisampleQuality;
                        if (capsException is SharpDX.SharpDXException)
                        {
                            SharpDX.SharpDXException exception = capsException as SharpDX.SharpDXException;
                            return (exception.Descriptor.Code == SharpDX.Direct3D9.ResultCode.NotAvailable.Code) ? global::A.FJ.E : global::A.FJ.F;
                        }
                        return global::A.FJ.H;
                    }
                }
                // CC and U are only ever set to true in this method, so a true value from an
                // earlier device survives a device without these caps.
                if ((deviceCaps.TextureCaps & SharpDX.Direct3D9.TextureCaps.NonPow2Conditional) != 0)
                {
                    this.CC = true;
                }
                if ((deviceCaps.PrimitiveMiscCaps & SharpDX.Direct3D9.PrimitiveMiscCaps.SeparateAlphaBlend) != 0)
                {
                    this.U = true;
                }
                this.DC = (int)deviceCaps.MaxTextureWidth;
                this.EC = (int)deviceCaps.MaxTextureHeight;
                // M is true when the device does not report DoNotStripElements; vendor checks, the
                // Reference type and the VJ test below can clear it again.
                this.M = (deviceCaps.FVFCaps & SharpDX.Direct3D9.VertexFormatCaps.DoNotStripElements) == 0;
                if (this.O == SharpDX.Direct3D9.DeviceType.Hardware)
                {
                    // PE and SC hold the adapter description and vendor id; the vendor checks
                    // below and the next call's TC comparison read them.
                    this.PE = direct3D.Adapters[adapterIndex].Details.Description;
                    this.SC = direct3D.Adapters[adapterIndex].Details.VendorId;
                    // For vendor 6840 the back buffer format drops the alpha channel (X8R8G8B8)
                    // and a warning is raised through J.
                    if (this.SC == 6840)
                    {
                        presentParameters.BackBufferFormat = SharpDX.Direct3D9.Format.X8R8G8B8;
                        if (this.J != null)
                        {
                            this.J.YVC(Arction.WPF.LightningChartUltimate.ErrorType.Warning, "", global::A.DK.B(58954), this, null, System.DateTime.Now);
                        }
                    }
                    /* 8086h is INTC - Intel */
                    if ((32902 == this.SC) || (32903 == this.SC))
                    {
                        this.M = false;
                        this.P = false;
                        this.ZC = false;
                        this.UC = true;
                        // ZC is re-enabled only when the description contains the DK.B(59126)
                        // text, the OS is not at or below major 5 with minor 1, and the last four
                        // characters parse to a number of at least 2000. Example: a description
                        // ending in "2500" on 6.1 gives ZC true. A non-numeric ending makes
                        // int.Parse throw, and ZC stays false. The length check keeps Substring in
                        // range.
                        if ((this.PE.Length >= 4) && (this.PE.IndexOf(global::A.DK.B(59126)) >= 0))
                        {
                            bool x = true;
                            System.Version oSVersion2 = System.Environment.OSVersion.Version;
                            if (oSVersion2.Major <= 5 && oSVersion2.Minor <= 1)
                                x = false;
                            if (x)
                            {
                                string s = this.PE.Substring(this.PE.Length - 4, 4);
                                try
                                {
                                    int yearLimit = int.Parse(s);
                                    if (yearLimit >= 2000)
                                    {
                                        this.ZC = true;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        this.T = false;
                    }
                    // For vendor 4098, T is cleared, and UC is set when the description contains
                    // the DK.B(59131) text.
                    if (this.SC == 4098)
                    {
                        this.T = false;
                        if (this.PE.Contains(global::A.DK.B(59131)))
                        {
                            this.UC = true;
                        }
                    }
                    /* 10DEh nVidia */
                    if (this.SC == 4318)
                    {
                        this.P = false;
                        this.Q = true;
                    }
                    // For vendor 5140, Q depends only on whether the description contains the
                    // DK.B(59148) text: false if it does, true otherwise.
                    if (this.SC == 5140)
                    {
                        if ((this.PE.Length >= 4) && (this.PE.IndexOf(global::A.DK.B(59148)) >= 0))
                        {
                            this.Q = false;
                        }
                        else
                        {
                            this.Q = true;
                        }
                    }
                }
                else
                {
                    // For non-hardware devices PE gets a fixed text and SC is 0, so no vendor
                    // branch applies.
                    this.PE = global::A.DK.B(59165);
                    this.SC = 0;
                }
                // Outside a terminal server session TC is 0, so the TC == SC test on the next call
                // holds only when SC is also 0.
                if (TerminalServerSession)
                {
                    this.TC = this.SC;
                }
                else
                {
                    this.TC = 0;
                }
                // VC needs both vertex and pixel shader major versions of at least 3; a device
                // reporting 3.0 and 2.0 gives false.
                this.VC = (deviceCaps.VertexShaderVersion.Major >= 3) && (deviceCaps.PixelShaderVersion.Major >= 3);
                if (this.O == SharpDX.Direct3D9.DeviceType.Hardware)
                {
                    createFlags |= SharpDX.Direct3D9.CreateFlags.Multithreaded;
                }
                this.AD = deviceCaps.MaxPrimitiveCount;
                this.OE = deviceCaps.MaxVertexIndex;
                // Example: a MaxVertexIndex of 65535 selects WI.A, while 1048575 selects WI.B.
                if (this.OE < 66000)
                {
                    this.NE = global::A.WI.A;
                }
                else
                {
                    this.NE = global::A.WI.B;
                }
                // Hardware transform and lighting on a Hardware device gives hardware vertex
                // processing (CB true), plus a pure device (YC true) when supported; every other
                // case uses software vertex processing.
                if ((this.O == SharpDX.Direct3D9.DeviceType.Hardware) && ((deviceCaps.DeviceCaps & SharpDX.Direct3D9.DeviceCaps.HWTransformAndLight) != 0))
                {
                    createFlags |= SharpDX.Direct3D9.CreateFlags.HardwareVertexProcessing;
                    this.CB = true;
                    if ((deviceCaps.DeviceCaps & SharpDX.Direct3D9.DeviceCaps.PureDevice) != 0)
                    {
                        createFlags |= SharpDX.Direct3D9.CreateFlags.PureDevice;
                        this.YC = true;
                    }
                }
                else
                {
                    createFlags |= SharpDX.Direct3D9.CreateFlags.SoftwareVertexProcessing;
                }
                if (this.O == SharpDX.Direct3D9.DeviceType.Reference)
                {
                    this.M = false;
                }
                // The previous device window is disposed before a new one replaces it.
                if ((this.GE != null) && !this.GE.IsDisposed)
                {
                    this.GE.Dispose();
                }
                // The Ex path sizes the window to the control. The other path adds two vertical
                // frame borders to the width, and the caption plus two horizontal borders to the
                // height. Example: a 400x300 control with 1-pixel borders and a 22-pixel caption
                // gives 402x324.
                if (this.UD)
                {
                    this.GE = new System.Windows.Interop.HwndSource(0, 0, 0, 0, 0, (int)control.ActualWidth, (int)control.ActualHeight, global::A.DK.B(59204), System.IntPtr.Zero);
                }
                else
                {
                    this.GE = new System.Windows.Interop.HwndSource(0, 0, 0, 0, 0, (int)(control.ActualWidth + (System.Windows.SystemParameters.FixedFrameVerticalBorderWidth * 2.0)), (int)((control.ActualHeight + System.Windows.SystemParameters.WindowCaptionHeight) + (System.Windows.SystemParameters.FixedFrameHorizontalBorderHeight * 2.0)), global::A.DK.B(59204), System.IntPtr.Zero);
                }
                // RD, the new window's handle, is the device window for every creation attempt
                // below.
                this.RD = this.GE.Handle;
                try
                {
                    if (this.UD && (direct3D is SharpDX.Direct3D9.Direct3DEx))
                    {
                        device = new SharpDX.Direct3D9.DeviceEx(direct3D as SharpDX.Direct3D9.Direct3DEx, adapterIndex, this.O, this.RD, createFlags, presentParameters);
                    }
                    else
                    {
                        device = new SharpDX.Direct3D9.Device(direct3D, adapterIndex, this.O, this.RD, createFlags, presentParameters);
                    }
                }
                catch (System.Exception createException)
                {
                    presentParameters.MultiSampleType = SharpDX.Direct3D9.MultisampleType.None;
                    this.ZC = false;
                    if (createException is SharpDX.SharpDXException)
                    {
                        this.CD = previousMultisampleCount;
                        this.JB = previousMultisampleQuality;
                        direct3D.Dispose();
                        lock (this.ZD)
                        {
                            this.YD = false;
                        }
                        return global::A.FJ.I;
                    }
                    this.CD = 0u;
                    this.JB = 1;
                    try
                    {
                        if (this.UD)
                        {
                            device = new SharpDX.Direct3D9.DeviceEx(direct3D as SharpDX.Direct3D9.Direct3DEx, adapterIndex, this.O, this.RD, SharpDX.Direct3D9.CreateFlags.HardwareVertexProcessing, presentParameters);
                        }
                        else
                        {
                            device = new SharpDX.Direct3D9.Device(direct3D, adapterIndex, this.O, this.RD, SharpDX.Direct3D9.CreateFlags.HardwareVertexProcessing, presentParameters);
                        }
                    }
                    catch (SharpDX.SharpDXException)
                    {
                        this.CB = false;
                        this.YC = false;
                        try
                        {
                            if (this.UD)
                            {
                                device = new SharpDX.Direct3D9.DeviceEx(direct3D as SharpDX.Direct3D9.Direct3DEx, adapterIndex, this.O, this.RD, SharpDX.Direct3D9.CreateFlags.SoftwareVertexProcessing, presentParameters);
                            }
                            else
                            {
                                device = new SharpDX.Direct3D9.Device(direct3D, adapterIndex, this.O, this.RD, SharpDX.Direct3D9.CreateFlags.SoftwareVertexProcessing, presentParameters);
                            }
                        }
                        catch (SharpDX.SharpDXException)
                        {
                            try
                            {
                                this.O = SharpDX.Direct3D9.DeviceType.Reference;
                                if (this.UD)
                                {
                                    device = new SharpDX.Direct3D9.DeviceEx(direct3D as SharpDX.Direct3D9.Direct3DEx, adapterIndex, this.O, this.RD, SharpDX.Direct3D9.CreateFlags.SoftwareVertexProcessing, presentParameters);
                                }
                                else
                                {
                                    device = new SharpDX.Direct3D9.Device(direct3D, adapterIndex, this.O, this.RD, SharpDX.Direct3D9.CreateFlags.SoftwareVertexProcessing, presentParameters);
                                }
                                if (this.J != null)
                                {
                                    this.J.YVC(Arction.WPF.LightningChartUltimate.ErrorType.Warning, global::A.DK.B(58768), global::A.DK.B(58845), this, null, System.DateTime.Now);
                                }
                            }
                            catch (SharpDX.SharpDXException fallbackException)
                            {
                                direct3D.Dispose();
                                // The ChartException reports CB, YC and the last error. It is
                                // caught by the outer catch, so the method still returns FJ.J.
                                throw new Arction.WPF.LightningChartUltimate.ChartException(Arction.WPF.LightningChartUltimate.ErrorType.RenderDeviceCreateFailed, string.Format(global::A.DK.B(59351), new object[] { this.CB, this.YC, fallbackException.Message }), System.DateTime.Now);
                            }
                        }
                    }
                }
                // The viewport now gives the real back buffer size that the zero width and height
                // requested; ED and FD are overwritten again from J's size further down.
                presentParameters.BackBufferWidth = device.Viewport.Width;
                presentParameters.BackBufferHeight = device.Viewport.Height;
                this.ED = presentParameters.BackBufferWidth;
                this.FD = presentParameters.BackBufferHeight;
                /* First release the old ones */
                if (this.TD != null)
                {
                    this.TD.Dispose();
                }
                if (this.XC != null)
                {
                    this.XC.Dispose();
                }
                // The clones are taken from the old effects before RG runs, then stored with the
                // new device. Fields that were null stay null.
                if (reuseEffects)
                {
                    SharpDX.Direct3D9.Effect kbClone = null;
                    SharpDX.Direct3D9.Effect pbClone = null;
                    SharpDX.Direct3D9.Effect nbClone = null;
                    SharpDX.Direct3D9.Effect sbClone = null;
                    SharpDX.Direct3D9.Effect vbClone = null;
                    SharpDX.Direct3D9.Effect ybClone = null;
                    if (this.KB != null)
                    {
                        kbClone = this.KB.Clone(device);
                    }
                    if (this.PB != null)
                    {
                        pbClone = this.PB.Clone(device);
                    }
                    if (this.NB != null)
                    {
                        nbClone = this.NB.Clone(device);
                    }
                    if (this.SB != null)
                    {
                        sbClone = this.SB.Clone(device);
                    }
                    if (this.VB != null)
                    {
                        vbClone = this.VB.Clone(device);
                    }
                    if (this.YB != null)
                    {
                        ybClone = this.YB.Clone(device);
                    }
                    this.RG();
                    this.TD = device;
                    this.KB = kbClone;
                    this.PB = pbClone;
                    this.NB = nbClone;
                    this.SB = sbClone;
                    this.VB = vbClone;
                    this.YB = ybClone;
                }
                else
                {
                    this.RG();
                    this.TD = device;
                }
                this.WC = presentParameters;
                this.XC = direct3D;
                // ZC follows the final sample count: true only when CD is non-zero.
                this.ZC = (this.CD == 0) ? false : true;
                int counterAfter = global::A.TE.C();
                if (counterAfter < counterBefore)
                {
                    this.BC = false;
                    global::A.TE.B(global::A.TE.SE.B);
                }
                // This state is set on the new device before ZF rebuilds declarations, line,
                // sprite, fonts and effects on TD.
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.FillMode, (int)SharpDX.Direct3D9.FillMode.Solid);
                this.TD.SetRenderState(SharpDX.Direct3D9.RenderState.CullMode, (int)SharpDX.Direct3D9.Cull.Counterclockwise);
                this.IG();
                this.ZF();
                this.AJ(true);
                this.ZI(System.Drawing.Color.Black);
                // A one-unit black rectangle tests the path that M enables: a SharpDXException
                // clears M, while any other exception is ignored and M stays as it is.
                if (this.M)
                {
                    try
                    {
                        this.VJ(new System.Drawing.RectangleF(0f, 0f, 1f, 1f), System.Drawing.Color.Black);
                    }
                    catch (SharpDX.SharpDXException)
                    {
                        this.M = false;
                    }
                    catch (System.Exception)
                    {
                    }
                }
                this.DJ();
                // initialized is set before the events and the render target setup, but an
                // exception from those still reaches the catch below, which sets it back to false
                // and disposes the new device.
                initialized = true;
                this.BF(System.EventArgs.Empty);
                this.EF(System.EventArgs.Empty);
                // The WPF image's back buffer is detached (set to zero) between Lock and Unlock so
                // that it no longer references the previous surface.
                if (this.J.m_d3dImageWPF != null)
                {
                    this.J.m_d3dImageWPF.Lock();
                    this.J.m_d3dImageWPF.SetBackBuffer(System.Windows.Interop.D3DResourceType.IDirect3DSurface9, System.IntPtr.Zero);
                    this.J.m_d3dImageWPF.Unlock();
                }
                this.ED = (int)J.ActualWidth;
                this.FD = (int)J.ActualHeight;
                // LD takes precedence over MD. LD uses GF with ND as render target and OD as depth
                // stencil, MD uses HF with PD, and otherwise HE is disposed, rebuilt by EL and
                // made the target.
                if (this.LD)
                {
                    this.GF();
                    this.TD.SetRenderTarget(0, this.ND);
                    this.TD.DepthStencilSurface = this.OD;
                }
                else if (this.MD)
                {
                    this.HF();
                    this.TD.SetRenderTarget(0, this.PD);
                }
                else
                {
                    if (this.HE != null)
                    {
                        this.HE.Dispose();
                    }
                    this.EL();
                    this.TD.SetRenderTarget(0, this.HE);
                }
                // The Image is created only once, with a 10x10 minimum and top-left alignment;
                // later calls reuse it.
                if (this.K == null)
                {
                    this.K = new System.Windows.Controls.Image();
                    this.K.MinWidth = 10.0;
                    this.K.MinHeight = 10.0;
                    this.K.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    this.K.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                }
            }
            catch (System.Exception)
            {
                // Both new objects are disposed. TD and XC are cleared only if they already point
                // to them, the saved sample values are restored and PG runs again.
                if (direct3D != null)
                {
                    direct3D.Dispose();
                }
                if (device != null)
                {
                    device.Dispose();
                }
                if (this.TD == device)
                {
                    this.TD = null;
                }
                if (this.XC == direct3D)
                {
                    this.XC = null;
                }
                initialized = false;
                this.CD = previousMultisampleCount;
                this.JB = previousMultisampleQuality;
                this.PG();
            }
            lock (this.ZD)
            {
                this.YD = false;
            }
            // FJ.A means the device and its resources were set up; FJ.J covers every exception
            // caught by the outer catch.
            return initialized ? global::A.FJ.A : global::A.FJ.J;
        }

        /// <summary>
        /// Matches the HwndSourceHook signature. It leaves each message unhandled and returns zero,
        /// so default processing continues.
        /// </summary>
        private System.IntPtr XF(System.IntPtr hWnd, int msg, System.IntPtr wParam, System.IntPtr lParam, ref bool handled)
        {
            handled = false;
            return System.IntPtr.Zero;
        }
        
        /// <summary>
        /// Gets the multi sample type.
        /// </summary>
        /// <param name="samples">Multi sampling samples (1, 2, 4, 6)</param>
        /// <returns>Multi sample type</returns>
        private SharpDX.Direct3D9.MultisampleType YF(uint samples)
        {
            // The count is cast straight to the enum, so 4 becomes FourSamples. Counts 0 and 1 map
            // to None because enum value 1 is NonMaskable rather than a one-sample mode.
            SharpDX.Direct3D9.MultisampleType result = (SharpDX.Direct3D9.MultisampleType)samples;
            if (samples <= 1)
            {
                result = SharpDX.Direct3D9.MultisampleType.None;
            }
            return result;
        }
        /// <summary>
        /// Creates the needed vertex declarations that handle custom shaders.
        /// </summary>
        private void ZF()
        {
            // Each declaration follows the same pattern: RemoveAndDispose drops the old one from
            // the Component's disposal list and disposes it. A new one is built on TD, and
            // ToDispose registers it so it is disposed with this Component.
            if (this.KC != null)
            {
                base.RemoveAndDispose<SharpDX.Direct3D9.VertexDeclaration>(ref this.KC);
            }
            this.KC = new SharpDX.Direct3D9.VertexDeclaration(this.TD, global::A.AJ.J);
            base.ToDispose<SharpDX.Direct3D9.VertexDeclaration>(this.KC);
            if (this.LC != null)
            {
                base.RemoveAndDispose<SharpDX.Direct3D9.VertexDeclaration>(ref this.LC);
            }
            this.LC = new SharpDX.Direct3D9.VertexDeclaration(this.TD, global::A.YI.H);
            base.ToDispose<SharpDX.Direct3D9.VertexDeclaration>(this.LC);
            if (this.MC != null)
            {
                base.RemoveAndDispose<SharpDX.Direct3D9.VertexDeclaration>(ref this.MC);
            }
            this.MC = new SharpDX.Direct3D9.VertexDeclaration(this.TD, global::A.ZI.G);
            base.ToDispose<SharpDX.Direct3D9.VertexDeclaration>(this.MC);
            if (this.NC != null)
            {
                base.RemoveAndDispose<SharpDX.Direct3D9.VertexDeclaration>(ref this.NC);
            }
            this.NC = new SharpDX.Direct3D9.VertexDeclaration(this.TD, global::A.BJ.I);
            base.ToDispose<SharpDX.Direct3D9.VertexDeclaration>(this.NC);
            if (this.OC != null)
            {
                base.RemoveAndDispose<SharpDX.Direct3D9.VertexDeclaration>(ref this.OC);
            }
            this.OC = new SharpDX.Direct3D9.VertexDeclaration(this.TD, global::A.EE.H);
            base.ToDispose<SharpDX.Direct3D9.VertexDeclaration>(this.OC);
            if (this.PC != null)
            {
                base.RemoveAndDispose<SharpDX.Direct3D9.VertexDeclaration>(ref this.PC);
            }
            this.PC = new SharpDX.Direct3D9.VertexDeclaration(this.TD, global::A.BE.I);
            base.ToDispose<SharpDX.Direct3D9.VertexDeclaration>(this.PC);
            if (this.QC != null)
            {
                base.RemoveAndDispose<SharpDX.Direct3D9.VertexDeclaration>(ref this.QC);
            }
            this.QC = new SharpDX.Direct3D9.VertexDeclaration(this.TD, global::A.LE.L);
            base.ToDispose<SharpDX.Direct3D9.VertexDeclaration>(this.QC);
            if (this.RC != null)
            {
                base.RemoveAndDispose<SharpDX.Direct3D9.VertexDeclaration>(ref this.RC);
            }
            this.RC = new SharpDX.Direct3D9.VertexDeclaration(this.TD, global::A.FE.G);
            base.ToDispose<SharpDX.Direct3D9.VertexDeclaration>(this.RC);
            // KC becomes the active declaration after all eight are rebuilt.
            this.TD.VertexDeclaration = this.KC;
            if (this.BD != null)
            {
                base.RemoveAndDispose<SharpDX.Direct3D9.Line>(ref this.BD);
            }
            // A pattern of -1 sets all 32 bits, giving a solid one-pixel line without
            // antialiasing.
            this.BD = new SharpDX.Direct3D9.Line(this.TD);
            this.BD.Antialias = false;
            this.BD.Pattern = -1;
            this.BD.PatternScale = 1f;
            this.BD.Width = 1f;
            base.ToDispose<SharpDX.Direct3D9.Line>(this.BD);
            if (this.L != null)
            {
                // Each font is removed from the disposal list before L.A() runs and the buffers
                // are cleared; a fresh DirectXFontBuffers replaces L.
                foreach (SharpDX.Direct3D9.Font font in this.L.FontBuffers.Values)
                {
                    base.RemoveToDispose<SharpDX.Direct3D9.Font>(font);
                }
                this.L.A();
                this.L.FontBuffers.Clear();
            }
            this.L = new Arction.WPF.LightningChartUltimate.DirectX.DirectXFontBuffers();
            if (this.BB != null)
            {
                base.RemoveAndDispose<SharpDX.Direct3D9.Sprite>(ref this.BB);
            }
            this.BB = new SharpDX.Direct3D9.Sprite(this.TD);
            base.ToDispose<SharpDX.Direct3D9.Sprite>(this.BB);

            // GF or HF is called for the LD or MD render mode, the same choice WF makes for its
            // render target.
            if (this.LD)
            {
                this.GF();
            }
            else if (this.MD)
            {
                this.HF();
            }
            // With KE set, each effect is compiled from its source stream. The stream is rewound
            // first because FromStream reads from the current position, and an earlier load leaves
            // it at the end.
            if (this.KE)
            {
                SharpDX.Direct3D9.ShaderFlags shaderFlags = 0;
                shaderFlags |= SharpDX.Direct3D9.ShaderFlags.EnableBackwardsCompatibility;
                if (this.MB != null)
                {
                    this.MB.Position = (long)0;
                    this.KB = SharpDX.Direct3D9.Effect.FromStream(this.TD, this.MB, shaderFlags);
                    base.ToDispose<SharpDX.Direct3D9.Effect>(this.KB);
                }
                if (this.QB != null)
                {
                    this.QB.Position = (long)0;
                    this.PB = SharpDX.Direct3D9.Effect.FromStream(this.TD, this.QB, shaderFlags);
                    base.ToDispose<SharpDX.Direct3D9.Effect>(this.PB);
                }
                if (this.OB != null)
                {
                    this.OB.Position = (long)0;
                    this.NB = SharpDX.Direct3D9.Effect.FromStream(this.TD, this.OB, shaderFlags);
                    base.ToDispose<SharpDX.Direct3D9.Effect>(this.NB);
                }
                if (this.TB != null)
                {
                    this.TB.Position = (long)0;
                    this.SB = SharpDX.Direct3D9.Effect.FromStream(this.TD, this.TB, shaderFlags);
                    base.ToDispose<SharpDX.Direct3D9.Effect>(this.SB);
                }
                if (this.WB != null)
                {
                    this.WB.Position = (long)0;
                    this.VB = SharpDX.Direct3D9.Effect.FromStream(this.TD, this.WB, shaderFlags);
                    base.ToDispose<SharpDX.Direct3D9.Effect>(this.VB);
                }
                if (this.ZB != null)
                {
                    this.ZB.Position = (long)0;
                    this.YB = SharpDX.Direct3D9.Effect.FromStream(this.TD, this.ZB, shaderFlags);
                    base.ToDispose<SharpDX.Direct3D9.Effect>(this.YB);
                }
            }
            else
            {
                // Without KE, each existing effect is cloned onto TD, the old instance is disposed
                // and the clone is registered for disposal in its place.
                if (this.KB != null)
                {
                    SharpDX.Direct3D9.Effect effect1 = this.KB.Clone(this.TD);
                    this.KB.Dispose();
                    this.KB = effect1;
                    base.ToDispose<SharpDX.Direct3D9.Effect>(this.KB);
                }
                if (this.PB != null)
                {
                    SharpDX.Direct3D9.Effect effect2 = this.PB.Clone(this.TD);
                    this.PB.Dispose();
                    this.PB = effect2;
                    base.ToDispose<SharpDX.Direct3D9.Effect>(this.PB);
                }
                if (this.NB != null)
                {
                    SharpDX.Direct3D9.Effect effect3 = this.NB.Clone(this.TD);
                    this.NB.Dispose();
                    this.NB = effect3;
                    base.ToDispose<SharpDX.Direct3D9.Effect>(this.NB);
                }
                if (this.SB != null)
                {
                    SharpDX.Direct3D9.Effect effect4 = this.SB.Clone(this.TD);
                    this.SB.Dispose();
                    this.SB = effect4;
                    base.ToDispose<SharpDX.Direct3D9.Effect>(this.SB);
                }
                if (this.VB != null)
                {
                    SharpDX.Direct3D9.Effect effect5 = this.VB.Clone(this.TD);
                    this.VB.Dispose();
                    this.VB = effect5;
                    base.ToDispose<SharpDX.Direct3D9.Effect>(this.VB);
                }
                if (this.YB != null)
                {
                    SharpDX.Direct3D9.Effect effect6 = this.YB.Clone(this.TD);
                    this.YB.Dispose();
                    this.YB = effect6;
                    base.ToDispose<SharpDX.Direct3D9.Effect>(this.YB);
                }
            }
        }
        /// <summary>
        /// Checks whether every element of the limits array is smaller than
        /// or equal to the corresponding element of the values array.
        /// </summary>
        /// <param name="values">Tested values.</param>
        /// <param name="limits">Compared elements.</param>
        /// <returns>True in case all are smaller or equal.</returns>
        private bool AG(int[] values, int[] limits)
        {
            // Either array null gives false. The loop runs over limits, so values must be at least
            // as long as limits. Examples: values {3,2} with limits {2,2} gives true; limits {4}
            // gives false; empty limits gives true.
            if ((values == null) || (limits == null))
            {
                return false;
            }
            int count = limits.Length;
            for (int i = 0; i < count; i++)
            {
                if (limits[i] > values[i])
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Creates the macro definitions for an effect file from three counts.
        /// </summary>
        /// <param name="counts">Three counts, each used as at least one.</param>
        /// <returns>Macro definition array.</returns>
        private SharpDX.Direct3D9.Macro[] BG(int[] counts)
        {
            // Twelve macros in three groups: a count macro followed by two, three and four
            // register macros. Each count is raised to at least 1, and each register macro gets
            // the current register number after the DK.B(28929) prefix, then advances it by its
            // group's count.
            SharpDX.Direct3D9.Macro[] macroArray = new SharpDX.Direct3D9.Macro[12];
            // Example with counts {2,0,3}: group one gives 29 and 31; group two (0 raised to 1)
            // gives 33, 34 and 35; group three gives 36, 39, 42 and 45. counts needs at least
            // three elements.
            int register = 0x1d;
            int firstCount = counts[0];
            if (firstCount < 1)
            {
                firstCount = 1;
            }
            macroArray[0].Name = global::A.DK.B(59617);
            macroArray[0].Definition = firstCount.ToString();
            macroArray[1].Name = global::A.DK.B(59656);
            macroArray[1].Definition = global::A.DK.B(28929) + register.ToString();
            register += firstCount;
            macroArray[2].Name = global::A.DK.B(59737);
            macroArray[2].Definition = global::A.DK.B(28929) + register.ToString();
            register += firstCount;
            int secondCount = counts[1];
            if (secondCount < 1)
            {
                secondCount = 1;
            }
            macroArray[3].Name = global::A.DK.B(59812);
            macroArray[3].Definition = secondCount.ToString();
            macroArray[4].Name = global::A.DK.B(59867);
            macroArray[4].Definition = global::A.DK.B(28929) + register.ToString();
            register += secondCount;
            macroArray[5].Name = global::A.DK.B(59942);
            macroArray[5].Definition = global::A.DK.B(28929) + register.ToString();
            register += secondCount;
            macroArray[6].Name = global::A.DK.B(60023);
            macroArray[6].Definition = global::A.DK.B(28929) + register.ToString();
            register += secondCount;
            int thirdCount = counts[2];
            if (thirdCount < 1)
            {
                thirdCount = 1;
            }
            macroArray[7].Name = global::A.DK.B(60106);
            macroArray[7].Definition = thirdCount.ToString();
            macroArray[8].Name = global::A.DK.B(60149);
            macroArray[8].Definition = global::A.DK.B(28929) + register.ToString();
            register += thirdCount;
            macroArray[9].Name = global::A.DK.B(60210);
            macroArray[9].Definition = global::A.DK.B(28929) + register.ToString();
            register += thirdCount;
            macroArray[10].Name = global::A.DK.B(60279);
            macroArray[10].Definition = global::A.DK.B(28929) + register.ToString();
            register += thirdCount;
            macroArray[11].Name = global::A.DK.B(60350);
            // The last register macro does not advance register, since nothing follows it.
            macroArray[11].Definition = global::A.DK.B(28929) + register.ToString();
            return macroArray;
        }
    }
}
