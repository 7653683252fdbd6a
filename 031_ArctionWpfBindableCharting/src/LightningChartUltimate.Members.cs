using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Arction.Licensing;
using Arction.RenderingEngine;
using Arction.Wpf.BindableCharting.Views;

namespace Arction.Wpf.BindableCharting
{
    /// <summary>
    /// Written for this build from its callers (the control's field block, constructor and the public members its
    /// users call are in no part of the tree). The licence is checked when the control is created; 026's check
    /// refuses every key, so the feature counts stay zero and the frame shows no content. The rendering engine
    /// (m_rd) needs a Direct3D device, which these machines lack: without it the device info is left at its
    /// defaults.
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
                InvalidateVisual();
        }

        /// <summary>
        /// Stops presenting rendered frames.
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
            if (m_iUpdateCount == 0)
                InvalidateVisual();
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
            InvalidateVisual();
        }

        /// <summary>
        /// The chart's weak events (ChartWeakEventManager): a redraw timer's tick, or a switch of the user session
        /// (which loses the rendering device). Either way the chart draws again.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType != typeof(ChartWeakEventManager))
                return false;
            InvalidateVisual();
            return true;
        }

        /// <summary>
        /// Releases the rendering engine and the view.
        /// </summary>
        public void Dispose()
        {
            if (m_rd != null)
            {
                m_rd.Dispose();
                m_rd = null;
            }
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
        }
    }
}
