/*
 * Keeps the chart-wide rendering options, such as anti-aliasing level and line anti-aliasing type,
 * font quality, VSync, line offset, device type, GPU preference, headless mode and frame rate
 * limiting, and passes them to the rendering device behind H when one exists. Each setter stores
 * its value first. If H or its device m_rd is missing, the setter clears
 * m_bRenderOptionsAlreadySetToDevice; otherwise it applies the change to the device at once, by
 * recreating resources or the device, or by resetting render state for the next paint. TDC runs
 * when owners are assigned and uses that flag to push pending settings later. It recreates the
 * device when the device type, anti-alias level, font quality or force-recreate setting differs;
 * otherwise it syncs VSync and re-applies line anti-aliasing and offset. The nested ViewXY options
 * object is created in the constructor and re-owned by this node on every TDC call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Media;
using Arction.RenderingEngine11;
using Arction.RenderingEngine9;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewPie3D;
using Arction.Wpf.Charting.Views.ViewSmith;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.SeriesPolar;
using Arction.Wpf.Charting.SeriesRound;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Views
{

    /// <summary>
    /// View rendering options.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.Wpf.Charting.TypeConverters.GeneralTypeConverter))]
    [Description("View rendering options.")]
    public partial class RenderOptionsCommon : ChartNode
    {
        #region fields

        /// <summary>
        /// Default font quality.</summary>
        internal const FontsRenderingQuality C_FONTS_QUALITY_VALUE = FontsRenderingQuality.Mid;

        /// <summary>
        /// Line anti-aliasing type used when the view is not a View2D; QLAA by default, unlike the
        /// 2D default of ALAA.
        /// </summary>
        internal LineAntiAliasingType m_LineAAType3D = LineAntiAliasingType.QLAA;

        /// <summary>
        /// Thread-safe updates always.</summary>
        internal Boolean m_bThreadSafeUpdates = false;

        /// <summary>
        /// Only stored and reported through PerformAction; nothing else in this class reads it.
        /// </summary>
        internal Int32 m_iRemoteDesktopVendorId = 0;

        /// <summary>
        /// Rendering options for the ViewXY. </summary>
        internal Arction.Wpf.Charting.Views.ViewXY.RenderOptionsViewXY m_renderOptionsViewXY = null;

        /// <summary>
        /// None means no device type has been requested; InitializeRenderingDevice does nothing
        /// while the value is None.
        /// </summary>
        internal RendererDeviceType m_deviceType = RendererDeviceType.None;

        /// <summary>
        /// Compared in TDC with the device's own ForceRecreateDeviceOnResize; when they differ, the
        /// device is recreated.
        /// </summary>
        internal Boolean m_bForceDeviceCreateOnResize;

        /// <summary>
        /// Explicit headless request, set through HeadlessMode or RenderingSettings; only this
        /// flag, not m_bInService, allows InitializeRenderingDevice to run.
        /// </summary>
        Boolean m_bHeadlessMode = false;

        /// <summary>
        /// True when the process runs in Windows session 0, the services session; HeadlessMode then
        /// reads as true even if it was never set.
        /// </summary>
        Boolean m_bInService = false;

        /// <summary>
        /// Default for updating the chart always on resize.</summary>
        internal const Boolean C_UPDATE_CHART_ALWAYS_ON_RESIZE = true;

        /// <summary>
        /// Default limited frame rate.
        /// </summary>
        private const Double m_dfFRAMERATE_LIMIT_UI = 40;

        /// <summary>
        /// Default chart update method.
        /// </summary>
        internal const ChartUpdateTypes C_DEFAULT_CHART_UPDATE_STYLE = ChartUpdateTypes.Sync;

        /// <summary>
        /// This is the frame interval in milli seconds. It's calculated based on limit frame rate. 
        /// </summary>
        [NonSerialized]
        private Int32 m_iFrameInterval;

        /// <summary>
        /// Together with m_dFrameRateLimitUI, decides m_iFrameInterval; only LimitedFrameRate gives
        /// a non-zero interval.
        /// </summary>
        private ChartUpdateTypes m_eChartUpdateStyle = ChartUpdateTypes.Sync;

        /// <summary>
        /// False means at least one option changed while no device was there to take it. TDC then
        /// pushes the stored values to the device and sets the flag back to true.
        /// </summary>
        internal Boolean m_bRenderOptionsAlreadySetToDevice = false;

        /// <summary>
        /// Wait for vertical refresh.</summary>
        internal Boolean m_bVSync = false;

        /// <summary>
        /// Anti-alias level, where 1 means no anti-aliasing; SetAntiAliasFactor maps 0 to 1.
        /// </summary>
        internal UInt32 m_uiAntiAliasLevel = 4;

        internal LineAntiAliasingType m_LineAAType2D = LineAntiAliasingType.ALAA;

        internal FontsRenderingQuality m_fontsQuality = C_FONTS_QUALITY_VALUE;

        /// <summary>
        /// Offset applied to line coordinates by RenderingEngine11, half a pixel on each axis by
        /// default.
        /// </summary>
        internal PointFloat m_LineOffset = new PointFloat(0.5f, 0.5f);

        internal Boolean m_bUpdateOnResize = C_UPDATE_CHART_ALWAYS_ON_RESIZE;

        internal Int32 m_iUpdateOnResizeTimeInterval = 1000;

        internal Boolean m_bD2DEnabled = true;

        internal GPUPreference m_gpuPreference = Arction.Wpf.Charting.GPUPreference.PreferHighPerformanceGraphics;

        /// <summary>
        /// Frames per second used by UpdateIntervalX; 40 by default, which gives a 25 ms interval
        /// in LimitedFrameRate mode.
        /// </summary>
        private Double m_dFrameRateLimitUI = m_dfFRAMERATE_LIMIT_UI;
        #endregion fields

        #region ctor

        public RenderOptionsCommon() : this(null)
        {
        }

        public RenderOptionsCommon(IChartNode chart) : this(chart, null)
        {
        }

        /// <summary>
        /// Order matters: SetHeadlessMode first reads the session ID, then the ViewXY options are
        /// created with this node as owner. Any RenderingSettings values then override the field
        /// defaults, including m_bHeadlessMode.
        /// </summary>
        internal RenderOptionsCommon(IChartNode chart, RenderingSettings renderingSettings) : base(chart)
        {
            // m_bInService is set from the current process's session before anything else.
            SetHeadlessMode();

            RefreshRenderOptionsProperties();

            if (renderingSettings != null)
            {
                m_uiAntiAliasLevel = renderingSettings.AntiAliasLevel;
                m_bVSync = renderingSettings.WaitforVSync;
                m_bD2DEnabled = renderingSettings.D2DEnabled;
                m_deviceType = renderingSettings.DeviceType;
                m_bHeadlessMode = renderingSettings.HeadlessMode;
            }
        }
        #endregion ctor

        #region methods

        /// <summary>
        /// Milliseconds between frames when UpdateType is LimitedFrameRate, and 0 in every other
        /// case; only UpdateIntervalX writes the field.
        /// </summary>
        internal Int32 FrameInterval
        {
            get
            {
                return this.m_iFrameInterval;
            }
        }

        /// <summary>
        /// Stores the level without touching the device or m_bRenderOptionsAlreadySetToDevice,
        /// unlike the AntiAliasLevel setter.
        /// </summary>
        internal void SetAntiAliasLevel(UInt32 ui)
        {
            m_uiAntiAliasLevel = ui;
        }

        /// <summary>
        /// Stores the new level and then pushes it to the device when the device exists, is live
        /// and the level has actually changed. The render-target resources that depend on view size
        /// are recreated before the device receives the new factor. The view is then invalidated so
        /// the next paint uses it.
        /// </summary>
        internal void SetAntiAliasFactor(UInt32 ui)
        {
            // 1 = no AA
            UInt32 uiOld = this.m_uiAntiAliasLevel;
            // UInt32 cannot be negative, so this catches only 0, which is turned into 1 (no
            // anti-aliasing).
            if (ui <= 0)
            {
                ui = 1;
            }

            // Without a view or device, the value is only stored and marked as pending for TDC to
            // apply.
            if (H == null || this.H.m_viewXY == null || this.H.m_rd == null)
            {
                this.m_uiAntiAliasLevel = ui;
                this.m_bRenderOptionsAlreadySetToDevice = false;
                return;
            }

            // update linear antialiasing factor of device if it has already been created 
            this.m_uiAntiAliasLevel = ui;
            // A repeated value skips the costly resource recreation; a device that is present but
            // not live also gets only the stored value.
            if (uiOld != this.m_uiAntiAliasLevel && this.H.IsValidAndLive(false) && this.H.m_rd != null)
            {
                this.H.RecreateRTSizeDependentOfViewResourcesRenderThread();

                // if currently inside BeginScene (measuring) ->
                // do not reset render state to 3dcommon mode.
                // if not, reset device to 3d common mode
                this.H.BeginSceneAlreadyCalled(false);

                // The field is passed by ref, so any value the device writes back becomes the
                // stored level.
                this.H.m_rd.SetAntiAliasFactor(ref m_uiAntiAliasLevel);

                this.H.InvalidateVisual();
            }
        }

        /// <summary>
        /// recalc forces the update even when the value is unchanged; TDC uses this to re-apply
        /// stored settings to a device.
        /// </summary>
        private void SetLineAntiAliasingType2D(LineAntiAliasingType aatype2d, Boolean recalc = false)
        {
            // The field is written before the device check, so the choice is kept even when no
            // device exists yet.
            if (m_LineAAType2D != aatype2d || recalc)
            {
                m_LineAAType2D = aatype2d;
                // No device yet: the change is marked as pending so TDC applies it once the device
                // exists.
                if (H == null || this.H.m_rd == null)
                {
                    this.m_bRenderOptionsAlreadySetToDevice = false;
                    return;
                }

                // event only for 2D
                if (this.H.ViewXYBase is View2D && this.H.m_rd is RenderingEngine11.RenderingEngine11)
                {
                    ((this.H.m_rd as RenderingEngine11.RenderingEngine11)).QLAA = (m_LineAAType2D == LineAntiAliasingType.QLAA);
                    // Render state is reset for the next paint instead of at once, so several
                    // option changes are picked up together.
                    this.H.ResetRenderStateNextPaint();
                }
            }
        }

        /// <summary>
        /// Mirrors SetLineAntiAliasingType2D, but reaches the device only when the view is not a
        /// View2D.
        /// </summary>
        private void SetLineAntiAliasingType3D(LineAntiAliasingType aatype3d, Boolean recalc = false)
        {
            if (m_LineAAType3D != aatype3d || recalc)
            {
                m_LineAAType3D = aatype3d;
                // Same pending rule as the 2D setter: the stored value waits for TDC when there is
                // no device.
                if (H == null || this.H.m_rd == null)
                {
                    this.m_bRenderOptionsAlreadySetToDevice = false;
                    return;
                }

                // event only for 3D
                if (!(this.H.ViewXYBase is View2D) && this.H.m_rd is Arction.RenderingEngine11.RenderingEngine11)
                {
                    ((this.H.m_rd as Arction.RenderingEngine11.RenderingEngine11)).QLAA = (m_LineAAType3D == LineAntiAliasingType.QLAA);
                    this.H.ResetRenderStateNextPaint();
                }
            }
        }

        /// <summary>
        /// Same change, force and pending rules as the line anti-aliasing setters; the offset is
        /// passed only to a RenderingEngine11 device, converted with ToRPointf.
        /// </summary>
        private void SetLineOffset(PointFloat offset, Boolean recalc = false)
        {
            if (m_LineOffset != offset || recalc)
            {
                m_LineOffset = offset;
                if (H == null || this.H.m_rd == null)
                {
                    // Pending until TDC calls this again with recalc set to true.
                    this.m_bRenderOptionsAlreadySetToDevice = false;
                    return;
                }

                // event
                if (this.H.m_rd is Arction.RenderingEngine11.RenderingEngine11)
                {
                    ((this.H.m_rd as Arction.RenderingEngine11.RenderingEngine11)).LineOffset = m_LineOffset.ToRPointf(); ;
                    this.H.ResetRenderStateNextPaint();
                }
            }
        }

        /// <summary>
        /// Stores the value first; the device is touched only when a view and a device exist and
        /// the value differs from the old one.
        /// </summary>
        private void SetVSync(Boolean bEnabled)
        {
            Boolean bOld = this.m_bVSync;
            this.m_bVSync = bEnabled;

            if (H == null || this.H.m_viewXY == null || this.H.m_rd == null)
            {
                this.m_bRenderOptionsAlreadySetToDevice = false;
                return;
            }

            if (bOld != this.m_bVSync)
            {
                // Size-dependent resources are recreated in the render path before the device's
                // VSync setting changes.
                this.H.RecreateRTSizeDependentOfViewResourcesInRender();
                this.H.m_rd.SetVSync(this.m_bVSync);
                this.H.ResetRenderStateNextPaint();
            }
        }

        /// <summary>
        /// Changing font quality informs the device and then clears every title's cached rectangle
        /// in the chart, so titles are measured and drawn again at the new quality.
        /// </summary>
        private void SetFontsQuality(FontsRenderingQuality q)
        {
            FontsRenderingQuality oldv = this.m_fontsQuality;
            this.m_fontsQuality = q;

            if (H == null || this.H.m_viewXY == null || this.H.m_rd == null)
            {
                this.m_bRenderOptionsAlreadySetToDevice = false;
                return;
            }

            if (oldv != this.m_fontsQuality)
            {
                // HighqualityFontConflictCheck runs before the device receives the new quality.
                this.H.HighqualityFontConflictCheck();

                // inform rendering llayer 
                this.H.m_rd.SetFontsQuality(this.m_fontsQuality);

                // force all title wordclouds into repaint (in order to repaint them with the
                // requested quality)
                List<Object> tested = new List<Object>(100000);
                // The walk starts at H, the whole chart, and the list of visited objects stops it
                // from entering cycles or repeating shared nodes.
                Test(this.H, tested);
                // The list is only needed during the walk and is emptied at once afterwards.
                tested.Clear();

                // A full repaint follows, so every title is drawn again after its cached rectangle
                // is cleared.
                this.H.FullRepaint();
            }
        }

        /// <summary>
        /// A non-null value is adopted and given this node as owner. Null is replaced by a new
        /// default RenderOptionsViewXY, so ViewXY reads as non-null after any assignment.
        /// </summary>
        private void SetRenderOptionsViewXY(Arction.Wpf.Charting.Views.ViewXY.RenderOptionsViewXY roViewXY)
        {
            this.m_renderOptionsViewXY = roViewXY;
            if (this.m_renderOptionsViewXY != null)
            {
                this.m_renderOptionsViewXY.SetOwner(this);
            }
            else
            {
                RefreshRenderOptionsProperties();
            }
        }

        /// <summary>
        /// Having device recreated every repaint slows down the rendering, but
        /// some virtual machines require this (VMWare for example).
        /// </summary>
        private void SetForceRecreateDeviceOnResize(Boolean forceRecreate)
        {
            // Old value kept to decide whether render state must be reset.
            Boolean old = this.m_bForceDeviceCreateOnResize;
            this.m_bForceDeviceCreateOnResize = forceRecreate;

            if (H == null || this.H.m_viewXY == null || this.H.m_rd == null)
            {
                this.m_bRenderOptionsAlreadySetToDevice = false;
                return;
            }

            // update forcerecreatedeviceonsize is state
            if (this.m_bForceDeviceCreateOnResize != this.H.m_rd.ForceRecreateDeviceOnResize())
            {
                this.H.RecreateDeviceRenderThread();
            }

            if (old != this.m_bForceDeviceCreateOnResize)
            {
                this.H.ResetRenderStateNextPaint();
            }
            // The device now matches this setting, so nothing is left pending for TDC.
            this.m_bRenderOptionsAlreadySetToDevice = true;
        }
 
        [Description("Determines if the D2D system is used or not. Text rendering does not work on DX11 without D2D. This is intended only as Debug measure at this time, and the property will be removed later.")]
        [DefaultValue(false)]
        public Boolean D2DEnabled
        {
            get
            {
                return m_bD2DEnabled;
            }
        }

        /// <summary>
        /// Session 0 is the Windows services session, which has no interactive desktop.
        /// </summary>
        private void SetHeadlessMode()
        {
            m_bInService = (Process.GetCurrentProcess().SessionId == 0) ? true : false;
        }

        #endregion methods

        #region private helper methods
        /// <summary>
        /// This method iterates through all chart node property values recursively and resets
        /// the cached rectangles of the titles.
        /// </summary>
        /// <param name="obj">
        /// The chart node from which to iterate from </param>
        private void Test(Object obj, List<Object> tested)
        {
            // Null values and strings end the walk; a string has no chart nodes to visit.
            if (obj == null || obj is String)
            {
                return;
            }

            // Only public instance properties are read, so private fields that hold chart nodes
            // are not walked.
            PropertyInfo[] pis = obj.GetType().GetProperties(BindingFlags.Public|BindingFlags.Instance);
            foreach (PropertyInfo p in pis)
            {
                if (p.CanRead)
                {
                    Object o = null;
                    // Getters that throw, including indexers called here without an index, simply
                    // yield null and are skipped.
                    try { o = p.GetValue(obj, null); } catch { }
                    if (o != null)
                    {
                        try
                        {
                            // A title's cached rectangle is cleared even when the title was
                            // already visited, because this runs before the visited check.
                            if (o is TitleBase)
                            {
                                (o as TitleBase).m_chRectangle = System.Drawing.RectangleF.Empty;
                            }

                            // Each object is walked once: the list records every visited value,
                            // whether or not it is a chart node.
                            if (!tested.Contains(o))
                            {
                                tested.Add(o);
                                // Array elements are walked only when they are chart nodes; other
                                // elements are skipped.
                                if (o.GetType().IsArray)
                                {
                                    Array a = o as Array;
                                    foreach (Object d in a)
                                    {
                                        if (d is IChartNode)
                                        {
                                            Test(d, tested);
                                        }
                                    }
                                }
                                else
                                {
                                    // Only properties declared as List<T> are enumerated; other
                                    // collection types fall to the IChartNode check below.
                                    if (p.PropertyType.IsGenericType && (p.PropertyType.GetGenericTypeDefinition() == typeof(List<>)))
                                    {
                                        System.Collections.IEnumerable list = (System.Collections.IEnumerable)o;
                                        foreach (Object item in list)
                                        {
                                            if (item is IChartNode)
                                            {
                                                Test(item, tested);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Any other value is walked only if it is itself a chart
                                        // node.
                                        if (o is IChartNode)
                                        {
                                            Test(o, tested);
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // there seem to be some strange members that throw exception.
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Always creates a new ViewXY options object owned by this node, replacing any previous
        /// reference without disposing it.
        /// </summary>
        private void RefreshRenderOptionsProperties()
        {
            // view xy
            this.m_renderOptionsViewXY = new Arction.Wpf.Charting.Views.ViewXY.RenderOptionsViewXY(this);
        }
        #endregion private helper methods

        #region serialization

        /// <summary>
        /// The ViewXY options are disposed only on an explicit dispose, but the reference is
        /// cleared in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.m_renderOptionsViewXY != null)
            {
                this.m_renderOptionsViewXY.Dispose();
            }
            this.m_renderOptionsViewXY = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs after deserialization and calls SetOwner with this node as the argument.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            SetOwner(this);
        }

        #endregion serialization

        #region general methods

        /// <summary>
        /// Asks H to create its device only for an explicit headless request with a chosen device
        /// type; the result is true only when that call reports success.
        /// </summary>
        private Boolean InitializeRenderingDevice()
        {
            return m_bHeadlessMode && H != null && m_deviceType != RendererDeviceType.None && H.InitializeRenderingDevice(false);
        }

        /// <summary>
        /// SetOwner is called internally after the owner is set and should not be called by user.
        /// </summary>
        [Description("Set subnode owners.")]
        internal override Boolean TDC(INodeOwner c)
        {
            // The base class reports whether the owner changed; the session-based headless state
            // is read again only in that case.
            Boolean bChanged = base.TDC(c);

            if(bChanged)
            {
                SetHeadlessMode();
            }

            if (this.m_renderOptionsViewXY != null)
            {
                // The ViewXY options are re-owned on every call, and a change there also counts as
                // a change for this node.
                bChanged |= this.m_renderOptionsViewXY.SetOwner(this);
            }

            // update new settings to DX device resource if it has already been created 
            if (!m_bRenderOptionsAlreadySetToDevice)
            {
                // Pending settings and an existing device: the settings are either applied one by
                // one or handled by recreating the device.
                if (H != null && this.H.m_rd != null)
                {
                    // determine which properties need to be set to DX device resource and set them there
                    Boolean bForce = false;
                    // Read once, so the device's force-recreate setting is compared as it was
                    // before any recreation in this call.
                    Boolean bForceRecreateDeviceOnResize = this.H.m_rd.ForceRecreateDeviceOnResize();
                    // The checks run in order and stop at the first mismatch; any one of them is
                    // enough to recreate the device.
                    if (!this.m_deviceType.EqualDeviceTypes(this.H.m_renderingDeviceType))
                    {
                        bForce = true;
                    }
                    else if (this.H.m_rd.AntiAliasFactor() != this.m_uiAntiAliasLevel)
                    {
                        bForce = true;
                    }
                    else if (this.H.m_rd.FontsQuality() != this.m_fontsQuality)
                    {
                        bForce = true;
                    }
                    else if (this.m_bForceDeviceCreateOnResize != bForceRecreateDeviceOnResize)
                    {
                        bForce = true;
                    }

                    // Recreating the device is treated as a change and the VSync and line options
                    // are not pushed here; otherwise VSync is synced and the line anti-aliasing
                    // and offset are pushed again with recalc set to true.
                    if (bForce)
                    {
                        this.H.RecreateDeviceRenderThread();
                        bChanged = true;
                    }
                    else
                    {
                        // VSync is set directly without recreating resources, unlike the
                        // WaitForVSync setter.
                        if (this.H.m_rd.VSync() != this.m_bVSync)
                        {
                            this.H.m_rd.SetVSync(this.m_bVSync);
                            if (!bForce)
                            {
                                bChanged = true;
                            }
                        }
                        SetLineAntiAliasingType2D(m_LineAAType2D, true);
                        SetLineAntiAliasingType3D(m_LineAAType3D, true);
                        SetLineOffset(m_LineOffset, true);
                    }

                    // Marked as applied on both paths, so the next TDC call skips this block until
                    // a setter clears the flag again.
                    this.m_bRenderOptionsAlreadySetToDevice = true;
                }
                else if (H != null)
                {
                    // first setup new device
                    InitializeRenderingDevice();
                }
                // else -> view is not yet created -> do nothing
            }

            // True when the owner, the ViewXY options owner or the device state changed during
            // this call.
            return bChanged;
        }
        #endregion general methods

        #region properties // quality

        private Double FrameRateLimitUI
        {
            get
            {
                return this.m_dFrameRateLimitUI;
            }
            set
            {
                // NaN is rejected before the equality check, since NaN never equals the stored
                // value and would otherwise always pass.
                if (double.IsNaN(value)) throw new ArgumentException(FrameRateLimitResource.PropMemberDoesNotHaveValue);

                // Setting the same rate again does nothing and keeps the current interval.
                if (this.m_dFrameRateLimitUI == value) 
                {
                    return;
                }
                this.m_dFrameRateLimitUI = value;
                UpdateIntervalX();
            }
        }

        /// <summary>
        /// Computes the interval in whole milliseconds from the rate. Example: 40 fps gives 1000 /
        /// 40 = 25 ms; 3000 fps gives 0.33, truncated to 0 and then raised to 1. A rate of 0 or
        /// below, or any update type other than LimitedFrameRate, gives 0.
        /// </summary>
        private void UpdateIntervalX()
        {
            if (this.m_dFrameRateLimitUI > 0 && m_eChartUpdateStyle == ChartUpdateTypes.LimitedFrameRate)
            {
                this.m_iFrameInterval = (Int32)(1000 / this.m_dFrameRateLimitUI);
                // The cast truncates, so rates above 1000 fps would give 0; the interval is held
                // at 1 ms instead.
                if (this.m_iFrameInterval == 0)
                {
                    this.m_iFrameInterval = 1; // no negative sleeps. 
                }
            }
            else
            {
                this.m_iFrameInterval = 0;
            }
        }

        /// <summary>
        /// Returns an empty string, so editors that show ToString display no summary for this node.
        /// </summary>
        public override String ToString()
        {
            return "";
        }


        [DefaultValue(4)]
        [Description("Anti-aliasing level.")]
        public UInt32 AntiAliasLevel
        {
            get
            {
                return this.m_uiAntiAliasLevel;
            }
            set
            {
                // Goes through SetAntiAliasFactor, so 0 becomes 1 and a live device is updated at
                // once.
                SetAntiAliasFactor(value);
            }
        }

        [DefaultValue(LineAntiAliasingType.ALAA)]
        [Description("Anti-aliasing type.")]
        public LineAntiAliasingType LineAAType2D
        {
            get
            {
                return this.m_LineAAType2D;
            }
            set
            {
                // Goes through SetLineAntiAliasingType2D without recalc, so setting the current
                // value does nothing.
                SetLineAntiAliasingType2D(value);
            }
        }

        [DefaultValue(LineAntiAliasingType.QLAA)]
        [Description("Anti-aliasing type.")]
        public LineAntiAliasingType LineAAType3D
        {
            get
            {
                return this.m_LineAAType3D;
            }
            set
            {
                SetLineAntiAliasingType3D(value);
            }
        }

        [Description("Line offset.")]
        public PointFloat LineOffset
        {
            get
            {
                return m_LineOffset;
            }
            set
            {
                // PointFloat is compared by value, so assigning an equal offset does nothing.
                SetLineOffset(value);
            }
        }


        [DefaultValue(FontsRenderingQuality.Mid)]
        [Description("Fonts rendering quality.")]
        public FontsRenderingQuality FontsQuality
        {
            get
            {
                return this.m_fontsQuality;
            }
            set
            {
                // A real change triggers a walk of the whole chart and a full repaint when a
                // device exists, so frequent changes are costly.
                SetFontsQuality(value);
            }
        }

        [DefaultValue(false)]
        [Description("Wait for next refresh, V-Sync.")]
        public Boolean WaitForVSync
        {
            get
            {
                return this.m_bVSync;
            }
            set
            {
                // A change with a live device recreates size-dependent resources; without a device
                // the value waits for TDC.
                SetVSync(value);
            }
        }


        [Description("Thread-safe rendering through parent control Invoke call.")]
        [DefaultValue(false)]
        [Category("Chart")]
        public bool InvokeRenderingInUIThread
        {
            get
            {
                return m_bThreadSafeUpdates;
            }
            set
            {
                // Only stored here; unlike most setters, no PerformAction is raised.
                m_bThreadSafeUpdates = value;
            }
        }


        /// <summary>
        /// Property indicating if chart should be updated on resizing or only on resizing finished.
        /// </summary>
        [Description("Update chart always when resizing control.")]
        [DefaultValue(C_UPDATE_CHART_ALWAYS_ON_RESIZE)]
        public bool UpdateOnResize
        {
            get
            {
                return this.m_bUpdateOnResize;
            }
            set
            {
                // Only stored; no modification is reported for this or the resize interval.
                this.m_bUpdateOnResize = value;
            }
        }

        /// <summary>
        /// Property indicating time interval from resizing ended to chart will be updated. Used only when 
        /// UpdateAlwaysOnResize is false.
        /// </summary>
        [Description("Update chart after this interval (ms) after resizing ends, if UpdateAlwaysOnResize is false.")]
        [DefaultValue(1000)]
        public int UpdateOnResizeTimeInterval
        {
            get
            {
                return this.m_iUpdateOnResizeTimeInterval;
            }
            set
            {
                // Milliseconds to wait after a resize ends before updating, used when
                // UpdateOnResize is false.
                this.m_iUpdateOnResizeTimeInterval = value;
            }
        }


        [DefaultValue(0)]
        [Description("RemoteDeskTop graphics card ID.")]
        public Int32 RemoteDesktopVendorId
        {
            get
            {
                return this.m_iRemoteDesktopVendorId;
            }
            set
            {
                this.m_iRemoteDesktopVendorId = value;
                PerformAction(this, this, ChartModificationFlags.PropertyModified, "");
            }
        }

        [Description("Rendering options for ViewXY.")]
        public Arction.Wpf.Charting.Views.ViewXY.RenderOptionsViewXY ViewXY
        {
            get
            {
                return this.m_renderOptionsViewXY;
            }
            set
            {
                // Setting null installs a new default options object instead of leaving the
                // property empty.
                SetRenderOptionsViewXY(value);
                PerformAction(this, this, ChartModificationFlags.PropertyModified, "");
            }
        }

        [Description("Defines if the LightningChart expects to have a graphical interface or not. ")]
        [DefaultValue(false)]
        public bool HeadlessMode
        {
            get
            {
                // Also true when running in the services session, even if the property was never
                // set.
                return m_bHeadlessMode || m_bInService;
            }
            set
            {
                // Only the explicit flag is changed; the session-based part of the getter is not
                // affected.
                m_bHeadlessMode = value;

                if (this.H != null)
                {
                    this.H.SetHeadlessMode(value);
                }

                // Turning headless mode on can create the device at once if H exists and a device
                // type is set.
                InitializeRenderingDevice();

                PerformAction(this, this, ChartModificationFlags.PropertyModified, "");
            }
        }

        [DefaultValue(RendererDeviceType.Auto)]
        [Description("Requested rendering device type.")]
        public RendererDeviceType DeviceType
        {
            get
            {
                return m_deviceType;
            }
            set
            {
                // Only a real change reaches the device. Without a live view the new type is left
                // for TDC, which compares it with H's device type through EqualDeviceTypes.
                if (m_deviceType != value)
                {
                    m_deviceType = value;

                    // if view is created already -> try recreate it
                    if (H != null && H.IsValidAndLive(false) && this.H.m_rd != null)
                    {
                        // A live device is recreated with the new type and the chart is fully
                        // repainted.
                        this.H.RecreateDeviceRenderThread();
                        this.H.FullRepaint();
                    }
                }
            }
        }

        [Description("Force device create on control resize. Some virtual machine environment require this to be set to true.")]
        [DefaultValue(false)]
        public bool ForceDeviceCreateOnResize
        {
            get
            {
                return m_bForceDeviceCreateOnResize;
            }
            set
            {
                // May recreate the device at once; see SetForceRecreateDeviceOnResize.
                SetForceRecreateDeviceOnResize(value);
            }
        }

        [DefaultValue(Arction.Wpf.Charting.GPUPreference.PreferHighPerformanceGraphics)]
        [Description("GPU preference setting.")]
        public GPUPreference GPUPreference
        {
            get
            {
                return m_gpuPreference;
            }
            set
            {
                // Only a real change with a live view recreates the device and repaints; otherwise
                // only the value is stored.
                if (m_gpuPreference != value)
                {
                    m_gpuPreference = value;

                    // if view is created already -> try recreate it
                    if (this.H != null && this.H.IsValidAndLive(false) && this.H.m_rd != null)
                    {
                        this.H.RecreateDeviceRenderThread();
                        this.H.FullRepaint();
                    }
                }
            }
        }

        [DefaultValue(m_dfFRAMERATE_LIMIT_UI)]
        [Description("Maximum frames to present in second.")]
        public Double FrameRateLimit
        {
            get
            {
                return this.FrameRateLimitUI;
            }
            set
            {
                // Passes through FrameRateLimitUI, which rejects NaN and recomputes the frame
                // interval.
                this.FrameRateLimitUI = value;
            }
        }

        [Description("Defines how / when chart is updated and new frames are rendered.")]
        [DefaultValue(C_DEFAULT_CHART_UPDATE_STYLE)]
        public ChartUpdateTypes UpdateType
        {
            get
            {
                return this.m_eChartUpdateStyle;
            }
            set
            {
                // Same value: the frame interval is left as it is.
                if (m_eChartUpdateStyle == value)
                {
                    return;
                }
                this.m_eChartUpdateStyle = value;

                // Switching to or from LimitedFrameRate changes the interval between the computed
                // value and 0.
                UpdateIntervalX();
            }
        }

        #endregion

    }
}
