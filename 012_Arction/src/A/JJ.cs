/*
 * Drives Direct3D 9 rendering for a WPF chart through SharpDX. The device's output is shown in the
 * chart's image surface, which is locked, given a back buffer and marked dirty. Initialize and End
 * are called as a pair around each frame. Initialize creates the device if needed and, on the
 * first pass or after a reset request, sizes the back buffer and chooses one of three render
 * targets before taking the image lock. End checks that target, marks the dirty region and
 * releases the lock. The release helpers dispose surfaces when they are reallocated. CreateDevice
 * tries a hardware device first and falls back to the reference device. A visibility handler keeps
 * a reference count that both Initialize and End check before they draw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using SharpDX;
using SharpDX.Direct3D9;

using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.DirectX;

namespace A
{
    internal partial class JJ : SharpDX.Component
    {
        #region Constants
        /// <summary>
        /// These three values seed the size arrays and counts further down, so m_arrFontSize and
        /// m_arrLogoSize both start as {20, 3, 3}, and m_nFontSize, m_nLogoSize and m_nPolygonSize
        /// start as 20.
        /// </summary>
        const int m_Width = 20;
        const int m_Height = 3;
        const int m_Depth = 3;

        const LockFlags m_LockFlags = LockFlags.None;

        /// <summary>
        /// These public defaults seed m_iSrcBlend and m_iDestBlend when an instance is created.
        /// </summary>
        [Description("Default blend operation.")] public const int DEFAULT_BLENDOP = 1;
        [Description("Default source blend.")] public const int DEFAULT_SRCBLEND = 5;
        [Description("Default destination blend.")] public const int DEFAULT_DESTBLEND = 6;
        #endregion

        #region Fields

        private Arction.WPF.LightningChartUltimate.LightningChartUltimate m_zenControl;
        private System.Windows.Controls.Image img_zen;

        private DirectXFontBuffers m_fontBuffers;

        internal bool m_bFastFVFs;

        private DeviceType m_eDeviceType = DeviceType.Hardware;

        internal bool m_bIntelGMA;

        internal bool m_bIntelVideoAcceleration;

        private bool m_bCertifiedDriver = true;

        private bool m_bClearRenderBuffer;

        private bool m_bRemoteSession;

        /// <summary>
        /// Type of associated vendor.
        /// </summary>
        internal FJ m_vendorType2;

        private Sprite m_billboardSprite;
        private bool m_bHardwareVertexProcessing;

        private Sprite m_testSprite;

        private List<BB> m_renderItems = new List<BB>();
        private List<QD> m_queuedItems = new List<QD>();
        private List<PD> m_pendingItems = new List<PD>();

        private OJ m_iVertexFormatType_Lines2DStrip;

        private List<SharpDX.Direct3D9.Light> m_lights = new List<SharpDX.Direct3D9.Light>();

        /// <summary>
        /// Maximum AA specific for the device being used.
        /// </summary>
        private int m_Specific_Direct3D9AA_Max;

        /// <summary>
        /// Each effect is kept next to the Stream it was built from, which matches the out stream
        /// that SetupShaders hands back with the Effect it returns.
        /// </summary>
        private Effect m_fontRectDist3DShaders;
        private int[] m_fontRectDist3DShaderIDs;
        private Stream m_fontRectDist3DShadersStream;

        private Effect m_fontRectDist2DShaders;
        private Stream m_fontRectDist2DShadersStream;

        private Effect m_fontRectDist3DShaders_617;
        private Stream m_fontRectDist3DShadersStream_617;
        private int[] m_fontRectDist3DShaderIDs_617;

        private Effect m_fontRectDist2DShaders_617;
        private Stream m_fontRectDist2DShadersStream_617;

        private int m_iFontRectDist3DID;

        private Effect m_logoRectDist3DShaders;
        private Stream m_logoRectDist3DShadersStream;
        private int m_iLogoRectDist3DID;

        private Effect m_logoRectDist2DShaders;
        private Stream m_logoRectDist2DShadersStream;
        private int m_iLogoRectDist2DID;

        internal bool m_bDisableShaderSwitching;

        internal bool m_bTexturesNonPow2;
        internal int m_iTextureMaxWidth;
        internal int m_iTextureMaxHeight;

        internal bool m_bLineSmoothingEnabled;
        internal bool m_bEdgeSmoothingEnabled = true;

        internal Effect m_defaultShaders;
        private string m_defaultShaderFile;
        private string m_defaultShaderFile_PS11;

        private VertexDeclaration m_vertexDeclaration_FVF;
        private VertexDeclaration m_vertexDeclaration_Edged2DRect;

        internal VertexDeclaration m_vertexDeclaration_Triangle;
        internal VertexDeclaration m_vertexDeclaration_3Triangles;

        private VertexDeclaration m_vertexDeclaration_Line;
        private VertexDeclaration m_vertexDeclaration_Linestrip2D;
        private VertexDeclaration m_vertexDeclaration_Cylinder;
        private VertexDeclaration m_vertexDeclaration_Point;

        private int m_iVendorID = -1;
        internal int m_iSpecialVendorID;

        private bool m_bShaderModel2;
        private bool m_bShaderModel3;

        /// <summary>
        /// Initialize writes the back buffer width and height into these parameters before a device
        /// reset, and the surface allocators read MultiSampleQuality from them.
        /// </summary>
        internal PresentParameters m_presentParameters;
        private Direct3D m_d3d;
        private bool m_bPureDevice;

        internal bool m_bAntiAliasingSupported = true;

        private int m_iBackBufferCount;

        private Line m_lineInterface;

        internal uint m_uAntiAliasing;

        private int m_iAdapterOrdinal;

        /// <summary>
        /// Rendering region showing graphics.
        /// </summary>
        internal int m_surfaceWidth;
        internal int m_surfaceHeight;

        internal Arction.WPF.LightningChartUltimate.FontsRenderingQuality m_eFontsQuality = Arction.WPF.LightningChartUltimate.FontsRenderingQuality.Mid;

        internal int m_iOffsetX;
        internal int m_iOffsetY;
        internal int m_iExtentX;
        internal int m_iExtentY;

        /// <summary>
        /// When both flags are set, m_bRenderSurface2Enabled takes precedence in Initialize and
        /// End, and the overlay surfaces are used only when it is false.
        /// </summary>
        internal bool m_bRenderSurface2Enabled;
        internal bool m_bZenOverlayHandling;

        /// <summary>
        /// There are two sets of offscreen targets, the surface2 pair and the zen pair, and each
        /// set has a colour surface and a depth-stencil surface with matching size and multisample
        /// settings.
        /// </summary>
        private Surface m_renderSurface2;
        private Surface m_depthStencilSurface2;
        private Surface zen_renderSurface;
        private Surface zen_depthStencilSurface;

        private IntPtr m_hWnd = IntPtr.Zero;

        /// <summary>
        /// Starts true so that the first Initialize call sizes the buffers and binds a render
        /// target, and Initialize clears it once that setup has run.
        /// </summary>
        internal bool m_bResetOnNextRender = true;

        internal Device m_device;

        internal bool m_bUseDeviceReset;

        private object m_lockRender = new object();
        private object m_lockFonts = new object();
        private object m_lockTextures = new object();

        [NonSerialized]
        private bool m_bDisposing;

        [NonSerialized]
        private object m_syncRoot = new object();

        private System.Drawing.Graphics m_graphics;

        int[] m_arrFontSize = new int[] { m_Width, m_Height, m_Depth };
        int[] m_arrLogoSize = new int[] { m_Width, m_Height, m_Depth };
        int m_nFontSize = m_Width;
        int m_nLogoSize = m_Width;
        int m_nPolygonSize = m_Width;

        private HwndSource m_hwndSource;

        private Surface m_renderSurface;

        /// <summary>
        /// Starts as 1 by 1, and Initialize replaces it with the full surface size, such as (0, 0,
        /// 800, 600). End compares its size with the surface size before marking the image dirty.
        /// </summary>
        private Int32Rect m_dirtyRect = new Int32Rect(0, 0, 1, 1);

        private Surface m_renderSurface3;

        [NonSerialized]
        internal bool m_bRuntimeShaderCompiling = true;

        [NonSerialized]
        internal bool m_bAllowFallback = true;

        [NonSerialized]
        internal SharpDX.Matrix m_matWorld = SharpDX.Matrix.Identity;

        [NonSerialized]
        internal WI m_eIndexSize;

        [NonSerialized]
        internal int m_iMaximumIndices;

        [NonSerialized]
        internal string m_sAdapterDescription;

        /// <summary>
        /// Starts at 1 so that a new control counts as visible, and Initialize and End treat zero
        /// or less as having nothing to draw.
        /// </summary>
        internal int m_deviceRefs = 1;

        private int m_iSrcBlend = DEFAULT_SRCBLEND;
        private int m_iDestBlend = DEFAULT_DESTBLEND;

        private object m_lockDevice = new object();

        #endregion

        #region Constructor
        /// <summary>
        /// Only stores the settings and creates no device, since CreateDevice runs later from
        /// Initialize or RecreateDevice.
        /// </summary>
        internal JJ(Arction.WPF.LightningChartUltimate.LightningChartUltimate chart, ref uint antiAliasing, bool bRuntimeShaderCompiling, bool bEdgeSmoothing, bool bAllowFallback)
        {
            this.m_bRuntimeShaderCompiling = bRuntimeShaderCompiling;
            this.m_bAllowFallback = bAllowFallback;
            this.m_bEdgeSmoothingEnabled = bEdgeSmoothing;
            this.m_zenControl = chart;
            this.m_uAntiAliasing = antiAliasing;
            this.m_syncRoot = new object();
            // The ref argument gets back the value kept in m_uAntiAliasing, so the caller sees
            // exactly the setting this instance stores.
            antiAliasing = this.m_uAntiAliasing;
        }
        #endregion

        #region Static
        /// <summary>
        /// Win32 call that returns the handle of the monitor holding the given window, with flags
        /// choosing what to return when the window is on no monitor.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern IntPtr MonitorFromWindow(IntPtr hWnd, uint flags);
        #endregion

        #region Public events
        [Description("Render device error occurred.")]
        [field: NonSerialized]
        public event GJ onRenderDeviceError;

        public event EventHandler DeviceLost;
        public event EventHandler DeviceReset;
        public event EventHandler DeviceDisposing;
        public event EventHandler DeviceCreated;
        public event EventHandler DeviceResized;

        /// <summary>
        /// Each App* method raises its event only if it has subscribers, and the methods are
        /// virtual so that a derived type can hook in before or after the event.
        /// </summary>
        protected virtual void AppDeviceLost(EventArgs e)
        {
            if (this.DeviceLost != null)
            {
                this.DeviceLost(this, e);
            }
        }

        protected virtual void AppDeviceReset(EventArgs e)
        {
            if (this.DeviceReset != null)
            {
                this.DeviceReset(this, e);
            }
        }

        protected virtual void AppDeviceDisposing(EventArgs e)
        {
            if (this.DeviceDisposing != null)
            {
                this.DeviceDisposing(this, e);
            }
        }

        protected virtual void AppDeviceCreated(EventArgs e)
        {
            if (this.DeviceCreated != null)
            {
                this.DeviceCreated(this, e);
            }
        }

        protected virtual void AppDeviceResized(EventArgs e)
        {
            if (this.DeviceResized != null)
            {
                this.DeviceResized(this, e);
            }
        }
        #endregion

        #region Local functions
        /// <summary>
        /// Rebuilds the surface2 colour target and depth-stencil at the current surface size and
        /// binds the depth-stencil to the device.
        /// </summary>
        private void ReallocateStencilBuffer()
        {
            // With a zero width or height nothing is released or created, so the earlier surfaces
            // and depth binding stay as they were.
            if ((this.m_surfaceWidth > 0) && (this.m_surfaceHeight > 0))
            {
                //Release
                if (this.m_renderSurface2 != null)
                {
                    this.m_renderSurface2.Dispose();
                    this.m_renderSurface2 = null;
                }

                // Both surfaces get the same multisample type and quality, because Direct3D 9
                // needs a depth-stencil's multisample setting to match the render target it is
                // used with.
                MultisampleType type = this.YF(this.m_uAntiAliasing);
                int quality = this.m_presentParameters.MultiSampleQuality;

                //Reallocate
                this.m_renderSurface2 = Surface.CreateRenderTarget(this.m_device, this.m_surfaceWidth, this.m_surfaceHeight, Format.A8R8G8B8, type, quality, false);
                //
                if (this.m_depthStencilSurface2 != null)
                {
                    this.m_depthStencilSurface2.Dispose();
                    this.m_depthStencilSurface2 = null;
                }
                //
                this.m_depthStencilSurface2 = Surface.CreateDepthStencil(this.m_device, this.m_surfaceWidth, this.m_surfaceHeight, Format.D24S8, type, quality, false);
                //
                this.m_device.DepthStencilSurface = this.m_depthStencilSurface2;
            }
        }


        /// <summary>
        /// Works like ReallocateStencilBuffer but fills the zen pair, and it leaves the zen
        /// depth-stencil bound to the device.
        /// </summary>
        private void ReallocateZenStencilBuffer()
        {
            if ((this.m_surfaceWidth > 0) && (this.m_surfaceHeight > 0))
            {
                //Release
                if (this.zen_renderSurface != null)
                {
                    this.zen_renderSurface.Dispose();
                    this.zen_renderSurface = null;
                }

                MultisampleType type = this.YF(this.m_uAntiAliasing);
                int quality = this.m_presentParameters.MultiSampleQuality;

                //Reallocate
                this.zen_renderSurface = Surface.CreateRenderTarget(this.m_device, this.m_surfaceWidth, this.m_surfaceHeight, Format.A8R8G8B8, type, quality, false);
                //
                if (this.zen_depthStencilSurface != null)
                {
                    this.zen_depthStencilSurface.Dispose();
                    this.zen_depthStencilSurface = null;
                }
                //
                this.zen_depthStencilSurface = Surface.CreateDepthStencil(this.m_device, this.m_surfaceWidth, this.m_surfaceHeight, Format.D24S8, type, quality, false);
                //
                this.m_device.DepthStencilSurface = this.zen_depthStencilSurface;
            }
        }
        #endregion

        #region Public member functions
        /// <summary>
        /// Begins drawing for direct rendering.
        /// </summary>
        internal void Initialize()
        {
            // A missing device is created here, but CreateDevice can return without one, for
            // example when the control has zero size, so the check below can still find m_device
            // null.
            if (this.m_device == null)
            {
                this.CreateDevice(false);
            }

            // A reference count of zero or less means the control is hidden or its dispatcher is
            // shutting down. With no device either, the image surface is locked and the setup is
            // skipped, so End must take its early path that unlocks.
            if ((this.m_deviceRefs <= 0) || (this.m_device == null))
            {
                this.m_zenControl.m_d3dImageWPF.Lock();
                return;
            }

            // Runs once after construction and again each time m_bResetOnNextRender is set back to
            // true.
            if (this.m_bResetOnNextRender)
            {
                // The surface size is taken from the chart's WZ and VZ values and copied into the
                // present parameters, so the reset or recreation below builds back buffers of that
                // size.
                this.m_surfaceWidth = this.m_zenControl.WZ;
                this.m_surfaceHeight = this.m_zenControl.VZ;

                this.m_presentParameters.BackBufferWidth = this.m_surfaceWidth;
                this.m_presentParameters.BackBufferHeight = this.m_surfaceHeight;

                // Surfaces that belong to the old size are detached from the image and released
                // before the device is reset or rebuilt.
                this.ReallocateResources(true);
                this.AppDeviceCreated(EventArgs.Empty);

                // The device is either reset in place with the new present parameters or, when
                // resets are not used, PG is called and CreateDevice builds a new device.
                if (this.m_bUseDeviceReset)
                {
                    this.m_device.Reset(new PresentParameters[] { this.m_presentParameters });
                }
                else
                {
                    // CreateDevice is called with false, so the rebuilt device gets the same
                    // handling as a first creation.
                    this.PG();
                    this.CreateDevice(false);
                }

                this.AppDeviceResized(EventArgs.Empty);

                // The chosen target is set as render target 0 and given to the image as its back
                // buffer, under a lock that is released straight away. The lock that lasts through
                // the frame is taken at the end of this method.
                if (this.m_bRenderSurface2Enabled)
                {
                    //Allocate color render target
                    this.ReallocateStencilBuffer();
                    //
                    this.m_device.SetRenderTarget(0, this.m_renderSurface2);
                    this.m_device.DepthStencilSurface = this.m_depthStencilSurface2;
                    //
                    this.m_zenControl.m_d3dImageWPF.Lock();
                    this.m_zenControl.m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, this.m_renderSurface2.NativePointer);
                    this.m_zenControl.m_d3dImageWPF.Unlock();
                }
                else if (this.m_bZenOverlayHandling)
                {
                    //Allocate color render target
                    this.ReallocateZenStencilBuffer();
                    //
                    this.m_device.SetRenderTarget(0, this.zen_renderSurface);
                    //
                    this.m_zenControl.m_d3dImageWPF.Lock();
                    // No depth-stencil is set here because ReallocateZenStencilBuffer has already
                    // bound the zen depth-stencil to the device.
                    this.m_zenControl.m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, this.zen_renderSurface.NativePointer);
                    this.m_zenControl.m_d3dImageWPF.Unlock();
                }
                else
                {
                    //
                    if (this.m_renderSurface != null && !this.m_renderSurface.IsDisposed)
                    {
                        // The old wrapper is disposed before render target 0 is fetched again, so
                        // only the newest reference to the device's back buffer is kept.
                        this.m_renderSurface.Dispose();
                    }
                    //
                    this.m_renderSurface = this.m_device.GetRenderTarget(0);
                    //
                    this.m_device.SetRenderTarget(0, this.m_renderSurface);
                    //
                    this.m_zenControl.m_d3dImageWPF.Lock();
                    this.m_zenControl.m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, this.m_renderSurface.NativePointer);
                    this.m_zenControl.m_d3dImageWPF.Unlock();
                }

                //
                this.m_dirtyRect = new Int32Rect(0, 0, this.m_surfaceWidth, this.m_surfaceHeight);
                //

                //Run once
                this.m_bResetOnNextRender = false;
            }

            // This lock stays held while the frame is drawn and End releases it, so every
            // Initialize call needs a matching End.
            this.m_zenControl.m_d3dImageWPF.Lock();
        }

        /// <summary>
        /// End drawing for direct rendering.
        /// </summary>
        internal void End()
        {
            // When presents are disabled, the lock taken in Initialize is released and the method
            // returns without presenting.
            if (this.m_zenControl != null && this.m_zenControl.m_bTweakPresentsDisabled)
            {
                this.m_zenControl.m_d3dImageWPF.Unlock();
                return;
            }

            // Giving the image a zero pointer detaches its back buffer, so no surface is shown
            // while the control is hidden or has no device.
            if ((this.m_deviceRefs <= 0) || (this.m_device == null))
            {
                this.m_zenControl.m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero);
                this.m_zenControl.m_d3dImageWPF.Unlock();
                //
                return;
            }

            // The target chosen in Initialize is checked again, and if its native surface is gone
            // the image is detached and unlocked with no present.
            if (this.m_bRenderSurface2Enabled)
            {
                if ((this.m_renderSurface2 == null) || (this.m_renderSurface2.NativePointer == IntPtr.Zero))
                {
                    this.m_zenControl.m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero);
                    this.m_zenControl.m_d3dImageWPF.Unlock();
                    //
                    return;
                }
            }
            else if (this.m_bZenOverlayHandling)
            {
                if ((this.zen_renderSurface == null) || (this.zen_renderSurface.NativePointer == IntPtr.Zero))
                {
                    this.m_zenControl.m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero);
                    this.m_zenControl.m_d3dImageWPF.Unlock();
                    //
                    return;
                }
            }
            else if ((this.m_renderSurface == null) || (this.m_renderSurface.NativePointer == IntPtr.Zero) || (this.m_zenControl.m_d3dImageWPF.Width < 1) || (this.m_zenControl.m_d3dImageWPF.Height < 1))
            {
                // The default target is handled differently: when the surface or the image size is
                // missing, EL is called and the surface is given back to the image as its back
                // buffer.
                this.EL();
                this.m_zenControl.m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, this.m_renderSurface.NativePointer);
            }

            // The image is marked dirty only when the surface size still matches the rectangle
            // recorded at the last reset. For example, with an 800 by 600 surface and dirty rect,
            // the whole image is marked. After a size change, nothing is marked until Initialize
            // resets again.
            if (this.m_surfaceWidth == this.m_dirtyRect.Width && this.m_surfaceHeight == this.m_dirtyRect.Height)
            {
                if (this.m_bUseDeviceReset)
                {
                    // Both branches mark the same rectangle covering the image's full width and
                    // height, so m_bUseDeviceReset does not change what is marked here.
                    Int32Rect rect = new Int32Rect(0, 0, (int)this.m_zenControl.m_d3dImageWPF.Width, (int)this.m_zenControl.m_d3dImageWPF.Height);
                    this.m_zenControl.m_d3dImageWPF.AddDirtyRect(rect);
                }
                else
                {
                    Int32Rect rect = new Int32Rect(0, 0, (int)this.m_zenControl.m_d3dImageWPF.Width, (int)this.m_zenControl.m_d3dImageWPF.Height);
                    this.m_zenControl.m_d3dImageWPF.AddDirtyRect(rect);
                }
            }

            //
            this.m_zenControl.m_d3dImageWPF.Unlock();

            //
            if (this.m_iVendorID == this.m_iSpecialVendorID)
            {
                // This runs only when m_iVendorID equals m_iSpecialVendorID. The image's back
                // buffer is taken as a BitmapSource after unlocking and shown through img_zen
                // instead of the image surface.
                BitmapSource source = this.m_zenControl.m_d3dImageWPF.GetBackBuffer();

                if (source != null)
                {
                    this.img_zen.Source = source;
                }

                //Clean up
                if (this.m_zenControl.Content is System.Windows.Controls.Canvas)
                {
                    // Any children of an existing Canvas content are cleared before img_zen,
                    // stretched to fill, becomes the control's content.
                    Canvas contentCanvas = this.m_zenControl.Content as Canvas;
                    contentCanvas.Children.Clear();
                }

                this.img_zen.Stretch = Stretch.Fill;
                this.m_zenControl.Content = this.img_zen;
            }
        }

        /// <summary>
        /// Releases the render surfaces, optionally detaching the back buffer.
        /// </summary>
        /// <param name="bForceRelease"></param>
        private void ReallocateResources(bool bForceRelease)
        {
            // The image's back buffer is detached first, under its own lock, so that it does not
            // point at surfaces that are about to be disposed.
            if (bForceRelease && this.m_zenControl.m_d3dImageWPF != null)
            {
                this.m_zenControl.m_d3dImageWPF.Lock();
                this.m_zenControl.m_d3dImageWPF.SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero);
                this.m_zenControl.m_d3dImageWPF.Unlock();
            }

            // The default target wrapper is disposed and cleared here, and the two helpers below
            // release the surface2 and zen pairs. No new surfaces are created in this method.
            if (this.m_renderSurface != null && !this.m_renderSurface.IsDisposed)
            {
                this.m_renderSurface.Dispose();
                this.m_renderSurface = null;
            }

            this.ReallocateRenderSurfaces();
            this.ReallocateFactoryResources2();
        }

        /// <summary>
        /// Disposes only the zen depth-stencil. The zen colour target and any device binding are
        /// left in place.
        /// </summary>
        internal void ReleaseZenDepthStencil()
        {
            if (this.zen_depthStencilSurface != null)
            {
                this.zen_depthStencilSurface.Dispose();
                this.zen_depthStencilSurface = null;
            }
        }

        internal void RecreateDevice()
        {
            this.CreateDevice(false);
        }

        /// <summary>
        /// Creates a depth-stencil only when there is none or it was disposed. It is created
        /// without multisampling, at the current surface size, and then bound. An existing surface2
        /// depth-stencil, even a multisampled one, is reused as it is.
        /// </summary>
        internal void ReallocateDepthBuffer()
        {
            if (this.m_device != null)
            {
                if (this.m_depthStencilSurface2 == null || this.m_depthStencilSurface2.IsDisposed)
                {
                    this.m_depthStencilSurface2 = Surface.CreateDepthStencil(this.m_device, this.m_surfaceWidth, this.m_surfaceHeight, Format.D24S8, MultisampleType.None, 0, false);
                }

                // Binding happens on every call, so this also restores a depth buffer that
                // ReleaseDepthBuffer unbound.
                this.m_device.DepthStencilSurface = this.m_depthStencilSurface2;
            }
        }

        internal void ReleaseDepthBuffer()
        {
            if (this.m_device != null)
            {
                // Only unbinds the depth-stencil from the device. m_depthStencilSurface2 stays
                // alive, so ReallocateDepthBuffer can bind it again without creating a new one.
                this.m_device.DepthStencilSurface = (Surface)null;
            }
        }

        #endregion

        #region Factory handling
        /// <summary>
        /// Releases the zen colour target and depth-stencil and sets both fields to null, so
        /// ReallocateZenStencilBuffer or Initialize has to rebuild them before the overlay path
        /// draws again.
        /// </summary>
        private void ReallocateFactoryResources2()
        {
            //Release
            if (this.zen_renderSurface != null)
            {
                this.zen_renderSurface.Dispose();
                this.zen_renderSurface = null;
            }

            if (this.zen_depthStencilSurface != null && !this.zen_depthStencilSurface.IsDisposed)
            {
                this.zen_depthStencilSurface.Dispose();
                this.zen_depthStencilSurface = null;
            }
        }

        #endregion

        #region Local static functions
        /// <summary>
        /// Keeps m_deviceRefs in step with the control's visibility, and Initialize and End read
        /// that count to decide whether to draw.
        /// </summary>
        private void OnDependencyPropertyChanged_IsVisibleToUser(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // When the dispatcher is shutting down, the count is lowered and nothing else runs, so
            // with the starting value of 1 a single call leaves it at 0 and later frames skip
            // drawing.
            if ((this.m_zenControl != null) && (this.m_zenControl.Dispatcher.HasShutdownStarted))
            {
                this.m_deviceRefs--;

                return;
            }

            try
            {
                //
                bool bIsVisible = false;

                // A NewValue that is not a bool is treated as hidden.
                if (e.NewValue is bool)
                {
                    bIsVisible = (bool)e.NewValue;
                }

                //Via Remote Desktop?
                bool bRemote = System.Windows.Forms.SystemInformation.TerminalServerSession;
                // In a terminal server session the control always counts as visible. The decrement
                // here cancels the increment below, so for example a count of 1 goes to 0 and back
                // to 1, and the chart is still told to draw.
                if (bRemote)
                {
                    bIsVisible = true;

                    this.m_deviceRefs--;
                }

                //
                if (bIsVisible)
                {
                    // Becoming visible raises the count, and the chart is updated only while the
                    // count is above zero.
                    this.m_deviceRefs++;

                    //
                    if (this.m_deviceRefs > 0)
                    {
                        // The chart's BBB is set to WC.H and its XXC method is called.
                        this.m_zenControl.BBB = Arction.WPF.LightningChartUltimate.LightningChartUltimate.WC.H;
                        this.m_zenControl.XXC();
                    }
                }
                else
                {
                    //
                    this.m_deviceRefs--;

                    // Becoming hidden lowers the count and sets BBB to WC.I.
                    this.m_zenControl.BBB = Arction.WPF.LightningChartUltimate.LightningChartUltimate.WC.I;

                    //
                    if (this.m_zenControl.QAB != null)
                    {
                        // QAB is stopped only when it is set.
                        this.m_zenControl.QAB.Stop();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Setup local functions and shaders
        /// <summary>
        /// Releases render surface and depth/stencil surface.
        /// </summary>
        private void ReallocateRenderSurfaces()
        {
            //Release
            if (this.m_renderSurface2 != null && !this.m_renderSurface2.IsDisposed)
            {
                // Disposes and clears the surface2 colour target and depth-stencil if they are
                // still live, so ReallocateStencilBuffer can build new ones.
                this.m_renderSurface2.Dispose();
                this.m_renderSurface2 = null;
            }

            if (this.m_depthStencilSurface2 != null && !this.m_depthStencilSurface2.IsDisposed)
            {
                this.m_depthStencilSurface2.Dispose();
                this.m_depthStencilSurface2 = null;
            }
        }

        /// <summary>
        /// Setup shaders.
        /// </summary>
        /// <param name="shaderFileName"></param>
        /// <param name="errorMessage"></param>
        /// <param name="ma"></param>
        /// <param name="stream"></param>
        /// <param name="bCheckForExistingEffect"></param>
        /// <param name="rectFontsRuntimeShaderFileName"></param>
        /// <returns></returns>
        private Effect SetupShaders(string shaderFileName, out string errorMessage, Macro[] ma, out Stream stream, bool bCheckForExistingEffect, string rectFontsRuntimeShaderFileName)
        {
            //
            stream = null;
            // The same flags, with backward compatibility enabled, are used for compiling and for
            // creating every Effect below.
            ShaderFlags dwShaderFlags = ShaderFlags.None;
            dwShaderFlags |= ShaderFlags.EnableBackwardsCompatibility;

            //Resets
            errorMessage = string.Empty;

            //Access file with Shaders using embedded resources
            Assembly assembly = Assembly.GetExecutingAssembly();
            string assemblyName = assembly.GetName().Name;
            // Embedded resource names are built from the executing assembly's name, a separator
            // string from DK.B and the given file name.
            string shaderFileFullPath = assemblyName + DK.B(1753) + shaderFileName;

            // When both flags are set, the other resource is loaded straight into an Effect,
            // without macros or compiling, and the shader file named first is not read.
            if (bCheckForExistingEffect && this.m_bRuntimeShaderCompiling)
            {
                string rectFontsRuntimeShaderFileFullPath = assemblyName + DK.B(1753) + rectFontsRuntimeShaderFileName;

                // The resource stream is not disposed here. It goes back to the caller through the
                // out parameter, together with the Effect.
                Stream osStreamRO = assembly.GetManifestResourceStream(rectFontsRuntimeShaderFileFullPath);
                //
                Effect shaders = Effect.FromStream(this.m_device, osStreamRO, (Macro[])null, (Include)null, (string)null, dwShaderFlags);
                //
                stream = osStreamRO;

                // This path returns before the first resource name is used.
                return shaders;
            }

            // The source stream is disposed when this block ends, so the caller only gets a stream
            // from the runtime-compile path, and the out stream stays null on the other paths.
            using (Stream osStream = assembly.GetManifestResourceStream(shaderFileFullPath))
            {
                if (osStream != null)
                {
                    //Compile shaders
                    if (this.m_bRuntimeShaderCompiling)
                    {
                        // The macros in ma are applied while compiling. The compiled byte stream
                        // is returned through the out parameter and then used to build the Effect.
                        using (EffectCompiler compiledEffect = EffectCompiler.FromStream(osStream, ma, (Include)null, dwShaderFlags))
                        {
                            //Compile
                            stream = compiledEffect.CompileEffect(dwShaderFlags);
                        }

                        //Create from compiled obj
                        if (stream != null)
                        {
                            // The Effect is built from the compiled stream, so the macros have
                            // already been applied and none are passed here.
                            Effect shaders = Effect.FromStream(this.m_device, stream, (Macro[])null, (Include)null, (string)null, dwShaderFlags);
                            return shaders;
                        }
                    }
                    else
                    {
                        // Without runtime compiling, the Effect is created straight from the
                        // embedded source stream with the macros applied.
                        return Effect.FromStream(this.m_device, osStream, ma, (Include)null, (string)null, dwShaderFlags);
                    }
                }
            }

            // Null means either that the resource was not found or that compiling produced no
            // stream.
            return null;
        }
        #endregion

        #region Miscellaneous
        /// <summary>
        /// DirectX 3D rendering device capabilities.
        /// </summary>
        internal Arction.WPF.LightningChartUltimate.RenderDeviceInfo GetRenderDeviceInfo()
        {
            // The default struct is returned when there is no Direct3D object, so Created is false
            // and every other field is zero, false or null.
            Arction.WPF.LightningChartUltimate.RenderDeviceInfo info = default(Arction.WPF.LightningChartUltimate.RenderDeviceInfo);

            if (this.m_d3d != null)
            {
                info.Created = true;
                //
                info.VendorID = this.m_iVendorID;
                info.Description = this.m_sAdapterDescription;
                info.PureDevice = this.m_bPureDevice;
                info.FastVertexFormat = this.m_bFastFVFs;
                info.HardwareVertexProcessing = this.m_bHardwareVertexProcessing;
                // Anti-aliasing is reported only when the flag is set and the device allows more
                // than zero levels, so a true flag with a maximum of 0 is reported as false.
                info.AntiAliasingSupported = this.m_bAntiAliasingSupported && (this.m_Specific_Direct3D9AA_Max > 0);
                info.ShaderModel3 = this.m_bShaderModel3;
                // 32-bit index buffers are reported only when m_eIndexSize equals WI.B.
                info.IndexBuffers32Bit = (this.m_eIndexSize == WI.B);
                info.IndexBufferMaxSize = this.m_iMaximumIndices;
                info.TexturesSizesNonPowerOf2 = this.m_bTexturesNonPow2;
                info.TextureMaxWidth = this.m_iTextureMaxWidth;
                info.TextureMaxHeight = this.m_iTextureMaxHeight;
            }

            return info;
        }

        /// <summary>
        /// Creates the rendering device, falling back to the reference device when needed.
        /// </summary>
        private void CreateDevice(bool bForceRelease)
        {
            // Both fields are reset at the start of each attempt, so a failed attempt cannot leave
            // a value from an earlier device.
            this.m_vendorType2 = FJ.A;
            this.m_bRemoteSession = false;

            //Zero size?
            if (this.m_zenControl.ActualWidth < 1 || this.m_zenControl.ActualHeight < 1)
            {
                // A control smaller than 1 by 1 gets no device and the vendor type FJ.K, and
                // Initialize then takes its early path.
                this.m_vendorType2 = FJ.K;
                return;
            }

            bool bUseSoftwareRendering = false;
            // With no render options, renderType stays Auto and software rendering stays off, so
            // the registry check below is never reached.
            Arction.WPF.LightningChartUltimate.RendererDeviceType renderType = Arction.WPF.LightningChartUltimate.RendererDeviceType.Auto;

            //Check if software rendering is forced by app.
            if (this.m_zenControl.m_renderOptions != null)
            {
                renderType = this.m_zenControl.m_renderOptions.m_deviceType;

                //Check
                bUseSoftwareRendering = (renderType == Arction.WPF.LightningChartUltimate.RendererDeviceType.SoftwareOnly);

                // The registry setting is checked only in Auto mode, so an explicitly requested
                // device type is not changed by it.
                if (renderType == Arction.WPF.LightningChartUltimate.RendererDeviceType.Auto && JJ.IsSoftwareRenderingForced())
                {
                    bUseSoftwareRendering = true;
                }
            }

            bool successfull = false;
            FJ hardwareAcceleratedVendorType = FJ.A;

            //No hardware?
            if (!bUseSoftwareRendering)
            {
                try
                {
                    // A hardware device is tried first through WF, which sets the vendor type.
                    this.m_vendorType2 = this.WF(this.m_zenControl, bForceRelease, DeviceType.Hardware);

                    // FJ.G returns at once, with no fallback to the reference device.
                    if (this.m_vendorType2 == FJ.G)
                    {
                        return;
                    }

                    // successfull is taken from a comparison of hardwareAcceleratedVendorType with
                    // FJ.A.
                    successfull = (hardwareAcceleratedVendorType == FJ.A);
                }
                catch (Exception ex)
                {
                    successfull = false;

                    // Only the error about the DirectX files not being found is passed to the
                    // chart's ZYC as AssemblyNotFound. Any other exception just marks the hardware
                    // attempt as failed.
                    if (ex.Message == Arction.DirectXInit.DirectXInit.ErrorMessageArctionDirectXFilesNotFound)
                    {
                        //Error check
                        this.m_zenControl.ZYC(Arction.WPF.LightningChartUltimate.ErrorType.AssemblyNotFound, this, ex.Message, ex.StackTrace, false);
                    }
                }
            }

            // The reference device is used when software rendering was chosen, or when the
            // hardware attempt failed in Auto mode. Other modes get no fallback after a hardware
            // failure.
            if (bUseSoftwareRendering || (!successfull && renderType == Arction.WPF.LightningChartUltimate.RendererDeviceType.Auto))
            {
                try
                {
                    this.m_vendorType2 = this.WF(this.m_zenControl, bForceRelease, DeviceType.Reference);
                }
                catch (Arction.WPF.LightningChartUltimate.ChartException ex)
                {
                    // A ChartException from the reference attempt is shown in a message box and
                    // not thrown again, so the caller must check m_device.
                    System.Windows.MessageBox.Show(Arction.WPF.LightningChartUltimate.ChartTools.ErrorTypeToString(ex.ErrorType), ex.ErrorDescription);
                }
            }
        }

        /// <summary>
        /// Checks whether software rendering is requested in the registry.
        /// </summary>
        /// <returns></returns>
        internal static bool IsSoftwareRenderingForced()
        {
            // Returns true only when the value read is exactly 1. A missing key or value, or any
            // exception while reading, gives false.
            bool bSpecial = false;

            //
            RegistryKey hkcu = Registry.CurrentUser;
            RegistryKey keyVal = null;

            try
            {
                // The subkey is opened read-only, and a missing value reads as the default 0.
                if (hkcu != null)
                {
                    //Access key
                    keyVal = hkcu.OpenSubKey(DK.B(58656), false);

                    if (keyVal != null)
                    {
                        // A value that is not an int fails the cast, the exception is caught by
                        // the empty catch, and the result stays false.
                        int val = (int)keyVal.GetValue(DK.B(58725), 0);
                        if (val == 1)
                        {
                            bSpecial = true;
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // The finally block closes and disposes both keys on every path, including after
                // an exception.
                if (keyVal != null)
                {
                    keyVal.Close();
                    keyVal.Dispose();
                }

                if (hkcu != null)
                {
                    hkcu.Close();
                    hkcu.Dispose();
                }
            }

            // Only the value 1 under the current user's key gives true, and the default is false.
            return bSpecial;
        }
        #endregion
    }

}
