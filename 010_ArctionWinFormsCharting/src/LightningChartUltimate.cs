/*
 * Builds and runs a WinForms chart control. Construction subscribes to licensing and session
 * events, counts usable processors, creates one object of each view kind, then selects the active
 * view and lays it out. The title, background fill, options, render options and views are replaced
 * through Reset methods: each disposes the object it held, stores the new one and binds it to this
 * chart. InternalBeginUpdate and InternalEndUpdate keep nesting counters under
 * m_lockRenderDeviceClear and refresh the chart when a batch ends. Rendering-engine messages
 * become chart messages and move the rendering-device state. A repeating timer computes pulsing
 * blink colours.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Drawing.Printing;
using System.Timers;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Security;
using System.Drawing.Imaging;
using System.Windows.Forms.VisualStyles;
using System.Net;


using Microsoft.Win32.SafeHandles;
using Microsoft.Win32;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngine9;
using Arction.RenderingEngine11;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Views.ViewPie3D;
using Arction.WinForms.Charting.Views.ViewPolar;
using Arction.WinForms.Charting.Views.ViewRound;
using Arction.WinForms.Charting.Views.ViewSmith;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.SeriesXY;
using Arction.RenderingEngineGDI;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
    {
        /// <summary>
        /// Standard Win32 SetWindowPos flags used together in OnDpiChanged, so applying the new
        /// bounds keeps the window's Z order and owner Z order and does not activate it.
        /// </summary>
        private const int SWP_NOZORDER = 0x0004;
        private const int SWP_NOACTIVATE = 0x0010;
        private const int SWP_NOOWNERZORDER = 0x0200;

        [Obsolete("ChartError is obsolete. Use ChartMessage instead.")]
        [Category("Chart")]
        [Description("Error or invalid usage has occurred.")]
        public event ChartErrorHandler ChartError;

        [Category("Chart")]
        [Description("Error or invalid usage has occurred.")]
        public event ChartMessageHandler ChartMessage;

        [Category("Chart")]
        [Description("RendererDevice has changed.")]
        public event RenderingEngineChangedHandler RenderingEngineChanged;

        /// <summary>
        /// The field target puts NonSerialized on the compiler-generated delegate field, so
        /// serializing the chart leaves out this event's subscribers.
        /// </summary>
        [field: NonSerialized]
        internal event InternalChartEventHandler InternalChartEvent;

        /// <summary>
        /// Returns the static counter that Construct raises by one for each chart built.
        /// </summary>
        public static int GetTotalChartCount()
        {
            return m_iTotalChartCount;
        }
        /// <summary>
        /// Counts the set bits in the process affinity mask, i.e. the processors this process may
        /// run on. For example, mask 0b1011 gives 3.
        /// </summary>
        internal static int GetCpuProcessorCount()
        {
            int cpus = 0;
            
            using( Process p = Process.GetCurrentProcess() )
            {
                ulong affinityMask = (ulong)p.ProcessorAffinity;
                // Shifting right until the mask is zero visits each bit up to the highest set bit,
                // so the loop runs at most 64 times.
                while( affinityMask > 0 )
                {
                    if ((affinityMask & 1) != 0)
                        cpus++;

                    affinityMask >>= 1;                   
                }
            }

            return cpus;
        }
        
        /// <summary>
        /// Returns null when no view is active, which is the case after ChangeActiveView falls into
        /// its default branch.
        /// </summary>
        public object GetActiveMouseOverObject()
        {
            if (m_ActiveViewObj != null)
                return m_ActiveViewObj.m_activeMouseOverObject;
            else
                return null;
        }

        // <summary>
        // Gets number of threads supported by processor. 
        // </summary>
        internal static int GetNumberOfThreads()
        {
            return m_iSupportedThreadCount;
        }
       
        /// <summary>
        /// Static count that Construct raises once per instance; unlike the chart count it is not
        /// written through ResetTotalChartCount.
        /// </summary>
        internal static int GetTotalChartInstanceCount()
        {
            return m_iTotalChartInstances;
        }
        
        /// <summary>
        /// Stores the new total and raises the count-changed notification only when asked to.
        /// Construct passes false, so building a chart never raises it.
        /// </summary>
        private void ResetTotalChartCount( int iCount, bool bRaiseEvent )
        {
            m_iTotalChartCount = iCount;

            // The handler is called only if bRaiseEvent is true and YK has a subscriber; the args
            // carry the count just stored.
            if ( bRaiseEvent && YK != null ) {
                TotalChartCountChangedEventArgs eventArgs;
                eventArgs = new TotalChartCountChangedEventArgs();
                eventArgs.Count = m_iTotalChartCount;

                YK( this, eventArgs);
            }
        }

        /// <summary>
        /// DPI-change callback. It recomputes the DPI scale from the new DPI value, resets the
        /// render scaling ratio and recomputes the layout. If the scale or ratio changed, it raises
        /// OnDPIChanged, whose handler may turn window resizing on or off through the ref flag.
        /// When resizing stays on, the suggested bounds are applied with SetWindowPos and
        /// os_default_handling is set.
        /// </summary>
        private unsafe void OnDpiChanged( nint sender, IntPtr dpi, nint bounds, ref bool os_default_handling )
        {
            float ratio_old = m_renderScalingRatio;
            float dpiScale_old = m_dpiScale;

            m_dpiScale = GetDpiScale( dpi.ToInt32() );
            ResetRenderScalingRatio();

            bool enable_autorezize = false;
            if ( m_chartOptions != null )
                enable_autorezize = m_chartOptions.m_bAllowDPIChangeInduceWindowResize;

            // Captured before RecalculateScalingRatio runs, so the flag reflects only the new DPI
            // scale and the result of ResetRenderScalingRatio.
            bool bDpiOrScalingRatioChanged = ( m_dpiScale != dpiScale_old || m_renderScalingRatio != ratio_old );

            InternalRecalculateLayout( true );

            RecalculateScalingRatio();

            bool bRepaint = true;

            if ( bDpiOrScalingRatioChanged ) {

                // enable_autorezize starts from the chart options'
                // m_bAllowDPIChangeInduceWindowResize, or false when no options exist, and the
                // handler can flip it through the ref parameter.
                if ( OnDPIChanged != null )
                    OnDPIChanged( this, m_dpiScale, m_dpiScale, ref enable_autorezize );

                if ( enable_autorezize ) {
                    // bounds is read as a pointer to a RECT. A null pointer skips the move, but
                    // os_default_handling is still set below.
                    RECT* bounds_ = (RECT*)bounds;
                    if ( bounds_ != null ) {
                        // Width and height come from the rectangle edges: left 100 and right 900
                        // give a width of 800.
                        SetWindowPos( sender, IntPtr.Zero, bounds_->left, bounds_->top, bounds_->right - bounds_->left, bounds_->bottom - bounds_->top, SWP_NOZORDER | SWP_NOOWNERZORDER | SWP_NOACTIVATE );
                        // Once the window has been moved here, the explicit Invalidate below is
                        // skipped.
                        bRepaint = false;
                    }

                    os_default_handling = true;
                }
            }

            // Runs when the DPI is unchanged, or when it changed but no resize was applied.
            if (bRepaint)
                Invalidate();
        }

        /// <summary>
        /// Order matters here. Render settings and options come first, the views are created next,
        /// and only then can ChangeActiveView choose among them. MinimumSize reads ViewXY margins,
        /// so it must follow ResetViewXY.
        /// </summary>
        private void Construct(RenderingSettings renderingSettings)
        {
            InternalBeginLicenseFileValidityCheck();
            m_OnAppMessage = OnApplicationMessageFromLicense;
            Arction.Licensing.CustomWeakEventAggregator.Subscribe( m_OnAppMessage );
            m_dpiScaleSystem = DpiHelper.GetDpiScaleWin7();
            // Keeps the previous total, then stores the incremented total without raising the
            // change notification.
            m_iTotalChartCountOld = m_iTotalChartCount;
            ResetTotalChartCount( ++m_iTotalChartCount, false );
            ++m_iTotalChartInstances;
            
            // Creates m_renderOptions and applies its headless mode before any view is created.
            SetRenderingSettings(renderingSettings);

            Options = new ChartOptions();

            CreateDefaultFills();

            if (renderingSettings != null)
            {
                // The settings' message delegate is attached to ChartMessage, so messages posted
                // from this point on reach it.
                if (renderingSettings.ChartMessageDelegate != null)
                {
                    this.ChartMessage += renderingSettings.ChartMessageDelegate;
                }
            }
            
            // True only when the OS major version is 5 and the minor version is 1 or 2.
            m_bIsWin7OS = Environment.OSVersion.Version.Major == 5 && ( Environment.OSVersion.Version.Minor == 1 || Environment.OSVersion.Version.Minor == 2 );

            // The control paints everything itself, the background is not erased first, and erase
            // messages are folded into WM_PAINT, which reduces flicker for a full-surface
            // renderer.
            this.SetStyle( ControlStyles.UserPaint, true );
            this.SetStyle( ControlStyles.Opaque, true );
            this.SetStyle( ControlStyles.AllPaintingInWmPaint, true );

            // One-second WinForms timer, left disabled here and started near the end of
            // construction.
            m_downloadLicenceTimer = new System.Windows.Forms.Timer();
            m_downloadLicenceTimer.Interval = 1000;
            m_downloadLicenceTimer.Enabled = false;
            m_downloadLicenceTimer.Tick += new EventHandler( ConfigurationTimer_Tick );

            // Because SynchronizingObject is this control, Elapsed is marshalled to the UI thread.
            // With AutoReset false, each start fires at most once.
            m_sessionSwitchTimer = new System.Timers.Timer();
            m_sessionSwitchTimer.Interval = 500;
            m_sessionSwitchTimer.Enabled = false;
            m_sessionSwitchTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            m_sessionSwitchTimer.SynchronizingObject = this;
            m_sessionSwitchTimer.AutoReset = false;

            // OnSessionSwitch invalidates the rendering device when the session is locked or
            // disconnected, and asks for it to be recreated when the session comes back.
            SystemEvents.SessionSwitch += new SessionSwitchEventHandler(OnSessionSwitch);
            
            // stopWatch can be used to meter all events related to time
            m_timeElapsed = new Stopwatch();
            m_timeElapsed.Start();

            // get the maximum possible value for the threads
            m_nThreads = System.Environment.ProcessorCount;

            // The affinity count only lowers the thread count. With 16 logical processors and an
            // affinity mask allowing 4, m_nThreads becomes 4; a count of 0 is ignored.
            int nAffinityThreads = GetCpuProcessorCount();
            if (nAffinityThreads > 0 && nAffinityThreads < m_nThreads)
            {
                m_nThreads = nAffinityThreads;
            }

            DeleteCachedBackBuffers();

            BackColor = DefaultColors.Background;

            Dock = DockStyle.None;

            CreateDefaultFillBackground();

            m_iColorRenderDeviceClear = DefaultColors.Background.ToArgb();

            // Each call disposes any existing view of that kind and creates a new one bound to
            // this chart.
            ResetView3D();
            ResetViewXY();
            ResetViewPolar();
            ResetViewSmith();
            ResetViewPie3D();

            // Activates the view recorded in m_chartType now that every view object exists.
            // Reading Handle inside ChangeActiveView creates the window handle if needed, and this
            // happens before the HandleCreated handler is attached below.
            ChangeActiveView( m_chartType );

            // The minimum size is the sum of the XY margins: left 50 and right 30 give a minimum
            // width of 80.
            MinimumSize = new Size(m_viewXY.m_iMarginLeft + m_viewXY.m_iMarginRight, m_viewXY.m_iMarginTop+ m_viewXY.m_iMarginBottom);

            ResetTitle();

            InitializeLayout();

            // Cleared here; the HandleCreated handler sets it back to true and forces a full
            // repaint.
            m_bFirstRepaint = false;

            if ( m_rd != null )
                m_rd.EnableAntiAlias( false );

            InitializeEffectController();

            m_delegateMouseMove = HandleMouseMove;
            m_delegateMouseDown = HandleMouseDown;

            // These solid fills are created only if they do not exist yet, but their fill type is
            // forced to Solid on every construction.
            if ( m_enumGradientFillSolid == null )
                m_enumGradientFillSolid = new Fill(null);
            m_enumGradientFillSolid.m_enumGradientFillType = GradientFill.Solid;
            
            if ( m_filEffectDarkenGradientFillSolid == null )
                m_filEffectDarkenGradientFillSolid = new Fill(null);
            m_filEffectDarkenGradientFillSolid.m_enumGradientFillType = GradientFill.Solid;

            this.MouseEnter += Chart_MouseEnter;
            this.MouseLeave += Chart_MouseLeave;
            this.HandleCreated += new EventHandler(LightningChartUltimate_HandleCreated);


            // Only the tick handler is attached here; no interval is set and the timer is not
            // enabled.
            m_tmRender = new System.Windows.Forms.Timer();
            m_tmRender.Tick += m_tmRender_Tick;

            m_chartImplNativeWindow = new ChartNativeWindow();

            // Same lock that guards the update counters in InternalBeginUpdate and
            // InternalEndUpdate.
            lock ( m_lockRenderDeviceClear )
            {
                m_renderDeviceChanged = RenderDeviceChangeState.Inactive;
            }

            m_downloadLicenceTimer.Start();
            
            do_notifyLicenseFileDirtyStatusChange();

            // 35 ms tick for axis scaling; it is not enabled here.
            m_scalingTimer = new System.Windows.Forms.Timer();
            m_scalingTimer.Tick += new EventHandler( scalingTimer_Tick );
            m_scalingTimer.Interval = 35;

            TextDrawItems = new System.Collections.Generic.List<BatchTextDrawItem>();
            m_map_TextLengthToArrays = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();
        }

        /// <summary>
        /// On each tick, every X axis and then every Y axis resets its scaling if it is marked
        /// dirty. Visible axes with a pending continuation operation then restart continuous
        /// scaling, so scaling advances once per 35 ms tick while the timer runs.
        /// </summary>
        private void scalingTimer_Tick( object sender, EventArgs e )
        {
           if ( m_viewXY.m_listXAxes != null ) 
           {
                foreach ( AxisX x in m_viewXY.m_listXAxes ) 
                {
                    if ( x != null ) 
                    {
                        x.DoResetAxisScalingIfDirty( m_viewXY );
                    }

                    if ( x.m_bVisible && x.m_scalingContinuation != AxisXYBase.ScalingOperation.None )
                        x.StartContinuousScaling();
                }
           }

            if ( m_viewXY.m_listYAxes != null )
            {   
                foreach ( AxisY y in m_viewXY.m_listYAxes )
                {
                    if (y != null )
                    {
                        y.DoResetAxisScalingIfDirty( m_viewXY );
                    }

                    if ( y.m_bVisible && y.m_scalingContinuation != AxisXYBase.ScalingOperation.None )
                        y.StartContinuousScaling();
                }
            }

        }

        /// <summary>
        /// The parameterless Reset methods dispose the current object of their kind and create a
        /// new one bound to this chart.
        /// </summary>
        private void ResetView3D()
        {
            if (m_view3D != null)
            {
                m_view3D.Dispose();
            }

            m_view3D = new View3D(this);
        }

        private void ResetViewXY()
        {
            if (m_viewXY != null)
            {
                m_viewXY.Dispose();
            }

            m_viewXY = new ViewXY(this);
        }

        private void ResetViewPolar()
        {
            if (m_viewPolar != null)
            {
                m_viewPolar.Dispose();
            }

            m_viewPolar = new ViewPolar(this);
        }

        private void ResetViewSmith()
        {
            if (m_viewSmith != null)
            {
                m_viewSmith.Dispose();
            }

            m_viewSmith = new ViewSmith(this);
        }

        private void ResetViewPie3D()
        {
            if (m_viewPie3D != null)
            {
                m_viewPie3D.Dispose();
            }

            m_viewPie3D = new ViewPie3D(this);
        }

        private void ResetTitle()
        {
            if ( m_title != null ) 
            {
                m_title.Dispose();
            }
             
            m_title = new ChartTitle(this);
            // New titles get a fixed default text.
            m_title.m_strTitleText = "Lightning Chart";
        }
       
        /// <summary>
        /// Sets m_bTweakPresentsDisabled; TweakEnablePresent clears it again.
        /// </summary>
        public void TweakDisablePresent()
        {
            m_bTweakPresentsDisabled = true;
        }

        public void TweakEnablePresent()
        {
            m_bTweakPresentsDisabled = false;
        }


        /// <summary>
        /// Creates the blink-effect timer with the m_iAnimationIntervalSetPoint interval and starts
        /// it at once. Each tick stops the timer again.
        /// </summary>
        private void InitializeEffectController()
        {
            m_effectControllerTimer = new System.Windows.Forms.Timer();
            m_effectControllerTimer.Interval = m_iAnimationIntervalSetPoint;
            m_effectControllerTimer.Tick += new EventHandler(effectController_Tick);
            m_effectControllerTimer.Enabled = true;
        }

        //  Initialize m_renderOptions with rendering hardware selection provided in consructor or default rendering engine.
        //  If No renderingSettings were provided create default renderOptions.
        private void SetRenderingSettings(RenderingSettings renderingSettings)
        {
            m_renderOptions = new RenderOptionsCommon(this, renderingSettings);  
        	
			// Applies the headless mode taken from the new render options.
			ChangeHeadlessMode( m_renderOptions.HeadlessMode );
        }

        /// <summary>
        /// Replaces the background fill with the default colours, using a radial stretched gradient
        /// at -45 degrees.
        /// </summary>
        private void CreateDefaultFillBackground()
        {
            if ( m_fillBackground != null )
            {
                m_fillBackground.Dispose();
            }

            m_fillBackground = new Fill(this);
            m_fillBackground.m_color = DefaultColors.Background;
            m_fillBackground.m_colorGradient = DefaultColors.BackgroundGradient;
            m_fillBackground.m_dGradientDirection = -45d;
            m_fillBackground.m_enumGradientFillType = GradientFill.RadialStretched;

        }

        /// <summary>
        /// Disconnect, logoff and lock mark the rendering device invalid and stop the session
        /// timer. Connect, logon and unlock mark it for recreation and invalidate it. Other reasons
        /// are ignored.
        /// </summary>
        private void OnSessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            
            if (e.Reason == SessionSwitchReason.ConsoleDisconnect ||
                e.Reason == SessionSwitchReason.RemoteDisconnect ||
                e.Reason == SessionSwitchReason.SessionLogoff ||
                e.Reason == SessionSwitchReason.SessionLock)
            {
                m_rdState = RenderingDeviceState.InvalidRendererDevice;

                if ( m_sessionSwitchTimer != null )
                    m_sessionSwitchTimer.Stop();
            }
            else if ( e.Reason == SessionSwitchReason.ConsoleConnect ||
                      e.Reason == SessionSwitchReason.RemoteConnect ||
                      e.Reason == SessionSwitchReason.SessionLogon ||
                      e.Reason == SessionSwitchReason.SessionUnlock )
            {
                m_rdState = RenderingDeviceState.RecreateRenderingDevice;
                InternalInvalidateRenderingDevice();
            }
        }

        /// <summary>
        /// Only the XY view and the round views (3D and pie) resize their document here; polar and
        /// Smith views are left unchanged.
        /// </summary>
        private void UpdateHeadlessBuffer()
        {
            if ( m_chartType == ActiveView.ViewXY && m_viewXY != null )
            {
                m_viewXY.ResetViewDocumentSize();
            }
            else if ( m_chartType == ActiveView.View3D ||  m_chartType == ActiveView.ViewPie3D )
            {
                if (m_viewRound != null)
                {
                    m_viewRound.ResetViewDocumentSize();
                }
            }
        }

        /// <summary>
        /// A new window handle needs a complete first paint, so the first-repaint flag is set
        /// before FullRepaint.
        /// </summary>
        private void LightningChartUltimate_HandleCreated( object sender, EventArgs e )
        {
            m_bFirstRepaint = true;
            FullRepaint();
        }

        /// <summary>
        /// Returns an empty string unless license validation reports status 0. Otherwise it
        /// requests a fixed web address with the escaped provider appended (null becomes empty),
        /// waits at most 3.5 s, and returns the response body. Any exception during the request or
        /// while reading returns the literal "EXCEPTION".
        /// </summary>
        public string RTK(string sProvider)
        {
            //validate license file
            int validationStatus = -1;
            InternalLicenseFileValid(out validationStatus);
            if ( validationStatus != 0 )
            { return ""; }


            WebRequest req = WebRequest.Create("https://www.lightningchart.com/components/download/" + Uri.EscapeDataString(sProvider ?? ""));
            req.Timeout = 3500;

            try
            {
                WebResponse resp = req.GetResponse();
                Console.WriteLine(((HttpWebResponse)resp).StatusDescription);

                string content = "";

                using (Stream stream = resp.GetResponseStream())
                {
                    content = new StreamReader(stream).ReadToEnd();
                }

                resp.Close();
                return content;
            }
            catch (Exception)
            {
                return "EXCEPTION";
            }
        }

        /// <summary>
        /// Reparents the native window through SetParent and remembers the handle for
        /// GetParentWindow.
        /// </summary>
        public void SetParentWindow(IntPtr hwnd)
        {
            SetParent(this.Handle, hwnd);

            m_hwndParent = hwnd;
        }

        /// <summary>
        /// A WinForms Parent takes precedence; the stored handle is returned only when Parent is
        /// null.
        /// </summary>
        public IntPtr GetParentWindow() 
        {
            if (this.Parent == null)
            {
                return m_hwndParent;
            }

            return this.Parent.Handle;
        }

        /// <summary>
        /// Translates a rendering-engine message into a severity and message type, posts it, and
        /// then acts on the device state depending on the message kind. Unknown kinds become a
        /// Warning of type EngineMessage.
        /// </summary>
        internal void OnEngineMessage(Arction.RenderingEngine.RenderingEngineBase.EngineMessageInfo engineMessageInfo)
        {
            MessageSeverity ms = MessageSeverity.Information;
            MessageType mt = MessageType.Unknown;

            switch (engineMessageInfo.MessageType)
            {
            case EngineMessageType.RenderInDeviceLost:

                ms = MessageSeverity.Warning;
                mt = MessageType.RenderDeviceIsLost;                

                break;
            case EngineMessageType.RenderInvalidCall:

                ms = MessageSeverity.Warning;
                mt = MessageType.RenderInvalidCall;                

                break;
            case EngineMessageType.TextureCreateError:

                ms = MessageSeverity.RecoverableError;
                mt = MessageType.TextureCreateError;                

                break;
            case EngineMessageType.PerformanceWarning:

                ms = MessageSeverity.Warning;
                mt = MessageType.PerformanceWarning;                

                break;
            case EngineMessageType.FrontBufferAvailable:

                ms = MessageSeverity.Information;
                mt = MessageType.FrontBufferAvailable; 

                break;            
            case EngineMessageType.FrontBufferNotAvailable:

                ms = MessageSeverity.Information;
                mt = MessageType.FrontBufferNotAvailable;                

                break;
            case EngineMessageType.SharpDXBufferCreationFailed:

                ms = MessageSeverity.RecoverableError;
                mt = MessageType.SharpDXBufferCreationError;                

                break;
            case EngineMessageType.RequirementsNotMetByHardware:

                ms = MessageSeverity.Warning;
                mt = MessageType.RequirementsNotMet;                

                break;            
            case EngineMessageType.ResourceHandlingError:

                ms = MessageSeverity.RecoverableError;
                mt = MessageType.ResourceHandlingError;                

                break;
            case EngineMessageType.ImagePresentationTimeout:

                ms = MessageSeverity.RecoverableError;
                mt = MessageType.ImagePresentationTimeout;                

                break;
            case EngineMessageType.DeviceBlacklisted:

                ms = MessageSeverity.Warning;
                mt = MessageType.RenderingDeviceBlacklisted;                

                break;
            case EngineMessageType.RenderDeviceCreateFailed:

                ms = MessageSeverity.Warning;
                mt = MessageType.RenderDeviceCreateFailed;                

                break;
            case EngineMessageType.ShaderLoadError:

                ms = MessageSeverity.Information;
                mt = MessageType.ShaderLoadingFailed;                

                break;
            case EngineMessageType.MemoryAllocationFailed:

                ms = MessageSeverity.RecoverableError;
                mt = MessageType.MemoryAllocationError;                

                break;
            case EngineMessageType.InvalidFileFormat:

                ms = MessageSeverity.Information;
                mt = MessageType.InvalidSaveFileFormat;                

                break;            
            default:

                ms = MessageSeverity.Warning;
                mt = MessageType.EngineMessage;                

                break;
            }

            // Every engine message is posted, whatever follow-up action comes below.
            InternalPostMessage(ms, mt, engineMessageInfo.Source, engineMessageInfo.Details, "", false, null);

            // Front buffer available: the device is marked valid only if the engine reports it is
            // ready, and the chart is repainted either way.
            if (engineMessageInfo.MessageType == EngineMessageType.FrontBufferAvailable)
            {                
                if (m_rd.IsReadyForDrawing())
                {
                    this.m_rdState = RenderingDeviceState.ValidRenderingDevice;
                }

                this.FullRepaint();
            }
            else if (engineMessageInfo.MessageType == EngineMessageType.FrontBufferNotAvailable)
            {
                // Front buffer lost: the device is marked invalid only if the engine is not ready;
                // the session timer is stopped and the chart repainted.
                if (!m_rd.IsReadyForDrawing())
                {
                    this.m_rdState = RenderingDeviceState.InvalidRendererDevice;

                    if ( m_sessionSwitchTimer != null )
                        m_sessionSwitchTimer.Stop();
                }

                this.FullRepaint();
            }
            else if (engineMessageInfo.MessageType == EngineMessageType.SharpDXBufferCreationFailed)
            {
                this.FullRepaint();
            }
            else if (engineMessageInfo.MessageType != EngineMessageType.ImagePresentationTimeout &&
                     engineMessageInfo.MessageType != EngineMessageType.ShaderLoadError)
            {
                InternalInvalidateRenderingDevice();
            }
        }

        /// <summary>
        /// Blink and flash colours follow a 2-second cycle: they ramp from start to stop colour
        /// over the first second and back over the next. With 2500 ms elapsed, 500 % 2000 gives
        /// phase 25, which is the first half, at gradient position 50. With 3500 ms elapsed, the
        /// phase is 75, which is the second half, at position (75 - 50) * 2 = 50.
        /// </summary>
        void effectController_Tick(object sender, EventArgs e)
        {
            if (m_bDisposing)
                return;

            double dPhase = 100d * (m_timeElapsed.ElapsedMilliseconds % 2000L) / 2000d;

            if (dPhase <= 50d)
            {
                m_colorBlink = ExtensionsClass.CalculateGradient(DefaultColors.BlinkGradientStart, DefaultColors.BlinkGradientStop, dPhase * 2d);
                m_colorFlashA = ExtensionsClass.CalculateGradient(Color.Black, Color.White, dPhase * 2d);
                m_colorFlashB = ExtensionsClass.CalculateGradient(Color.Black, Color.White, dPhase * 2d);
                m_colorFlashC = ExtensionsClass.CalculateGradient(Color.Black, Color.White, dPhase * 2d);
                m_colorFlashD = ExtensionsClass.CalculateGradient(Color.Black, Color.White, dPhase * 2d);
            }
            else
            {
                m_colorBlink = ExtensionsClass.CalculateGradient(DefaultColors.BlinkGradientStop, DefaultColors.BlinkGradientStart, (dPhase - 50d) * 2d);
                m_colorFlashA = ExtensionsClass.CalculateGradient(Color.White, Color.Black, (dPhase - 50d) * 2d);
                m_colorFlashB = ExtensionsClass.CalculateGradient(Color.White, Color.Black, (dPhase - 50d) * 2d);
                m_colorFlashC = ExtensionsClass.CalculateGradient(Color.White, Color.Black, (dPhase - 50d) * 2d);
                m_colorFlashD = ExtensionsClass.CalculateGradient(Color.White, Color.Black, (dPhase - 50d) * 2d);
            }

            // The effect alpha is applied after the gradient, so flash colours share
            // m_iEffectAlpha whatever the phase.
            m_colorFlashA = Color.FromArgb(m_iEffectAlpha, m_colorFlashA);
            m_colorFlashB = Color.FromArgb(m_iEffectAlpha, m_colorFlashB);
            m_colorFlashC = Color.FromArgb(m_iEffectAlpha, m_colorFlashC);
            m_colorFlashD = Color.FromArgb(m_iEffectAlpha, m_colorFlashD);

            // Remembers a non-default cursor set on the control; null means the default cursor is
            // in use.
            if (this.Cursor != MouseCursors.Default)
                m_cursorCustom = this.Cursor;
            else
                m_cursorCustom = null;

            // The timer stops itself, so the next tick happens only after it is enabled again.
            m_effectControllerTimer.Stop();

            // Refreshes only when no update batch is open, because InternalBeginUpdate sets the
            // state to Active.
            if (m_renderDeviceChanged == RenderDeviceChangeState.Inactive)
                RefreshChart();
        }

        internal Arction.RenderingEngine.IRenderingEngine RendererDevice
        { 
            get { return m_rd; }
        }

        /// <summary>
        /// Adopts the given fill, disposing the previous one unless it is the same instance. Null
        /// is accepted and leaves no background fill.
        /// </summary>
        private void ResetFillBackground( Fill          filBackground )
        {
            if ( m_fillBackground != null && m_fillBackground != filBackground ) 
            {
                m_fillBackground.Dispose();
            }

            m_fillBackground = filBackground;

            if ( m_fillBackground != null )
                m_fillBackground.SetLC( this );
        }

        /// <summary>
        /// Same replacement rule as the fill. Cached back buffers are dropped afterwards because
        /// the title geometry they recorded may no longer apply.
        /// </summary>
        private void ResetTitle( ChartTitle      title )
        {
            if ( m_title != null && m_title != title ) 
            {
                m_title.Dispose();
            }

            m_title = title;

            if ( m_title != null )
            {
                m_title.SetLC( this );
            }
            
            DeleteCachedBackBuffers();
        }

        /// <summary>
        /// Passing the current instance does nothing. Otherwise the old view is disposed, and the
        /// new one runs DoOnCreateMethod, binds to the chart and lays out. Exceptions from those
        /// steps are caught so that ChangeActiveView still refreshes the active-view references.
        /// </summary>
        private void ResetViewXY( ViewXY viewXY )
        {
            if ( viewXY == m_viewXY )
                return;
            
            if ( m_viewXY != null && m_viewXY != viewXY ) 
            {
                m_viewXY.Dispose();
            }

            m_viewXY = viewXY;

            if ( m_viewXY != null )
            {
                try
                {
                    m_viewXY.DoOnCreateMethod();
                    m_viewXY.SetLC( this );
                    InternalRecalculateLayout( false );
                }
                catch
                {
                    
                }

                ChangeActiveView( m_chartType );
            }
        }

        /// <summary>
        /// Unlike ResetViewXY, passing the current instance again is not skipped: the view is
        /// re-initialised and laid out again.
        /// </summary>
        private void ResetViewPolar( ViewPolar viewPolar )
        {
            if ( m_viewPolar != null && m_viewPolar != viewPolar )
            {
                m_viewPolar.Dispose();
            }
            
            m_viewPolar = viewPolar;

            if ( m_viewPolar != null )
            {
                try
                {
                    m_viewPolar.DoOnCreateMethod();
                    m_viewPolar.SetLC( this );
                    InternalRecalculateLayout(false);
                }
                catch ( Exception ) 
                {
                    
                }

                ChangeActiveView( m_chartType );
            }
        }

        private void ResetViewSmith( ViewSmith viewSmith )
        {
            if ( m_viewSmith != null && m_viewSmith != viewSmith )
            {
                m_viewSmith.Dispose();
            }
            
            m_viewSmith = viewSmith;

            if ( m_viewSmith != null )
            {
                try
                {
                    m_viewSmith.DoOnCreateMethod();
                    m_viewSmith.SetLC( this );
                    InternalRecalculateLayout(false);
                }
                catch ( Exception ) 
                {
                    
                }

                ChangeActiveView( m_chartType );
            }
        }

        private void ResetView3D( View3D view3D )
        {
            if ( m_view3D != null && m_view3D != view3D )
            {
                m_view3D.Dispose();
            }
             
            m_view3D = view3D;

            if ( m_view3D != null )
            {
                try
                {
                    m_view3D.DoOnCreateMethod();
                    m_view3D.SetLC( this );
                    InternalRecalculateLayout(false);
                }
                catch ( Exception ) 
                {
                     
                }
                
                ChangeActiveView( m_chartType );
            }
        }

        private void ResetViewPie3D( ViewPie3D viewPie3D )
        {
            if ( m_viewPie3D != null && m_viewPie3D != viewPie3D)
            {
                m_viewPie3D.Dispose();
            }
             
            m_viewPie3D = viewPie3D;

            if ( m_viewPie3D != null )
            {
                try
                {
                    m_viewPie3D.DoOnCreateMethod();
                    m_viewPie3D.SetLC( this );
                    InternalRecalculateLayout(false);
                }
                catch ( Exception )
                {
                     
                }

                ChangeActiveView( m_chartType );
            }
        }

        /// <summary>
        /// Runs inside an update batch. m_viewRound points to the 3D or pie view when one of those
        /// is active, and falls back to m_view3D for every other view. m_ActiveViewObj becomes the
        /// selected view, or null for an unknown value. The finally block recomputes layout and
        /// ends the batch even if a step throws, so the update counter stays balanced.
        /// </summary>
        private void ChangeActiveView(ActiveView view)
        {
            m_chartType = view;

            InternalBeginUpdate();

            try
            {
                ResetRenderScalingRatio();

                switch (m_chartType)
                {
                case ActiveView.View3D:
                    m_viewRound = m_view3D;
                    m_ActiveViewObj = m_view3D;
                    // Reading Handle creates the native window if it does not exist yet. Round
                    // views use the one-argument GetContext; the 2D views pass 0.
                    GetContext(this.Handle);
                    break;
                case ActiveView.ViewPie3D:
                    m_viewRound = m_viewPie3D;
                    m_ActiveViewObj = m_viewPie3D;
                    GetContext(this.Handle);
                    break;
                case ActiveView.ViewXY:
                    m_viewRound = m_view3D;
                    m_ActiveViewObj = m_viewXY;
                    GetContext(this.Handle, 0);
                    break;
                case ActiveView.ViewPolar:
                    m_viewRound = m_view3D;
                    m_ActiveViewObj = m_viewPolar;
                    GetContext(this.Handle, 0);
                    break;
                case ActiveView.ViewSmith:
                    m_viewRound = m_view3D;
                    m_ActiveViewObj = m_viewSmith;
                    GetContext(this.Handle, 0);
                    break;
                default:
                    m_viewRound = m_view3D;
                    m_ActiveViewObj = null;
                    break;
                }

                // On this engine, QLAA is turned on only when the line anti-aliasing type for the
                // active view's family (2D or 3D) is QLAA.
                if (m_rd != null && m_rd is Arction.RenderingEngine11.RenderingEngine11)
                {
                    (m_rd as Arction.RenderingEngine11.RenderingEngine11).QLAA = (m_ActiveViewObj is Views.View2D ? m_renderOptions.m_LineAAType2D : m_renderOptions.m_LineAAType3D) == LineAntiAliasingType.QLAA;
                }

                do_notifyLicenseFileDirtyStatusChange();
                UpdateActiveViewState();

                // Round views turn off the GDI engine's clip optimization.
                if (m_gdiEngine != null)
                    m_reGDI.AllowClipOptimization = !(m_ActiveViewObj is ViewRoundBase);
            }
            catch (Exception)
            {
            }
            finally
            {
                InternalRecalculateLayout(false);

                // Ending the batch refreshes the chart unless rendering is suspended.
                InternalEndUpdate();
            }
        }

        /// <summary>
        /// Adopts the given options, disposing the previous ones unless it is the same instance. A
        /// null argument is replaced with new ChartOptions bound to this chart, so m_chartOptions
        /// is never null afterwards.
        /// </summary>
        private void ResetChartOptions( ChartOptions options )
        {
            if ( m_chartOptions != null && m_chartOptions != options )
            {
                m_chartOptions.Dispose();
            }
            
            m_chartOptions = options;
           
            if ( m_chartOptions == null )
            {
                m_chartOptions = new ChartOptions(this);
            }
            else
            {
                m_chartOptions.SetLC( this );
            }
                       

        }

        /// <summary>
        /// Passing the current instance does nothing. Otherwise the old options are disposed and
        /// the new ones are marked as not yet applied to the device, so they are pushed again.
        /// Passing null rebuilds the defaults through SetRenderingSettings.
        /// </summary>
        private void ResetRenderOptions(RenderOptionsCommon renderOptions)
        {
            if (m_renderOptions == renderOptions)
                return;

            if (m_renderOptions != null)
            {
                m_renderOptions.Dispose();
            }

            m_renderOptions = renderOptions;

            if ( m_renderOptions != null )
            {
                if ( m_renderOptions.HeadlessMode != m_bHeadlessMode )
                    ChangeHeadlessMode( m_renderOptions.HeadlessMode );

                m_renderOptions.m_bRenderOptionsAlreadySetToDevice = false;
                m_renderOptions.SetLC( this );
            }
            else
            {
                SetRenderingSettings(null);
            }
        }

        /// <summary>
        /// GDI is active only for XY or round views, and only when their options ask for GDI
        /// rendering or m_bTriggerGDIRender is set. Switching to GDI stores the current engine in
        /// m_OrgEngine. Switching back restores it, returns the GDI destination to LC and deletes
        /// the temporary texture when the destination was TM. Both directions reconvert the options
        /// and update the text measurer.
        /// </summary>
        private void SwitchRenderingHardwareIfNeeded()
        {
            m_bGdiActive = false;

            if (m_ActiveViewObj is ViewXY || m_ActiveViewObj is ViewRoundBase)
            {
                if (m_renderOptions.m_renderOptionsViewXY != null)
                {
                    m_bGdiActive = m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering || m_bTriggerGDIRender;
                }
            }

            if (m_bGdiActive && m_rd != m_reGDI && m_rd != null)
            {
                RenderDeviceChangeState RendererDeviceClearState = m_renderDeviceChanged;    // this should be either Active or Inactive
                // need to convert new R.E to OLD ones...
                ConvertNewRenderOptionsToOld(RenderOptionsState.Current);

                InternalRecalculateLayout(false);
                m_OrgEngine = m_rd;
                m_rd = m_reGDI;
                ResetTextBoundCalculationMethod();

                // Restores the change state captured before the switch, so the engine swap does
                // not alter the batch state.
                m_renderDeviceChanged = RendererDeviceClearState;
                return;
            }

            if (!m_bGdiActive && m_OrgEngine != null)
            {
                if (m_reGDI.destination != RenderDestination.LC)
                {
                    if (m_reGDI.destination == RenderDestination.TM)
                        DeleteTempTexture();
                    m_reGDI.destination = RenderDestination.LC;   // return it back to normal... default
                }

                // need to convert new R.E to OLD ones...
                ConvertNewRenderOptionsToOld(RenderOptionsState.Current);

                InternalRecalculateLayout(false);

                m_rd = m_OrgEngine;
                m_OrgEngine = null;
                ResetTextBoundCalculationMethod();
            }
        }

        /// <summary>
        /// An explicit method takes precedence; otherwise the current engine's MeasureString is
        /// used, and with no engine the handler becomes null.
        /// </summary>
        private void ResetTextBoundCalculationMethod(MeasureStringMethod method = null)
        {
            if ( method != null )
                m_measureStringMethod = new MeasureStringHandler( method.MeasureString );
            else if ( m_rd != null )
                m_measureStringMethod = new MeasureStringHandler( m_rd.MeasureString );
            else
                m_measureStringMethod = null;
        }

        [Description("Version information about the product.")]
        [Category("Chart")]
        public string Version
        {
            // Gives the runtime type name, a space, then the four-part version of the assembly
            // containing that type.
            get
            {
                Type type = this.GetType();
                System.Version version = Assembly.GetAssembly(type).GetName().Version;
                return string.Format("{0} {1}", type.Name, version.ToString());
            }
        }

        [Description("Currently active view object.")]
        public ViewBase ActiveViewObject
        {
            get { return m_ActiveViewObj; }
        }

        /// <summary>
        /// Internal nesting depth, which also counts batches opened by the chart itself, such as
        /// ChangeActiveView. GetBeginUpdateCountPublic counts only public BeginUpdate calls.
        /// </summary>
        public int GetBeginUpdateCount()
        {
            return m_iInternalBeginUpdateCount;
        }

        public int GetBeginUpdateCountPublic()
        {
            return m_iPublicBeginUpdateCount;
        }

        /// <summary>
        /// Resets only the internal counter; the public counter is left unchanged.
        /// </summary>
        public void ResetBeginUpdateCount()
        {
            lock ( m_lockRenderDeviceClear )
            {
                m_iInternalBeginUpdateCount = 0;
            }
        }

        /// <summary>
        /// The internal begin runs before the public counter is raised, so the duration check sees
        /// the count from before this call. On the outermost call that count is 0, which restarts
        /// the stopwatch.
        /// </summary>
        public void BeginUpdate()
        {
            InternalBeginUpdate();
            m_iPublicBeginUpdateCount++;
        }

        internal void InternalBeginUpdate()
        {
            lock ( m_lockRenderDeviceClear )
            {
                // Only Inactive moves to Active; any other change state is left as it is.
                if ( m_renderDeviceChanged == RenderDeviceChangeState.Inactive )
                    m_renderDeviceChanged = RenderDeviceChangeState.Active;

                CheckBeginUpdateDuration();
                m_iInternalBeginUpdateCount++;
            }
        }

        /// <summary>
        /// The public counter is lowered first. When the outermost batch closes, the duration check
        /// sees 0, restarts the stopwatch and clears the warning flag.
        /// </summary>
        public void EndUpdate()
        {
            m_iPublicBeginUpdateCount--;
            InternalEndUpdate();
        }

        internal void InternalEndUpdate()
        {
            lock ( m_lockRenderDeviceClear )
            {
                m_iInternalBeginUpdateCount--;
                if ( m_renderDeviceChanged == RenderDeviceChangeState.Active )
                    m_renderDeviceChanged = RenderDeviceChangeState.Inactive;
            }

            CheckBeginUpdateDuration();

            // The counter has already been decremented, so after a surplus EndUpdate it stays
            // negative and the exception reports the mismatch.
            if ( m_iInternalBeginUpdateCount < 0 )
                throw new ChartException( this, MessageType.BeginUpdateEndUpdateCallCountMismatch, "EndUpdate was called more times than BeginUpdate.", true );

            // While m_iRenderSuspendCount is zero, every InternalEndUpdate, nested or outermost,
            // ends with a refresh.
            if ( m_iRenderSuspendCount == 0 )
                RefreshChart();
        }

        /// <summary>
        /// Posts at most one warning per open batch period. For example, with a 5000 ms threshold,
        /// a batch still open after 6200 ms triggers one warning, and later checks stay silent
        /// until the public count returns to 0.
        /// </summary>
        private void CheckBeginUpdateDuration()
        {
            if ( m_stopwatchBeginUpdate == null )
                m_stopwatchBeginUpdate = new Stopwatch();

            if ( m_iPublicBeginUpdateCount == 0 )
            {
                m_stopwatchBeginUpdate.Restart();
                m_bBeginUpdateWarningPosted = false;
                return;
            }

            if ( !m_bBeginUpdateWarningPosted )
            {
                long lElapsed = m_stopwatchBeginUpdate.ElapsedMilliseconds;
                if ( lElapsed > m_lBeginUpdateWarningTimeMs )
                {
                    InternalPostMessage( MessageSeverity.Warning, MessageType.BeginUpdateEndUpdateCallCountMismatch, this, string.Format( "BeginUpdate count {0} has not been ended within {1} ms.", m_iPublicBeginUpdateCount, lElapsed ), null, false, null );
                    m_bBeginUpdateWarningPosted = true;
                }
            }
        }

        /// <summary>
        /// Drops the cached back buffer and the title's recorded bounds. A text height of -1 marks
        /// the title measurement as unknown.
        /// </summary>
        internal void DeleteCachedBackBuffers()
        {
            m_cachedBackBuffer = null;

            if ( m_title != null )
            {
                m_title.m_rectLastBounds = RectangleF.Empty;
                m_title.m_fLastTextHeight = -1f;
            }
        }
    }

}
