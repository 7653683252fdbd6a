using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Arction.Licensing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.BindableCharting.Views;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers (the control's field block, constructor and the public members its
    /// users call are in no part of the tree). The licence is checked when the control is created; 026's check
    /// refuses every key, so the feature counts stay zero and the frame shows no content. The rendering engine
    /// (m_rd) is created at the first frame from ChartRenderOptions.DeviceType, as the WPF chart creates its own;
    /// it needs a Direct3D device, and without one the device info is left at its defaults.
    /// </summary>
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode, IWeakEventListener, IDisposable
    {
        /// <summary>
        /// How many of each licensed feature the licence grants; all zero without a licence.
        /// </summary>
        internal static byte[] _featureNumbers = new byte[32];

        internal Views.ViewXY.ViewXY m_viewXY;
        internal IRenderingEngine m_rd;
        private RenderOptionsCommon m_renderOptions;
        private CustomLicense m_license;
        private int m_iUpdateCount;
        private bool m_bTweakPresentsDisabled;

        public LightningChartUltimate()
        {
            m_renderOptions = new RenderOptionsCommon();
            m_viewXY = new Views.ViewXY.ViewXY(this);
            m_title = new Titles.ChartTitle(this);
            m_chartOptions = new ChartOptions(this);
            try
            {
                m_license = LicenseChecker.Validate(GetType(), new LicenseInstance(this, string.Empty, DesignerProperties.GetIsInDesignMode(this)), null);
            }
            catch (Exception)
            {
                m_license = null;
            }
        }

        public RenderOptionsCommon ChartRenderOptions
        {
            get { return m_renderOptions; }
        }

        public Views.ViewXY.ViewXY ViewXY
        {
            get { return m_viewXY; }
        }

        /// <summary>
        /// Holds back redrawing until the matching EndUpdate; calls nest.
        /// </summary>
        public void BeginUpdate()
        {
            m_iUpdateCount++;
        }

        /// <summary>
        /// Ends one BeginUpdate; the last one redraws the chart once.
        /// </summary>
        public void EndUpdate()
        {
            if (m_iUpdateCount == 0)
                throw new InvalidOperationException("EndUpdate called without a matching BeginUpdate.");
            m_iUpdateCount--;
            if (m_iUpdateCount == 0)
                SetAllDataChangedToTrue();
        }

        /// <summary>
        /// Ends each frame without the device's own present: the frame is shown through the WPF image alone.
        /// </summary>
        public void TweakDisablePresent()
        {
            m_bTweakPresentsDisabled = true;
        }

        /// <summary>
        /// What the rendering engine reports about its device; defaults (Created false) without an engine.
        /// </summary>
        public RenderDeviceInfo GetRenderDeviceInfo()
        {
            RenderDeviceInfo info = default(RenderDeviceInfo);
            if (m_rd != null)
            {
                Arction.RenderingDefinitions.RenderDeviceInfo engineInfo = m_rd.GetRenderDeviceInfo();
                info.Created = engineInfo.Created;
                info.FastVertexFormat = engineInfo.FastVertexFormat;
                info.AntiAliasingSupported = engineInfo.AntiAliasingSupported;
                info.D2Dv11Supported = engineInfo.D2Dv11Supported;
            }
            return info;
        }

        public bool IsUsingHardwareRendering()
        {
            return m_rd != null && m_rd.IsUsingHardwareRendering();
        }

        /// <summary>
        /// A node of the chart's tree has changed: the chart draws again, once the updates in progress end.
        /// </summary>
        public void Decomposition(object sender, object o, uint flags, string text)
        {
            SetAllDataChangedToTrue();
        }

        /// <summary>
        /// A node below the chart has changed (the other naming of Decomposition).
        /// </summary>
        void global::A.A.WDC(object sender, object o, uint flags, string text)
        {
            Decomposition(sender, o, flags, text);
        }

        /// <summary>
        /// The setting that decides which hints show has changed: they are shown anew with the next frame.
        /// </summary>
        internal void InvalidateHintsVisibility()
        {
            SetAllDataChangedToTrue();
        }

        /// <summary>
        /// The chart's weak events (ChartWeakEventManager): a redraw timer's tick, or a switch of the user session
        /// (which loses the rendering device). Either way the chart draws again.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType != typeof(ChartWeakEventManager))
                return false;
            SetAllDataChangedToTrue();
            return true;
        }

        /// <summary>
        /// Releases the rendering engine and the view.
        /// </summary>
        public void Dispose()
        {
            DisposeRenderingEngine();
            if (m_viewXY != null)
            {
                m_viewXY.Dispose();
                m_viewXY = null;
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            KS = (int)sizeInfo.NewSize.Width;
            JS = (int)sizeInfo.NewSize.Height;
            m_viewXY.m_bResizing = true;
            m_viewXY.SetGraphArea(KS, JS);
            m_bDataChanged = true;
        }

        /// <summary>
        /// The chart's redraw requests (EndUpdate, changes of its data, series, axes and size) end here, on the UI
        /// thread: without a usable engine one is created, then, unless updates are held back (BeginUpdate, a zoom
        /// in progress), a frame is rendered into the image the control shows when something has changed since the
        /// last one.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (m_iUpdateCount > 0 || _ignoreRenderingCounter > 0)
                return;
            if (m_rd == null || !m_rd.IsValidDevice())
                StartDevice();
            if (m_rd != null && m_rd.IsReadyForDrawing() && KS > 1 && JS > 1 && (m_bDataChanged || !m_rd.HasRenderedImage))
                RenderFrame();
        }

        /// <summary>
        /// One frame, in the WPF chart's order: the engine takes the image's size, the frame is started and cleared,
        /// the XY view is drawn when the licence grants the XY or map feature (026 grants none, so the frame stays
        /// empty), and the frame is ended (presented by the device unless TweakDisablePresent was called) and handed
        /// to the WPF image.
        /// </summary>
        private void RenderFrame()
        {
            m_bDataChanged = false;
            m_rd.BeginRenderWPF(KS, JS);
            bool frameEnded = false;
            try
            {
                m_rd.StartDrawingFrame(true);
                m_rd.Clear(ColorRD.Black, 1f, 0);
                if (_featureNumbers[8] > 0 || _featureNumbers[9] > 0)
                    PrepareXYDrawing();
                frameEnded = true;
                if (m_rd.EndDrawingFrame(m_bTweakPresentsDisabled, false) != EnumEndDrawingFrameResult.OK)
                    m_bDataChanged = true;
            }
            finally
            {
                if (!frameEnded)
                    m_rd.EndDrawingFrame(true, true);
                m_rd.EndRenderWPF();
            }
        }

        /// <summary>
        /// Creates the rendering engine for ChartRenderOptions.DeviceType as the WPF chart does: the engines the type
        /// allows are tried in order (Direct3D 11 and 9, hardware before software) and the first that initializes
        /// for this control is kept and linked to the image the control shows. A type of None creates none.
        /// </summary>
        private void StartDevice()
        {
            DisposeRenderingEngine();
            foreach (bool[] candidate in EngineCandidates(m_renderOptions.DeviceType))
            {
                IRenderingEngine engine = candidate[0] ? new Arction.RenderingEngine11.RenderingEngine11() : new Arction.RenderingEngine9.RenderingEngine9();
                EngineInitSettings settings = new EngineInitSettings();
                settings.deviceType = candidate[1] ? DeviceType.Hardware : DeviceType.Software;
                settings.wpfControl = true;
                settings.sizeDPIFactor = new Arction.RenderingDefinitions.SizeFloat(1f, 1f);
                settings.Width = Math.Max(1, KS);
                settings.Height = Math.Max(1, JS);
                bool initialized;
                try
                {
                    initialized = engine.Initialize(this, settings);
                }
                catch (Exception)
                {
                    initialized = false;
                }
                if (initialized)
                {
                    m_rd = engine;
                    break;
                }
                engine.Dispose();
            }
            if (m_rd == null)
                return;
            // The image the engine renders into, shown as the chart's content.
            D3DImageCopy d3dImage = new D3DImageCopy();
            Content = new Image { Source = d3dImage, Stretch = Stretch.None, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
            m_rd.SetWPFImage(d3dImage);
            m_bDataChanged = true;
        }

        /// <summary>
        /// The engines a device type allows, in the order they are tried: { Direct3D 11, hardware }.
        /// </summary>
        private static bool[][] EngineCandidates(RendererDeviceType deviceType)
        {
            bool[] hardware11 = { true, true }, hardware9 = { false, true }, software11 = { true, false }, software9 = { false, false };
            switch (deviceType)
            {
                case RendererDeviceType.Auto:
                case RendererDeviceType.AutoPreferD11:
                    return new[] { hardware11, hardware9, software11, software9 };
                case RendererDeviceType.AutoPreferD9:
                    return new[] { hardware9, hardware11, software11, software9 };
                case RendererDeviceType.HardwareOnlyD11:
                    return new[] { hardware11 };
                case RendererDeviceType.HardwareOnlyD9:
                    return new[] { hardware9 };
                case RendererDeviceType.SoftwareOnlyD11:
                    return new[] { software11 };
                case RendererDeviceType.SoftwareOnlyD9:
                    return new[] { software9 };
                default:
                    return new bool[0][];
            }
        }

        /// <summary>
        /// Releases the engine and unlinks it from the image; the drawing context over it goes with it.
        /// </summary>
        private void DisposeRenderingEngine()
        {
            if (m_rd == null)
                return;
            m_rd.SetWPFImage(null);
            m_rd.Dispose();
            m_rd = null;
            QAB = null;
        }
    }
}
