/*
 * Holds a chart's rendering settings and keeps them in step with the engine object in O.m_rd. The
 * settings are the anti-aliasing level, the 2D and 3D line anti-aliasing types, line offset, font
 * quality, v-sync, device type, GPU preference, headless mode, frame-rate limit and update type.
 * Device-related setters store the value and, when O and O.m_rd exist, send it to the engine at
 * once; otherwise they clear m_bRenderOptionsAlreadySetToDevice. YEC later compares the stored
 * values with the engine. On a mismatch it sets O.YE; otherwise it applies v-sync, line
 * anti-aliasing and line offset directly, then marks the settings as applied. The frame-rate limit
 * and the update type together give FrameInterval in milliseconds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization;
using Arction.RenderingEngine;
using Arction.RenderingEngine11;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views.ViewXY;
using A;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Views
{
    /// <summary>
    /// Provides properties used to decide how to render a chart. The most important property(s) here is/are the AntiAliasLevel property.
    /// </summary>
    [TypeConverter(typeof(GeneralTypeConverter))]
    [System.Serializable()]
    [Description("View rendering options.")]
    public partial class RenderOptionsCommon
        : ChartNode
    {
        #region Const

        /// <summary>
        /// The default font Quality
        /// </summary>
        internal const FontsRenderingQuality c_DefFontRenderingQuality = FontsRenderingQuality.Mid;
        internal const bool c_DefUseExtendedLineAA = true;

        #endregion

        #region Members

        /// <summary>
        /// The default factor is 4. Values passed through SetAntiAliasLevel are raised to at least
        /// 1, but SetAntiAliasLevelValue and the constructor store them unchecked.
        /// </summary>
        internal uint m_uiAntiAliasLevel = 4;

        /// <summary>
        /// ALAA is the 2D default; the engine's QLAA switch is turned on only when the active type
        /// is QLAA.
        /// </summary>
        internal LineAntiAliasingType m_LineAAType2D = LineAntiAliasingType.ALAA;
        internal LineAntiAliasingType m_LineAAType3D;

        internal FontsRenderingQuality m_fontsQuality = FontsRenderingQuality.Mid;
        /// <summary>
        /// Half a pixel in each direction by default. It reaches the engine through
        /// ExtensionsClass.CB, and only when that engine is a RenderingEngine11.
        /// </summary>
        internal PointFloat m_LineOffset = new PointFloat(0.5f, 0.5f);
        internal bool m_bUpdateOnResize = true;
        /// <summary>
        /// Milliseconds; its property only stores it and makes no WEC call.
        /// </summary>
        internal int m_iUpdateOnResizeTimeInterval = 1000;

        internal bool m_bThreadSafeUpdates = false;
        internal int m_iRemoteDesktopVendorId = 0;
        internal RenderOptionsViewXY m_renderOptionsViewXY;

        internal bool m_bD2DEnabled = true;
        internal RendererDeviceType m_deviceType = RendererDeviceType.Auto;
        internal bool m_bForceDeviceCreateOnResize = false;
        internal GPUPreference m_gpuPreference = GPUPreference.PreferHighPerformanceGraphics;
        /// <summary>
        /// HeadlessMode reads true when either this flag or m_bInService is set, but only this flag
        /// lets InitializeHeadlessDevice run.
        /// </summary>
        private bool m_bHeadlessMode = false;
        /// <summary>
        /// Recomputed from the process session on construction and whenever base YEC returns true.
        /// </summary>
        private bool m_bInService = false;
        [NonSerialized()]
        private int m_iFrameInterval = 0;
        /// <summary>
        /// 40 frames per second, which gives a 25 ms interval (1000 / 40) once UpdateType is
        /// LimitedFrameRate.
        /// </summary>
        private double m_dFrameRateLimitUI = c_dDefaultFrameLimitUI;
        private ChartUpdateTypes m_eChartUpdateStyle = ChartUpdateTypes.Sync; // Default.
        [NonSerialized()]
        private const double c_dDefaultFrameLimitUI = 40.0;
        [NonSerialized()]
        internal const ChartUpdateTypes c_DefChartUpdateType = ChartUpdateTypes.Sync;
        /// <summary>
        /// False means a setting changed while no engine was reachable, or was never applied, so
        /// the next YEC must reconcile. YEC and SetForceDeviceCreateOnResize set it back to true.
        /// </summary>
        internal bool m_bRenderOptionsAlreadySetToDevice = false;

        #endregion

        internal bool m_bVSync;



        #region Constructor / Destructor

        public RenderOptionsCommon()
            : this(null)
        {
        }

        public RenderOptionsCommon(IChartNode chart)
            : this(chart, null)
        {
        }

        /// <summary>
        /// DetectServiceSession runs first, and CreateViewXYOptions guarantees a ViewXY options
        /// object. Values from rs then override the field defaults directly, so no engine calls and
        /// no clamping happen here.
        /// </summary>
        internal RenderOptionsCommon(IChartNode chart, RenderingSettings rs)
            : base(chart)
        {
            DetectServiceSession();
            CreateViewXYOptions();

            if (rs != null)
            {
                m_uiAntiAliasLevel = rs.AntiAliasLevel;
                m_bVSync = rs.WaitforVSync;
                m_bD2DEnabled = rs.D2DEnabled;
                m_deviceType = rs.DeviceType;
                m_bHeadlessMode = rs.HeadlessMode;
            }
        }

        internal int FrameInterval
        {
            get
            {
                return m_iFrameInterval;
            }
        }

        /// <summary>
        /// Stores the level as given, skipping the clamp to 1, the engine update and the flag reset
        /// done by SetAntiAliasLevel.
        /// </summary>
        internal void SetAntiAliasLevelValue(uint _value)
        {
            m_uiAntiAliasLevel = _value;
        }

        private void SetAntiAliasLevel(uint value)
        {
            uint prevValue = m_uiAntiAliasLevel;

            // For a uint only 0 can pass this test. It is raised to 1, which the property
            // description treats as no anti-aliasing.
            if (value <= 0)
            {
                value = 1;
            }

            // Without O, its view or its engine, the value is only stored and the flag cleared, so
            // YEC compares it with the engine later.
            if (O == null || O.m_viewXY == null || O.m_rd == null)
            {
                m_uiAntiAliasLevel = value;
                m_bRenderOptionsAlreadySetToDevice = false;
                return;
            }

            m_uiAntiAliasLevel = value;

            // The engine is touched only when the level really changed and ExtensionsClass.SB(O,
            // false) returns true. Otherwise the new level is stored but not applied, and the flag
            // is left as it was.
            if (prevValue != m_uiAntiAliasLevel && ExtensionsClass.SB(O, false) && O.m_rd != null)
            {
                O.JPC(false);
                O.ONC(RB.C);
                // The level is passed by ref, so whatever the engine leaves in the argument
                // becomes the stored level.
                O.m_rd.SetAntiAliasFactor(ref m_uiAntiAliasLevel);
                O.ULC();
            }
        }

        /// <summary>
        /// Runs only on a change, or when forceUpdate is set as YEC does. The engine's single QLAA
        /// switch follows this 2D setting when O.SB is a View2D and LineAAType3D otherwise, so
        /// changing the type of the inactive view only stores it.
        /// </summary>
        private void SetLineAAType2D(LineAntiAliasingType value, bool forceUpdate = false)
        {
            if (m_LineAAType2D != value || forceUpdate)
            {
                m_LineAAType2D = value;

                if (O == null || O.m_rd == null)
                {
                    m_bRenderOptionsAlreadySetToDevice = false;
                    return;
                }

                if (O.SB is View2D &&
                    O.m_rd is RenderingEngine11.RenderingEngine11)
                {
                    (O.m_rd as RenderingEngine11.RenderingEngine11).QLAA = (m_LineAAType2D == LineAntiAliasingType.QLAA);
                    O.ULC(); 
                }
            }
        }

        private void SetLineAAType3D(LineAntiAliasingType value, bool forceUpdate = false)
        {
            if (m_LineAAType3D != value || forceUpdate)
            {
                m_LineAAType3D = value;

                if (O == null || O.m_rd == null)
                {
                    m_bRenderOptionsAlreadySetToDevice = false;
                    return;
                }

                if (!(O.SB is View2D) && O.m_rd is RenderingEngine11.RenderingEngine11)
                {
                    (O.m_rd as RenderingEngine11.RenderingEngine11).QLAA = (m_LineAAType3D == LineAntiAliasingType.QLAA);
                    O.ULC();
                }
            }
        }

        /// <summary>
        /// Applies on a change or when forced. Engines other than RenderingEngine11 receive
        /// nothing, and in that case the flag stays as it was.
        /// </summary>
        private void SetLineOffset(PointFloat value, bool forceUpdate = false)
        {
            if (m_LineOffset != value || forceUpdate)
            {
                m_LineOffset = value;

                if (O == null || O.m_rd == null)
                {
                    m_bRenderOptionsAlreadySetToDevice = false;
                    return;
                }

                if (O.m_rd is RenderingEngine11.RenderingEngine11)
                {
                    (O.m_rd as RenderingEngine11.RenderingEngine11).LineOffset = ExtensionsClass.CB(m_LineOffset);
                    O.ULC();
                }
            }
        }

        /// <summary>
        /// The value is stored before the reachability test. The engine is called only on an actual
        /// change, between O.SFC() and O.ULC().
        /// </summary>
        private void SetWaitForVSync(bool value)
        {
            bool prevValue = m_bVSync;
            m_bVSync = value;

            if (O == null || O.m_viewXY == null || O.m_rd == null)
            {
                m_bRenderOptionsAlreadySetToDevice = false;
                return;
            }


            if (prevValue != m_bVSync)
            {
                O.SFC();
                O.m_rd.SetVSync(m_bVSync);
                O.ULC();
            }
        }

        /// <summary>
        /// On a change with an engine present, the engine first gets the new quality. Then every
        /// title reachable from O through public properties has TitleRectangleF1 reset to an empty
        /// rectangle, and a full repaint follows.
        /// </summary>
        private void SetFontsQuality(FontsRenderingQuality value)
        {
            FontsRenderingQuality prevValue = m_fontsQuality;
            m_fontsQuality = value;


            if (O == null || O.m_viewXY == null || O.m_rd == null)
            {
                m_bRenderOptionsAlreadySetToDevice = false;
                return;
            }

            if (prevValue != m_fontsQuality)
            {
                O.HighqualityFontConflictCheck();
                O.m_rd.SetFontsQuality(m_fontsQuality);
                // This list is the visited set for ResetTitleRectangles. It is preallocated for a
                // large tree and emptied once the walk ends.
                List<object> traversed = new List<object>(100000);
                ResetTitleRectangles(O, traversed);
                traversed.Clear();
                O.FullRepaint();
            }
        }

        /// <summary>
        /// A null value is replaced by a fresh options object, so ViewXY never stays null; a
        /// non-null value is linked to this node through its YEC.
        /// </summary>
        private void SetViewXYOptions(RenderOptionsViewXY value)
        {
            m_renderOptionsViewXY = value;

            if (m_renderOptionsViewXY != null)
            {
                m_renderOptionsViewXY.YEC(this);
            }
            else
            {
                CreateViewXYOptions();
            }
        }

        /// <summary>
        /// Sets O.YE and calls O.ULC() when the new value differs from the previous one or from
        /// O.m_rd.ForceRecreateDeviceOnResize(). Once O, O.m_viewXY and O.m_rd all exist, the
        /// settings are then marked as applied in every case.
        /// </summary>
        private void SetForceDeviceCreateOnResize(bool value)
        {
            bool prevValue = m_bForceDeviceCreateOnResize;
            m_bForceDeviceCreateOnResize = value;
            if (O == null || O.m_viewXY == null || O.m_rd == null)
            {
                m_bRenderOptionsAlreadySetToDevice = false;
                return;
            }
            bool needToCreateRenderEngine = false;
            if (m_bForceDeviceCreateOnResize != O.m_rd.ForceRecreateDeviceOnResize() || prevValue != m_bForceDeviceCreateOnResize)
            {
                O.YE = true;
                needToCreateRenderEngine = true;
            }
            if (needToCreateRenderEngine)
            {
                O.ULC();
            }
            m_bRenderOptionsAlreadySetToDevice = true;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Determines if the D2D system is used or not. Text rendering does not work on DX11 without D2D. This is intended only as Debug measure at this time, and the property will be removed later.
        /// </summary>
        [DefaultValue(false)]
        [Description("Determines if the D2D system is used or not. Text rendering does not work on DX11 without D2D. This is intended only as Debug measure at this time, and the property will be removed later.")]
        public bool D2DEnabled
        {
            get { return m_bD2DEnabled; }
        }

        #endregion

        #region Private methods

        private void DetectServiceSession()
        {
            // Session 0 is the Windows session that hosts services, so a chart created in a
            // service reads HeadlessMode as true.
            m_bInService = System.Diagnostics.Process.GetCurrentProcess().SessionId == 0;
        }

        /// <summary>
        /// A recursive reflection walk over the public instance properties of _node; null and
        /// strings end the walk. Each title is reset before the visited check, so a title reached
        /// through several paths is reset each time but walked only once.
        /// </summary>
        private void ResetTitleRectangles(object _node, List<object> _nodes)
        {
            if (_node == null || _node is string)
            {
                return;
            }
            PropertyInfo[] properties = _node.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo property in properties)
            {
                if (property.CanRead)
                {
                    object value = null;
                    // A getter that throws, including an indexer read without arguments, leaves
                    // value null, and that property is skipped.
                    try { value = property.GetValue(_node, null); } catch { }
                    if (value != null)
                    {
                        try
                        {
                            if (value is Arction.WinForms.Charting.Titles.TitleBase)
                            {
                                (value as Arction.WinForms.Charting.Titles.TitleBase).TitleRectangleF1 = new RectangleF();
                            }
                            // Contains compares with Equals, so values that report themselves
                            // equal to one already visited are not walked again.
                            if (_nodes.Contains(value))
                            {
                                continue;
                            }
                            _nodes.Add(value);
                            // Arrays and properties declared exactly as List<T> are iterated, and
                            // the walk descends only into their IChartNode elements. Any other
                            // value is descended into only when it is itself an IChartNode, so a
                            // property declared as an interface or a List subclass is not
                            // iterated.
                            if (value.GetType().IsArray)
                            {
                                System.Array array = value as System.Array;
                                foreach (object node in array)
                                {
                                    if (node is IChartNode)
                                    {
                                        ResetTitleRectangles(node, _nodes);
                                    }
                                }
                            }
                            else if (property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
                            {
                                System.Collections.IEnumerable enumerable = value as System.Collections.IEnumerable;
                                foreach (object node in enumerable)
                                {
                                    if (node is IChartNode)
                                    {
                                        ResetTitleRectangles(node, _nodes);
                                    }
                                }
                            }
                            else if (value is IChartNode)
                            {
                                ResetTitleRectangles(value, _nodes);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        private void CreateViewXYOptions()
        {
            m_renderOptionsViewXY = new Arction.WinForms.Charting.Views.ViewXY.RenderOptionsViewXY(this);
        }

        /// <summary>
        /// The child options object is disposed only on explicit disposal, but the reference is
        /// dropped in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_renderOptionsViewXY != null)
                {
                    m_renderOptionsViewXY.Dispose();
                }
            }
            m_renderOptionsViewXY = null;

            // Base.
            base.Dispose(disposing);
        }

        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
        }

        /// <summary>
        /// Calls O.InitializeRenderingDevice(false) only when m_bHeadlessMode itself is set, O
        /// exists and the requested device type is not None; a service session alone is not enough.
        /// </summary>
        private bool InitializeHeadlessDevice()
        {
            return m_bHeadlessMode && O != null && m_deviceType != RendererDeviceType.None && O.InitializeRenderingDevice(false);
        }



        #endregion

        /// <summary>
        /// Set subnode owners.
        /// </summary>
        [Description("Set subnode owners.")]
        internal override bool YEC(JE ve)
        {
            // Runs the base first and re-detects the service session when the base reports a
            // change. It then passes the call on to the ViewXY options and ORs their result into
            // the return value.
            bool retVal = base.YEC(ve);

            if (retVal)
            {
                DetectServiceSession();
            }

            if (m_renderOptionsViewXY != null)
            {
                retVal |= m_renderOptionsViewXY.YEC(this);
            }

            if (!m_bRenderOptionsAlreadySetToDevice)
            {
                if (O != null && O.m_rd != null)
                {
                    bool needToCreateRenderEngine = false;
                    bool forceRecreateDeviceOnResize = O.m_rd.ForceRecreateDeviceOnResize();
                    // The checks stop at the first mismatch: device type against O.WF, then
                    // anti-alias level, font quality and forced recreation. Any mismatch sets O.YE
                    // and makes the method return true. For example, a stored level of 4 against
                    // an engine reporting 2 sets O.YE, and v-sync and the line settings are not
                    // sent in this call.
                    if (m_deviceType != O.WF)
                    {
                        needToCreateRenderEngine = true;
                    }
                    else if (O.m_rd.AntiAliasFactor() != m_uiAntiAliasLevel)
                    {
                        needToCreateRenderEngine = true;
                    }
                    else if (O.m_rd.FontsQuality() != m_fontsQuality)
                    {
                        needToCreateRenderEngine = true;
                    }
                    else if (m_bForceDeviceCreateOnResize != forceRecreateDeviceOnResize)
                    {
                        needToCreateRenderEngine = true;
                    }
                    if (needToCreateRenderEngine)
                    {
                        O.YE = true;
                        retVal = true;
                    }
                    else
                    {
                        // VSync, call additionally..could add to YE.		
                        if (O.m_rd.VSync() != m_bVSync)
                        {
                            // Reached only when nothing above mismatched and the engine's v-sync
                            // differs. The line anti-aliasing types and line offset below are sent
                            // again unconditionally through forceUpdate.
                            O.m_rd.SetVSync(m_bVSync);
                            if (!needToCreateRenderEngine)
                            {
                                retVal = true;
                            }
                        }

                        // Setting Line AA..call additionally..could add to YE.		
                        SetLineAAType2D(m_LineAAType2D, true);

                        // Setting Line AA..call additionally..could add to YE.		
                        SetLineAAType3D(m_LineAAType3D, true);

                        // Setting Line Offset..call additionally..could add to YE.		
                        SetLineOffset(m_LineOffset, true);
                    }
                    // The settings are marked applied even when only O.YE was set.
                    m_bRenderOptionsAlreadySetToDevice = true;
                }
                else if (O != null)
                {
                    // With O present but no engine, only a headless device initialization is tried
                    // and the flag stays false, so the next YEC tries to reconcile again.
                    InitializeHeadlessDevice();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Sets the maximum rate of frames updated in a second.
        /// </summary>
        private double FrameRateLimitUI
        {
            get
            {
                return m_dFrameRateLimitUI;
            }
            set
            {
                // Check.
                if (double.IsNaN(value))
                {
                    // NaN is rejected. Infinities and values of 0 or below are accepted, and a
                    // value of 0 or below turns the limit off in UpdateFrameInterval.
                    throw new System.ArgumentException(HM.C(35661));
                }

                // The interval is recomputed only on a real change.
                if (m_dFrameRateLimitUI != value)
                {
                    m_dFrameRateLimitUI = value;
                    UpdateFrameInterval();
                }
            }
        }

        private void UpdateFrameInterval()
        {
            // A limit applies only when it is positive and UpdateType is LimitedFrameRate. The
            // division truncates: 60 gives 16 ms (16.67 cut down), and 3000 gives 0 (0.33), which
            // the next step raises to 1; an infinite limit also gives 0 and then 1.
            if (m_dFrameRateLimitUI > 0.0 && m_eChartUpdateStyle == ChartUpdateTypes.LimitedFrameRate)
            {
                m_iFrameInterval = (int)(1000.0 / (m_dFrameRateLimitUI));
                if (m_iFrameInterval == 0)
                {
                    m_iFrameInterval = 1;
                }
            }
            else
            {
                m_iFrameInterval = 0;
            }
        }

        public override string ToString()
        {
            return "";
        }
        [Description("Anti-aliasing factor. 0 and 1 = No anti-aliasing.")]
        [DefaultValue(4)]
        public uint AntiAliasLevel
        {
            get
            {
                return m_uiAntiAliasLevel;
            }
            set
            {
                // Limit.
                SetAntiAliasLevel(value);
            }
        }

        [Description("Anti-aliasing type.")]
        [DefaultValue(typeof(LineAntiAliasingType), "ALAA")]
        public LineAntiAliasingType LineAAType2D
        {
            get
            {
                return m_LineAAType2D;
            }
            set
            {
                SetLineAAType2D(value);
            }
        }

        [Description("Anti-aliasing type.")]
        [DefaultValue(typeof(LineAntiAliasingType), "QLAA")]
        public LineAntiAliasingType LineAAType3D
        {
            get
            {
                return m_LineAAType3D;
            }
            set
            {
                SetLineAAType3D(value);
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
                SetLineOffset(value);
            }
        }

        [DefaultValue(typeof(FontsRenderingQuality), "Mid")]
        [Description("Fonts rendering quality.")]
        public FontsRenderingQuality FontsQuality
        {
            get
            {
                return m_fontsQuality;
            }
            set
            {
                SetFontsQuality(value);
            }
        }
        [DefaultValue(false)]
        [Description("Wait for next refresh, V-Sync.")]
        public bool WaitForVSync
        {
            get
            {
                return m_bVSync;
            }
            set
            {
                SetWaitForVSync(value);
            }
        }

        /// <summary>
        /// These three properties only store their values: unlike most setters here, they make no
        /// WEC call and touch no engine.
        /// </summary>
        [DefaultValue(false)]
        [Description("Thread-safe rendering through parent control Invoke call.")]
        [Category("Chart")]
        public bool InvokeRenderingInUIThread
        {
            get
            {
                return m_bThreadSafeUpdates;
            }
            set
            {
                m_bThreadSafeUpdates = value;
            }
        }
        [DefaultValue(true)]
        [Description("Update chart always when resizing control.")]
        public bool UpdateOnResize
        {
            get
            {
                return m_bUpdateOnResize;
            }
            set
            {
                m_bUpdateOnResize = value;
            }
        }
        [DefaultValue(typeof(int), "1000")]
        [Description("Update chart after this interval (ms) after resizing ends, if UpdateAlwaysOnResize is false.")]
        public int UpdateOnResizeTimeInterval
        {
            get
            {
                return m_iUpdateOnResizeTimeInterval;
            }
            set
            {
                m_iUpdateOnResizeTimeInterval = value;
            }
        }

        /// <summary>
        /// Stored and passed to WEC as a render change; no engine call is made here.
        /// </summary>
        [DefaultValue(0)]
        [Description("RemoteDeskTop graphics card ID.")]
        public int RemoteDesktopVendorId
        {
            get
            {
                return m_iRemoteDesktopVendorId;
            }
            set
            {
                m_iRemoteDesktopVendorId = value;
                WEC(this, this, ViewChange.Render, "");
            }
        }

        [Description("Rendering options for ViewXY.")]
        public Arction.WinForms.Charting.Views.ViewXY.RenderOptionsViewXY ViewXY
        {
            get
            {
                return m_renderOptionsViewXY;
            }
            set
            {
                // SetViewXYOptions runs before WEC, so a null assignment has already been replaced
                // by a fresh options object.
                SetViewXYOptions(value);
                WEC(this, this, ViewChange.Render, "");
            }
        }

        [DefaultValue(false)]
        [Description("Defines if the LightningChart expects to have a graphical interface or not. ")]
        public bool HeadlessMode
        {
            get
            {
                // Also true in a session 0 process, so setting false there still reads back true.
                return (m_bHeadlessMode || m_bInService);
            }
            set
            {
                // O.SQC receives the requested value even when a service session keeps the getter
                // true.
                m_bHeadlessMode = value;
                if (O != null)
                {
                    O.SQC(value);
                }
                InitializeHeadlessDevice();
                WEC(this, this, ViewChange.Render, "");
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
                if (m_deviceType != value)
                {
                    m_deviceType = value;
                    // When the node has an owner, changing the device type marks the device for
                    // a rebuild before the full repaint.
                    if (O != null)
                    {
                        O.YE = true;
                        O.FullRepaint();
                    }
                }
            }
        }
        [DefaultValue(false)]
        [Description("Force device create on control resize. Some virtual machine environment require this to be set to true.")]
        public bool ForceDeviceCreateOnResize
        {
            get
            {
                return m_bForceDeviceCreateOnResize;
            }
            set
            {
                SetForceDeviceCreateOnResize(value);
            }
        }

        [DefaultValue(GPUPreference.PreferHighPerformanceGraphics)]
        [Description("GPU preference setting.")]
        public GPUPreference GPUPreference
        {
            get
            {
                return m_gpuPreference;
            }
            set
            {
                // On a real change with O present, sets O.YE and forces a full repaint. YEC never
                // compares the GPU preference with the engine, so without O only the field
                // changes.
                if (m_gpuPreference != value)
                {
                    m_gpuPreference = value;
                    if (O != null)
                    {
                        O.YE = true;
                        O.FullRepaint();
                    }
                }
            }
        }

        [DefaultValue(c_dDefaultFrameLimitUI)]
        [Description("Maximum frames to present in second.")]
        public double FrameRateLimit
        {
            get
            {
                // The public face of the private FrameRateLimitUI, which holds the NaN check and
                // the interval recalculation.
                return this.FrameRateLimitUI;
            }
            set
            {
                this.FrameRateLimitUI = value;
            }
        }

        [DefaultValue(c_DefChartUpdateType)]
        [Description("Defines how / when chart is updated and new frames are rendered.")]
        public ChartUpdateTypes UpdateType
        {
            get
            {
                return m_eChartUpdateStyle;
            }
            set
            {
                // Switching to LimitedFrameRate activates the limit already stored; with the
                // default of 40 the interval becomes 25 ms. Switching away resets it to 0.
                if (m_eChartUpdateStyle != value)
                {
                    m_eChartUpdateStyle = value;
                    UpdateFrameInterval();
                }
            }
        }
    }
}
