/*
 * Builds and wires up the chart control: construction, touch-manipulation handling,
 * dependency-property wrappers, timers and system-event handling. lcMainInitialize runs setup in a
 * fixed order: render options, scroll bars, timers and the processor count first; then, when
 * native creation is on, the default background, views and title; event subscriptions come last.
 * The Initialize* and Setup* methods follow one pattern: dispose the object in the backing field,
 * then replace it, and the Initialize* ones also publish it through SetCurrentValue so the field
 * and the dependency property agree. The manipulation handlers share
 * m_result_bManipulationAccepted, which OnManipulationStarted clears; if it is still false when
 * inertia or completion arrives, those handlers cancel the gesture. A 10 ms effect timer
 * recomputes pulsing colors from the shared stopwatch.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Arction.WPF.LightningChartUltimate.ChartManager;
using Arction.WPF.LightningChartUltimate.Titles;
using Arction.WPF.LightningChartUltimate.Views;
using Arction.WPF.LightningChartUltimate.Views.View3D;
using Arction.WPF.LightningChartUltimate.Views.ViewPie3D;
using Arction.WPF.LightningChartUltimate.Views.ViewPolar;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using Microsoft.Win32;
using Color = System.Drawing.Color;

namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// Chart control.
    /// </summary>
	[Serializable()]
	[DefaultProperty("ChartBackground"), Description("Chart control.")]
	public sealed partial class LightningChartUltimate : ContentControl, IChartNode
	{ 
        #region Manipulation Events
        /// <summary>
        /// Manipulation started.
        /// </summary>
        /// <param name="e">ManipulationStartedEventArgs</param>
        protected override void OnManipulationStarted(ManipulationStartedEventArgs e)
        {
            // The base call runs first so WPF's own handling of the gesture has happened before
            // the per-gesture state below is reset.
            base.OnManipulationStarted(e);

            // Begin of manipulation.
            m_input_bManipulationStarted = true;

            //// Manipulation and touch is accepted by the control? 
            m_result_bManipulationAccepted = false;

            //// Manipulation diagnostics
            m_resultInertia_bManipulationInertiaStarted = false;

            // m_Watch times only the current gesture, so it is restarted at every gesture start.
            m_Watch.Restart();

            // Identity scale and zero translation are the neutral transform; without this reset,
            // values from the previous gesture would carry into the new one.
            m_result_templateScale.X = 1.0;
            m_result_templateScale.Y = 1.0;

            // Zero translation pairs with the 1.0 scale above to give an untouched starting
            // transform.
            m_result_templateTranslate.X = 0.0;
            m_result_templateTranslate.Y = 0.0;

            // Pass manipulation input forward
            PassToWinFormsTouches(e);

            // Cleared here because a new touch interrupts any inertia still running from the
            // previous gesture.
            m_InertiaRunning = false;


            // Only the XY view keeps manipulation state of its own, so only that view is told to
            // stop.
            if (m_chartType == ActiveView.ViewXY)
            {
                // Stops any manipulation the XY view still has in progress, so the new gesture
                // starts clean.
                m_viewXY.StopManipulation();
            }
        }

        /// <summary>
        /// Manipulation completed.
        /// </summary>
        /// <param name="e">ManipulationCompletedEventArgs</param>
        protected override void OnManipulationCompleted(ManipulationCompletedEventArgs e)
        {
            // Axis pre-render processing runs before the gesture is closed, so axes reflect the
            // final pan or zoom.
            TryRenderImpl();

            // Acceptance is set only while the gesture is forwarded; if nothing accepted it,
            // cancelling lets WPF promote the touch to mouse input instead.
            if (m_result_bManipulationAccepted == false)
            {
                // The base handler is skipped on this path, so completion is not reported for a
                // rejected gesture.
                e.Cancel();
            }
            else
            {
                // Only accepted gestures reach the base handler.
                base.OnManipulationCompleted(e);
            }

            // Trigger a ChildPropertyChanged.
            ChildPropertyChanged(this, this, 0u, "");
        }

        /// <summary>
        /// Sets up the inertia behaviours when the manipulation inertia starts.
        /// </summary>
        /// <param name="sender">value of sender object</param>
        /// <param name="e">ManipulationInertiaStartingEventArgs</param>
        void OnManipulationInertiaStarting(object sender, ManipulationInertiaStartingEventArgs e)
        {
            // The same acceptance flag as in completion: a rejected gesture gets no inertia phase
            // at all.
            if (m_result_bManipulationAccepted == false)
            {
                e.Cancel();
                // Returning here leaves m_resultInertia_bManipulationInertiaStarted false for
                // rejected gestures.
                return;
            }

            // Panning coasts from the finger's release velocity and slows at the configured
            // deceleration.
            e.TranslationBehavior = new InertiaTranslationBehavior()
            {

                InitialVelocity = e.InitialVelocities.LinearVelocity,
                DesiredDeceleration = m_dDesiredDecelerationMultiplier,
            };

            // Rotation uses the same deceleration, so panning and rotation stop at a matching
            // pace.
            e.RotationBehavior = new InertiaRotationBehavior()
            {

                InitialVelocity = e.InitialVelocities.AngularVelocity,
                DesiredDeceleration = m_dDesiredDecelerationMultiplier
            };

            // Zero velocity and zero deceleration give pinch zoom no coasting; only translation
            // and rotation continue after the fingers lift.
            e.ExpansionBehavior = new InertiaExpansionBehavior()
            {
                InitialRadius = 1.0,
                InitialVelocity = new Vector(0, 0),
                DesiredDeceleration = 0,
                DesiredExpansion = new Vector(0, 0)
            };
            // Set only after all three behaviours are assigned, so the flag means inertia was
            // actually configured.
            m_resultInertia_bManipulationInertiaStarted = true;
        }

        /// <summary>
        /// Convert WPF TouchPoint to our coordinate system. Conversion takes care of the flow direction (e.g. right to left layout)
        /// </summary>
        /// <param name="A">A</param>
        /// <returns>PointDouble</returns>
        private PointDouble ConvertWPFManipulationPointerToOurCoordinates(TouchPoint A)
        {
            // Maps a touch position into chart coordinates, mirroring X for right-to-left layouts.
            var createdPoint = new PointDouble();

            // In a right-to-left layout the X axis is mirrored: with a control width of 800 and a
            // touch at X = 100, the chart sees X = 700.
            if (this.FlowDirection == FlowDirection.RightToLeft)
            {
                createdPoint.X = m_dControlWidth - A.Position.X;
            }
            else
            {
                createdPoint.X = A.Position.X;
            }

            // WPF base coordinates left/top so no flip needed;
            createdPoint.Y = A.Position.Y;

            // Y is passed through unchanged in both layouts.
            return createdPoint;
        }
        #endregion Manipulation Events

        #region Dependency properties
        /// <summary>
        /// Gets or sets the color theme of this chart. This is a dependency property.
        /// </summary>
        [DefaultValue(ColorTheme.Dark)]
        [Category("Chart")]
        [Description("Gets or sets the color theme of this chart. This is a dependency property.")]
        public ColorTheme ColorTheme
        {
            // Like the wrappers below, this only forwards to the dependency property, so bindings,
            // styles and SetCurrentValue all go through the same storage.
            get { return (ColorTheme)GetValue(ColorThemeProperty); }
            set { SetValue(ColorThemeProperty, value); }
        }

        /// <summary>
        /// Gets or sets license key in normal or embeddable (encrypted) format. This is a dependency property.
        /// </summary>
        [DefaultValue("")]
        [Description("Gets or sets license key in normal or embeddable (encrypted) format. This is a dependency property.")]
        [Category("Chart")]
        public string LicenseKey
        {
            // Both plain and embeddable key formats are stored in this single string property.
            get { return (string)GetValue(LicenseKeyProperty); }
            set { SetValue(LicenseKeyProperty, value); }
        }

        /// <summary>
        /// Gets or sets name of the chart. This is a dependency property.
        /// </summary>
        [Description("Gets or sets name of the chart. This is a dependency property.")]
        [Category("Chart")]
        public string ChartName
        {
            get { return (string)GetValue(ChartNameProperty); }
            set { SetValue(ChartNameProperty, value); }
        }

        /// <summary>
        /// Throw/don't throw chart exceptions.
        /// </summary>
        [DefaultValue(false)]
        [Description("Throw/don't throw chart exceptions.")]
        [Category("Chart")]
        public bool ThrowChartExceptions
        {
            // Defaults to false.
            get { return (bool)GetValue(ThrowChartExceptionsProperty); }
            set { SetValue(ThrowChartExceptionsProperty, value); }
        }

        /// <summary>
        /// Background brush
        /// </summary>
        [Description("Background brush")]
        [Category("Chart")]
        public Brush Background
        {
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        #region used for maintaining WPF scroll bar common state.
        /// <summary>
        /// Scroll bars.
        /// </summary>
        [Description("Scroll bars")]
        [Category("Chart")]
        public ScrollBarObservableCollection ScrollBars
        {
            // lcMainInitialize fills this with the control's own ScrollBarObservableCollection
            // through SetCurrentValue.
            get { return (ScrollBarObservableCollection)GetValue(ScrollBarsProperty); }
            set { SetValue(ScrollBarsProperty, value); }
        }
        #endregion used for maintaining WPF scroll bar common state.

        /// <summary>
        /// Manages charts cooperation and memory freeing
        /// </summary>
        [Description("Manages charts cooperation and memory freeing")]
        [Category("Chart")]
        public Arction.WPF.LightningChartUltimate.ChartManager.ChartManager ChartManager
        {
            // Returns whatever ChartManager was assigned; no default is set in this constructor
            // path.
            get { return (Arction.WPF.LightningChartUltimate.ChartManager.ChartManager)GetValue(ChartManagerProperty); }
            set { SetValue(ChartManagerProperty, value); }
        }

        /// <summary>
        /// Background fill
        /// </summary>
        [Description("Background fill")]
        [Category("Chart")]
        public Fill ChartBackground
        {
            // InitializeChartBackground assigns the default radial-gradient Fill here when native
            // creation is on.
            get { return (Fill)GetValue(ChartBackgroundProperty); }
            set { SetValue(ChartBackgroundProperty, value); }
        }

        /// <summary>
        /// Title of the chart
        /// </summary>
        [Category("Chart")]
        [Description("Title of the chart")]
        public ChartTitle Title 
        {
            // InitializeTitle assigns a ChartTitle whose text is the control's type name.
            get { return (ChartTitle)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// 3D chart view
        /// </summary>
        [Description("3D chart view")]
        [Category("Chart")]
        public View3D View3D
        {
            // The four view properties below are filled by the Initialize* methods, each holding
            // the same instance as its backing field.
            get { return (View3D)GetValue(View3DProperty); }
            set { SetValue(View3DProperty, value); }
        }
        
        /// <summary>
        /// XY graph view
        /// </summary>
        [Category("Chart")]
        [Description("XY graph view")]
        public ViewXY ViewXY 
        {
            get { return (ViewXY)GetValue(ViewXYProperty); }
            set { SetValue(ViewXYProperty, value); }
        }

        /// <summary>
        /// Polar chart view
        /// </summary>
        [Category("Chart")]
        [Description("Polar chart view")]
        public ViewPolar ViewPolar 
        {
            get { return (ViewPolar)GetValue(ViewPolarProperty); }
            set { SetValue(ViewPolarProperty, value); }
        }

        /// <summary>
        /// 3D pie chart view
        /// </summary>
        [Category("Chart")]
        [Description("3D pie chart view")]
        public ViewPie3D ViewPie3D
        {
            get { return (ViewPie3D)GetValue(ViewPie3DProperty); }
            set { SetValue(ViewPie3DProperty, value); }
        }

        /// <summary>
        /// The active view selection
        /// </summary>
        [Description("The active view selection")]
        [Category("Chart")]
        [DefaultValue(ActiveView.ViewXY)]
        public ActiveView ActiveView 
        {
            // Defaults to ViewXY, matching the view the manipulation handlers treat specially.
            get { return (ActiveView)GetValue(ActiveViewProperty); }
            set { SetValue(ActiveViewProperty, value); }
        }

        /// <summary>
        /// Allow mouse interaction
        /// </summary>
        [DefaultValue(true)]
        [Category("Chart")]
        [Description("Allow mouse interaction")]
        public bool MouseInteraction
        {
            get { return (bool)GetValue(MouseInteractionProperty); }
            set { SetValue(MouseInteractionProperty, value); }
        }


        /// <summary>
        /// Effect animation controller
        /// </summary>
        [Description("Effect animation controller")]
        [Category("Chart")]
        public DispatcherTimer EffectAnimator
        {
            // Exposes the 10 ms effect timer created in InitializeTimers, so callers can stop or
            // retune it.
            get { return (DispatcherTimer)GetValue(EffectAnimatorProperty); }
            set { SetValue(EffectAnimatorProperty, value); }
        }

        /// <summary>
        /// Contains common nonview specifc rendering settings
        /// </summary>
        [Category("Chart")]
        public RenderOptionsCommon ChartRenderOptions
        {
            // Holds the RenderOptionsCommon built in InitializeRenderOptions from the
            // constructor's RenderingSettings.
            get { return (RenderOptionsCommon)GetValue(ChartRenderOptionsProperty); }
            set { SetValue(ChartRenderOptionsProperty, value); }
        }

		/// <summary>
		/// Allow internal mouse cursor change.
		/// </summary>
		[Description("Allow internal mouse cursor change.")]
		[Category("Chart")]
		[DefaultValue(true)]
		public bool AllowInternalMouseCursorChange
		{
			get
			{
				// Defaults to true per the DefaultValue attribute.
				return (bool)GetValue(AllowInternalMouseCursorChangeProperty);
			}

			set
			{
				SetValue(AllowInternalMouseCursorChangeProperty, value);
			}
		}

		#endregion Dependency properties

		/// <summary>
		/// Called during initialization; its body is empty.
		/// </summary>
		private void InitializeImageWrite()
		{
		}

		#region Events
		#region AfterRendering
		/// <summary>
		/// Chart has been rendered.
		/// </summary>
		[Category("Chart")]
		[Description("Chart has been rendered.")]
		public event AfterRenderingHandler AfterRendering;
		#endregion AfterRendering

		#region BeforeRendering
		/// <summary>
		/// Before render.
		/// </summary>
		[Category("Chart")]
		[Description("Before render.")]
		public event BeforeRenderingHandler BeforeRendering;
		#endregion BeforeRendering

		#region ChartError
		/// <summary>
		/// Error or invalid usage has occurred.
		/// </summary>
		[Category("Chart")]
		[Description("Error or invalid usage has occurred.")]
		public event ChartErrorHandler ChartError;
		#endregion ChartError

		#region ChartRenderFinished
		/// <summary>
		/// Internal-only event, so it cannot be subscribed to from outside the assembly.
		/// </summary>
		internal event ChartRenderFinishedHandler ChartRenderFinished;
		#endregion ChartRenderFinished
		#endregion Events

		#region Other
		/// <summary>
		/// Gets total chart count from all applications. LightningCharts from designer are excluded.
		/// </summary>
		public static int GetTotalChartCount()
		{
			// Reads the static counter that lcMainInitialize increments once for each chart it
			// initializes.
			return ms_staticChartCountTotal;
		}

		/// <summary>
		/// Counts the processors this process may run on by counting the set bits of its affinity
		/// mask.
		/// </summary>
		internal static int GetCPUsAffinedToCurrentProcess()
		{
			// ProcessorAffinity is a pointer-sized mask with one bit per allowed processor.
			long affinityMask = (long)Process.GetCurrentProcess().ProcessorAffinity;
			int cpuCount = 0;
			// Shifts the mask right one bit per pass until it reaches zero; a mask of 0b1011 gives
			// 3. If the mask's top bit is set, the value is negative, so the loop does not run and
			// the result is 0.
			for (; 0L < affinityMask; affinityMask >>= 1)
			{
				if ((affinityMask & 1L) != 0L)
					cpuCount++;
			}
			// The caller treats 0 as unknown and keeps Environment.ProcessorCount.
			return cpuCount;
		}

		/// <summary>
		/// Total chart count changed between application instances.
		/// </summary>
		public static event TotalChartCountChangedHandler TotalChartCountChanged;

		/// <summary>
		/// Sets total chart count in this application. LightningCharts from designer are excluded.
		/// </summary>
		
		void SetTotalChartCount(int A)
		{
			// lcMainInitialize passes the already-incremented counter, so this assignment keeps
			// that value; for example, 2 becomes 3 and subscribers receive 3.
			ms_staticChartCountTotal = A;

			// Notify
			if (TotalChartCountChanged != null)
				TotalChartCountChanged(ms_staticChartCountTotal);
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes the chart.
		/// </summary>
		private void lcMainInitialize(RenderingSettings renderingSettings)
		{
			// Track control live instances.
			SetTotalChartCount(ms_staticChartCountTotal += 1);

			// Render options are built first, before any view or device setup.
			InitializeRenderOptions(renderingSettings);
			InitializeImageWrite();

			// True only when the OS major version is 5 and the minor version is 1 or 2; the
			// version numbers are the only input.
			m_isRemoteSession = Environment.OSVersion.Version.Major == 5 && (Environment.OSVersion.Version.Minor == 1 || Environment.OSVersion.Version.Minor == 2);
			// The collection gets this chart as its owner and is also published through
			// ScrollBarsProperty, so both refer to the same list.
			m_listScrollBars = new ScrollBarObservableCollection(this);
			SetCurrentValue(ScrollBarsProperty, m_listScrollBars);

			// Timer used to create render device if drop render window handle is null.
			m_timerRenderDeviceRecreater = new DispatcherTimer();
			// Ticks every 500 ms once enabled; it starts disabled and the session-lock handler
			// also stops it.
			m_timerRenderDeviceRecreater.Interval = TimeSpan.FromMilliseconds(500);
			m_timerRenderDeviceRecreater.IsEnabled = false;
			// The handler is attached now, so enabling the timer later is enough to start device
			// recreation attempts.
			m_timerRenderDeviceRecreater.Tick += new EventHandler(m_timerRenderDeviceRecreater_Tick);

			// Session switching events
			SystemEvents.SessionSwitch += new SessionSwitchEventHandler(SystemEvents_SessionSwitch);

			// m_watch is the shared clock for the effect animation and the flash image timestamp,
			// so it must exist before the timers that read it.
			m_watch = new Stopwatch();
			m_watch.Start();

            // Starts from the machine's logical processor count.
            m_processorCountWPF = Environment.ProcessorCount;

            // Lowers the count when affinity limits the process: 8 logical CPUs with mask 0x0F
            // give 4. A result of 0, or one not below the machine count, leaves the machine count
            // unchanged.
            var processCpuCommand = GetCPUsAffinedToCurrentProcess();
            if (processCpuCommand > 0 && processCpuCommand < m_processorCountWPF) 
            {
                m_processorCountWPF = processCpuCommand;
            }

			// Sets m_useNativeCreation, which decides whether the default background, views and
			// title are built below.
			InitializeNativeCreation();

			if (m_useNativeCreation)
				InitializeChartBackground();

			// Uses the same background color as the default chart background fill.
			DefaultFillStartColor = DefaultColors.BACKGROUND.ToArgb();

			// Initialize Components.
			if (m_useNativeCreation)
				InitializeView3D();

			if (m_useNativeCreation)
				InitializeViewXY();

			if (m_useNativeCreation) 
				InitializeViewPolar();

			if (m_useNativeCreation) 
				InitializeViewPie3D();

			// The title is created last among the defaults; InitializeTitle names it after this
			// type.
			if (m_useNativeCreation) 
				this.InitializeTitle();

			// Set size.
			if (m_viewXY != null)
			{
				// The minimum size is the sum of the XY view margins, so the plot area cannot
				// shrink below zero: left 60 and right 10 give MinWidth = 70.
				MinWidth = m_viewXY.m_iMarginLeft + m_viewXY.m_iMarginRight;
				MinHeight = m_viewXY.m_iMarginTop + m_viewXY.m_iMarginBottom;
			}

			// Events
			Loaded += ControlLoadedWPF;
			// Disposal is tied to the dispatcher's shutdown, not to Unloaded, so the chart
			// survives being removed from and re-added to the tree.
			Dispatcher.ShutdownStarted += DisposeWPF;

			// The draw, cursor-change and render-request methods are stored as delegates in
			// fields.
			m_drawChartDelegate = ActuallDrawChart;

			// Creates and starts the 10 ms effect timer; it reads m_watch, so it must run after
			// the stopwatch is started.
			InitializeTimers();

			m_changeCursorDelegate = ChangeLocalCursorInternally;
			m_renderRequestDelegate = RequestRenderInternally;

			// Initialize scroll bars.
			m_fillScrollBarRailAttributes = new Fill((IChartNode)null) { m_enumGradientFillType = GradientFill.Solid };
			// Scroll-bar rail and indicator fills have no owner node and are solid, with no
			// gradient.
			m_fillScrollBarIndicatorAttributes = new Fill((IChartNode)null) { m_enumGradientFillType = GradientFill.Solid };

			Initialized += LightningChartUltimate_Initialized; 

			// Mouse events
			MouseWheel += LightningChartUltimate_MouseWheel;
			KeyDown += OnKeyDown;
			KeyUp += OnKeyUp;
			MouseEnter += LightningChartUltimate_MouseEnter;
			MouseLeave += LightningChartUltimate_MouseLeave;

			// Multitouch/manipulation support for WPF
			IsManipulationEnabled = true;
			// IsManipulationEnabled must be true for WPF to raise any manipulation events; inertia
			// setup goes through an event handler because there is no override here.
			ManipulationInertiaStarting += OnManipulationInertiaStarting;
	
			// Created with its tick handler attached but not started here; no interval is set.
			m_timerResizeUpdate = new DispatcherTimer();
			m_timerResizeUpdate.Tick += m_timerResizeUpdate_Tick;
		
			{
				// lockTaken records whether Monitor.Enter actually acquired the lock, so the
				// finally block releases it only in that case.
				bool lockTaken = false;
				try
				{
					// The lock object is static, so this write is serialized with any other chart
					// touching the shared rendering options.
					Monitor.Enter(ms_objLockRenderingOptions, ref lockTaken);
					// DefaultVsync60 is the mode under which each effect-timer tick calls
					// SetDwmInfo.
					m_UsedDisplayOrientation = DisplayOrientation.DefaultVsync60;
				}
				finally
				{
					// Runs even if the assignment throws, so the static lock is never left held.
					if (lockTaken) Monitor.Exit(ms_objLockRenderingOptions);
				}
			}

			// Preview handlers run in the tunnelling phase, before child elements see the key or
			// focus change.
			this.PreviewKeyDown += LightningChartUltimate_PreviewKeyDown;
			this.PreviewLostKeyboardFocus += LightningChartUltimate_PreviewLostKeyboardFocus;
			this.PreviewKeyUp+=LightningChartUltimate_PreviewKeyUp;
		} // lcMainInitialize(..)

		/// <summary>
		/// Each of the Initialize* view builders disposes any existing instance, creates a new one
		/// owned by this chart, and publishes it with SetCurrentValue, which keeps any binding on
		/// the property.
		/// </summary>
		private void InitializeView3D()
		{
			if (m_view3D != null)
				m_view3D.Dispose();

			// The constructor receives this chart as its owner.
			m_view3D = new View3D(this);
			this.SetCurrentValue(View3DProperty, m_view3D);
		}

		private void InitializeViewXY()
		{
			// The old view is disposed before replacement so its resources are not left with a
			// stale owner.
			if (m_viewXY != null)
				m_viewXY.Dispose();

			// m_viewXY is also read by lcMainInitialize to set MinWidth and MinHeight, so it must
			// be assigned before that step.
			m_viewXY = new ViewXY(this);
			this.SetCurrentValue(ViewXYProperty, m_viewXY);
		}

		private void InitializeViewPolar()
		{
			// Same dispose-then-replace pattern as the other views.
			if (m_viewPolar != null)
				m_viewPolar.Dispose();

			m_viewPolar = new ViewPolar(this);
			this.SetCurrentValue(ViewPolarProperty, m_viewPolar);
		}

		private void InitializeViewPie3D()
		{
			// Same dispose-then-replace pattern as the other views.
			if (m_viewPie3D != null)
				m_viewPie3D.Dispose();

			m_viewPie3D = new ViewPie3D(this);
			this.SetCurrentValue(ViewPie3DProperty, m_viewPie3D);
		}

		/// <summary>
		/// The title text is set both in the backing field and in the dependency property so the
		/// two agree.
		/// </summary>
		private void InitializeTitle()
		{
			if (m_title != null)
				m_title.Dispose();

			m_title = new ChartTitle(this);
			// Because the class is sealed, GetType().Name is always "LightningChartUltimate".
			m_title.m_strTitleText = this.GetType().Name;
			m_title.SetCurrentValue(TitleBase.TextProperty, m_title.m_strTitleText);

			this.SetCurrentValue(TitleProperty, m_title);
		}

		private void InitializeTimers()
		{
			// Fires every 10 ms and starts immediately; each tick recomputes the pulsing effect
			// colors.
			m_effectControllerTimer = new DispatcherTimer();
			m_effectControllerTimer.Interval = TimeSpan.FromMilliseconds(10);
			m_effectControllerTimer.Tick += m_effectControllerTimer_Tick;
			m_effectControllerTimer.IsEnabled = true;
			// Published through EffectAnimator so the same timer instance is reachable from
			// outside.
			this.SetCurrentValue(EffectAnimatorProperty, m_effectControllerTimer);
		}

		private void InitializeRenderOptions(RenderingSettings renderingSettings)
		{
			// With null settings, the options keep the RenderOptionsCommon defaults and only the
			// property publication below happens.
			m_renderOptions = new RenderOptionsCommon(this);
			if (renderingSettings != null)
			{
				// Each setting is written to its field first and then mirrored into the matching
				// dependency property below.
				m_renderOptions.m_uiAntiAliasLevel = renderingSettings.AntiAliasLevel;
				m_renderOptions.m_bVSync = renderingSettings.WaitforVSync;
				m_renderOptions.m_bUseFXC = renderingSettings.EffectCaching;

				m_renderOptions.SetCurrentValue(RenderOptionsCommon.AntiAliasLevelProperty, m_renderOptions.m_uiAntiAliasLevel);
				m_renderOptions.SetCurrentValue(RenderOptionsCommon.WaitForVSyncProperty, m_renderOptions.m_bVSync);
				m_renderOptions.SetCurrentValue(RenderOptionsCommon.EffectCachingProperty, m_renderOptions.m_bUseFXC);
			}
			// Published in every case, including when renderingSettings is null.
			this.SetCurrentValue(ChartRenderOptionsProperty, m_renderOptions);
		}

		private void InitializeChartBackground() 
		{
			// A previous background fill is disposed before a new one is created.
			if (m_fillBackground != null)
				m_fillBackground.Dispose();

			m_fillBackground = new Fill(this);
			m_fillBackground.m_color = DefaultColors.BACKGROUND;
			m_fillBackground.m_colorGradient = DefaultColors.BACKGROUND_GRADIENT;
			// Gradient direction is -45 with a radially stretched fill type.
			m_fillBackground.m_dGradientDirection = -45;
			m_fillBackground.m_enumGradientFillType = GradientFill.RadialStretched;

			// Fill stores System.Drawing colors, so they are converted to WPF colors for the
			// dependency properties.
			m_fillBackground.SetCurrentValue(Fill.ColorProperty, ConversionRoutines.ToWpfColor(m_fillBackground.m_color));
			m_fillBackground.SetCurrentValue(Fill.GradientColorProperty, ConversionRoutines.ToWpfColor(m_fillBackground.m_colorGradient));
			m_fillBackground.SetCurrentValue(Fill.GradientDirectionProperty, m_fillBackground.m_dGradientDirection);
			m_fillBackground.SetCurrentValue(Fill.GradientFillProperty, m_fillBackground.m_enumGradientFillType);
			// Published through ChartBackgroundProperty, the same property the ChartBackground
			// wrapper reads.
			this.SetCurrentValue(ChartBackgroundProperty, m_fillBackground);
		}

		/// <summary>
		/// Static, so it counts across every chart instance in the AppDomain.
		/// </summary>
		static int ms_staticChartCountTotal;
		#endregion
		#region -- Overrides --

		#region System Session switched related code


		/// <summary>
		/// ms_virtualDispModeChange is static, so a lock or unlock changes the mode for every chart
		/// at once. Switch reasons not listed in either branch leave it unchanged.
		/// </summary>
		void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
		{
			// Lock Rendering
			if (e.Reason == SessionSwitchReason.ConsoleDisconnect ||
				e.Reason == SessionSwitchReason.RemoteDisconnect ||
				e.Reason == SessionSwitchReason.SessionLogoff ||
				e.Reason == SessionSwitchReason.SessionLock)
			{
				// Disconnect, logoff and lock all switch to Locked; the render device is then
				// notified and device recreation attempts stop.
				ms_virtualDispModeChange = VirtualDispModeChange.Locked;

				if (m_rd != null)
					m_rd.VirtualDispModeChangeOccured();

				// Stopping the recreation timer keeps it from trying to build a device while the
				// session is locked.
				if (m_timerRenderDeviceRecreater != null)
					m_timerRenderDeviceRecreater.Stop();
			}
			// UNLOCK rendering
			else if (
				e.Reason == SessionSwitchReason.ConsoleConnect ||
				e.Reason == SessionSwitchReason.RemoteConnect ||
				e.Reason == SessionSwitchReason.SessionLogon ||
				e.Reason == SessionSwitchReason.SessionUnlock)
			{
				// Connect, logon and unlock switch back to NotLocked.
				ms_virtualDispModeChange = VirtualDispModeChange.NotLocked;

				// Reset frame counter
				if (m_rd != null)
				{
					// Frame counter 1 and last frame time 0 restart frame timing, so the locked
					// interval is not counted as one long frame.
					m_rd.FrameCounter = 1;
					m_rd.LastFrameTime = 0;
				}
				// Rise reload texture and pixel shader
				LoadPixelShadersAndTextures();
			}
		}
		#endregion

		/// <summary>
		/// Runs axis pre-render processing for whichever XY view applies: the live one for ViewXY,
		/// or m_viewXYLocked for 3D and Pie3D. Polar does nothing.
		/// </summary>
		void TryRenderImpl()
		{
			// The null check covers the case where native creation was off and no XY view exists
			// yet.
			if (m_chartType == ActiveView.ViewXY && m_viewXY != null)
				m_viewXY.PreRenderProcessingAxes();
			else if (m_chartType == ActiveView.View3D || m_chartType == ActiveView.ViewPie3D)
				if (m_viewXYLocked != null)
					m_viewXYLocked.PreRenderProcessingAxes();
		}

#region Window Handle Event Wireing
		void LightningChartUltimate_HandleCreated(object sender, EventArgs e)
		{
			// Builds the default rendering device once a window handle exists.
			CreateDefaultDevice();
		}

        /// <summary>
        /// Sets parent window for the chart
        /// </summary>
        /// <param name="hwnd">IntPtr for chart's parent window</param>
        public void SetParentWindow(IntPtr hwnd)
        {
            // Stored for use only when the control has no logical parent.
            m_hwndParent = hwnd;
        }

		/// <summary>
		/// Gets parent window id
		/// </summary>
		/// <returns>IntPtr of parent window</returns>
        public IntPtr GetParentWindow()
        {
            // With no parent, the handle stored by SetParentWindow is returned, or IntPtr.Zero if
            // it was never set.
            if (this.Parent == null)
                return m_hwndParent;

            // A Window parent supplies its own handle; WindowInteropHelper returns IntPtr.Zero
            // before that window's handle exists.
            if (this.Parent is Window)
                return new WindowInteropHelper(this.Parent as Window).Handle;
            // Any other kind of parent gives IntPtr.Zero, even if SetParentWindow was called.
            return IntPtr.Zero;
        }
		#endregion

		void LoadIconesImage()
		{
			
			Assembly _assembly = Assembly.GetExecutingAssembly();
			// The manifest resource name is the assembly name followed by the folder path and file
			// name, joined with dots.
			string imgToLoad = NAME_OF_ASSEMBLY + ".Resources.Icones." + "bolt_icon.gif";
			using (var myImageStream = _assembly.GetManifestResourceStream(imgToLoad))
			{
				// A missing resource gives a null stream; m_flashImg then stays null and imgCount
				// is unchanged.
				if (myImageStream != null)
				{
					// The image reads from its source stream for its whole lifetime, so it gets an
					// in-memory copy that outlives the resource stream.
					var imageCopyStream = new System.IO.MemoryStream();
					myImageStream.CopyTo(imageCopyStream);
					imageCopyStream.Position = 0;
					System.Drawing.Image image = System.Drawing.Image.FromStream(imageCopyStream);

					// The image is stamped with the current m_watch time.
					m_flashImg = new StreamImg(m_watch.ElapsedMilliseconds, image);
					imgCount++;
				}
			}
		}

        /// <summary>
        /// Blink the chart
        /// </summary>	
        public void StartFlashEffect()
        {
			// Only the first successful call loads the image; if the resource is missing,
			// m_flashImg stays null and the next call tries again.
			if (m_flashImg == null)
			{
				LoadIconesImage();
				SetDwmInfo();
			}
        }

        /// <summary>
        /// Raised on error.
        /// </summary>
        /// <param name="A">Value of ErrorType type</param>
        /// <param name="B">Value of string type </param>
        /// <param name="C">Value of string type </param>
        /// <param name="F">Value of SharedRenderingComponent type </param>
        /// <param name="G">Value of object type </param>
        /// <param name="H">Value of DateTime type </param>
        internal void OnError(ErrorType A, string B, string C, SharedRenderingComponent F, object G, DateTime H)
        {
			// Forwards A, F and C to the shared error handler with an empty string and false.
			HandleChartErrorOccuredInternally(A, F, C, "", false);
			// Any non-warning error reloads pixel shaders and textures, the same recovery as a
			// session unlock.
			if (A != ErrorType.Warning)
				LoadPixelShadersAndTextures();
        }

		#region Other UI events
		/// <summary>
		/// Computes a 2000 ms cycle from m_watch: elapsed 2500 ms gives tick 25, the first half,
		/// and CalcGradient gets 50; elapsed 3600 ms gives tick 80, so the reversed colors get (80
		/// - 50) * 2 = 60. The result rises from 0 to 100 and back each cycle.
		/// </summary>
		void m_effectControllerTimer_Tick(object sender, EventArgs eventArgs)
		{
			// animate 0-100, 2000 ms
			double tick = 100.0 * (m_watch.ElapsedMilliseconds % 2000L) / 2000.0;

			// The first half runs violet to green and black to white; the second half runs the
			// same pairs in reverse, so colors pulse with no jump at the wrap.
			if (tick <= 50.0)
			{
				m_colorEffectGradientHigh = ChartTools.CalcGradient(DefaultColors.LIGHT_VIOLET, DefaultColors.LIGHT_GREEN, tick * 2.0);
				m_colorEffectGradientChartCaptionText = ChartTools.CalcGradient(
					Color.Black,
					Color.White,
					tick * 2.0);

				m_colorEffectGradientPopupRails = ChartTools.CalcGradient(
					Color.Black,
					Color.White,
					tick * 2.0);

				m_colorEffectGradientPopupAxises = ChartTools.CalcGradient(
					Color.Black,
					Color.White,
					tick * 2.0);

				m_colorEffectGradientPopupSeries = ChartTools.CalcGradient(
					Color.Black,
					Color.White,
					tick * 2.0);
			}
			else
			{
				m_colorEffectGradientHigh = ChartTools.CalcGradient(DefaultColors.LIGHT_GREEN, DefaultColors.LIGHT_VIOLET, (tick - 50.0) * 2.0);
				m_colorEffectGradientChartCaptionText = ChartTools.CalcGradient(
					Color.White,
					Color.Black,
					(tick - 50.0) * 2.0);

				m_colorEffectGradientPopupRails = ChartTools.CalcGradient(
					Color.White,
					Color.Black,
					(tick - 50.0) * 2.0);

				m_colorEffectGradientPopupAxises = ChartTools.CalcGradient(
					Color.White,
					Color.Black,
					(tick - 50.0) * 2.0);

				m_colorEffectGradientPopupSeries = ChartTools.CalcGradient(
					Color.White,
					Color.Black,
					(tick - 50.0) * 2.0);
			}
			// Alpha 128 makes caption and popup colors about half transparent; the high gradient
			// color keeps its own alpha.
			m_colorEffectGradientChartCaptionText = Color.FromArgb(128, m_colorEffectGradientChartCaptionText);
			m_colorEffectGradientPopupRails = Color.FromArgb(128, m_colorEffectGradientPopupRails);
			m_colorEffectGradientPopupAxises = Color.FromArgb(128, m_colorEffectGradientPopupAxises);
			m_colorEffectGradientPopupSeries = Color.FromArgb(128, m_colorEffectGradientPopupSeries);

			// Any cursor other than the default is remembered in m_prevCurWPF; the default cursor
			// clears it to null.
			if (this.Cursor != MouseCursors.Default)
			{
				m_prevCurWPF = this.Cursor;
			}
			else
			{
				m_prevCurWPF = null;
			}

			// Stopping and restarting around SetDwmInfo starts the next 10 ms interval after this
			// tick's work ends.
			m_effectControllerTimer.Stop();

            // SetDwmInfo is called on each tick only in the DefaultVsync60 orientation that
            // lcMainInitialize sets.
            if (m_UsedDisplayOrientation == DisplayOrientation.DefaultVsync60)
                SetDwmInfo();

            m_effectControllerTimer.Start();
		} // m_effectControllerTimer_Tick(..)
		#endregion

		#region BASE PROPERTIES

		///<summary>Rendering device of the chart.</summary>
		internal SharedRenderingComponent RendererDevice
		{
			// Returns m_rd, which can be null before a device exists; the session handler checks
			// it for null.
			get { return m_rd; }
		}

		void LoadLicenseKeyFromString(string A)
		{
			// The old key is kept only for the comparison below.
			string licenseKeyOld = m_strLicenseKey;
			m_strLicenseKey = A;
			// Clearing the cached license and marking the check Pending makes the new key be
			// checked again later.
			m_license = null;

			m_licenseCheckState = LicenseCheckState.Pending;

			// SetDwmInfo runs only when the key text actually changed; setting the same key again
			// skips it.
			if (licenseKeyOld != m_strLicenseKey)
				SetDwmInfo();
		} // LoadLicenseKeyFromString(string licenseKey)

		/// <summary>
		/// Setups Background rendering fill
		/// </summary>
		/// <param name="A">A</param>
		void SetupBackgroundFill(Fill A)
		{
			// Disposes the current background fill before taking A.
			if (m_fillBackground != null)
				m_fillBackground.Dispose();

			// A may be null, which leaves the chart with no background fill.
			m_fillBackground = A;
			if (m_fillBackground != null)
				m_fillBackground.SetSubNodeOwners(this);
		}
		
		/// <summary>
		/// Sets up Title
		/// </summary>
		/// <param name="A">A (ChartTitle)</param>
		void SetupTitle(ChartTitle A)
		{
			// Same dispose, replace and set-owner sequence as the background fill.
			if (m_title != null)
				m_title.Dispose();

			m_title = A;
			if(m_title != null)
				m_title.SetSubNodeOwners(this);

			// Re-runs the same step lcMainInitialize uses before deciding whether to build default
			// views.
			InitializeNativeCreation();
		}

		/// <summary>
		/// Sets up viewXY.
		/// Called through designer serialization.
		/// </summary>
		/// <param name="A">ViewXY</param>
		void SetupViewXY(ViewXY A)
		{
			// already set
			if (A == m_viewXY)
				return;

			// The early return above keeps a view that is being assigned again from disposing
			// itself.
			if (m_viewXY != null)
				m_viewXY.Dispose();

			// Null is accepted and leaves the chart with no XY view.
			m_viewXY = A;

			if (A != null)
				try
				{
					// Unlike the other view setups, the XY view is reset to defaults before it is
					// attached.
					A.SetDefaults();

					// Ownership is set before InitializeAnimators runs, so animators are set up
					// against a view that is already attached to this chart.
					A.SetSubNodeOwners(this);

					InitializeAnimators();
				}
				catch
				{ }
		} // SetupViewXY(..)

		/// <summary>
		/// Set's up the viewPolar
		/// called through desginer serialization
		/// </summary>
		/// <param name="A">A (Arction.WPF.LightningChartUltimate.Views.ViewPolar.viewPolar)</param>

		void SetupViewPolar(ViewPolar A)
		{
			// The polar, 3D and pie setups follow the same sequence as SetupViewXY, minus the
			// same-instance check and SetDefaults.
			if (m_viewPolar != null)
				m_viewPolar.Dispose();

			m_viewPolar = A;
			if (m_viewPolar != null)
				try
				{
					// Attaches the polar view to this chart before the animators are initialized.
					m_viewPolar.SetSubNodeOwners(this);
					InitializeAnimators();
				}
				catch (Exception)
				{
				}
		} // SetupViewPolar(..)

		void SetupView3D(View3D A)
		{
			if (m_view3D != null)
				m_view3D.Dispose();

			m_view3D = A;
			if (m_view3D != null)
				try
				{
					// Attaches the 3D view to this chart before the animators are initialized.
					m_view3D.SetSubNodeOwners(this);
					InitializeAnimators();
				}
				catch (Exception)
				{
				}
		} // SetupView3D(..)


		void SetupViewPie3D(ViewPie3D A)
		{
			if (m_viewPie3D != null)
				m_viewPie3D.Dispose();

			m_viewPie3D = A;
			if (m_viewPie3D != null)
				try
				{
					// Attaches the pie view to this chart before the animators are initialized.
					m_viewPie3D.SetSubNodeOwners(this);
					InitializeAnimators();
				}
				catch (Exception)
				{
				}
		} // SetupViewPie3D(..)

		#endregion
		#endregion
	} // public sealed partial class LightningChartUltimate : ContentControl
} // namespace Arction.WPF.LightningChartUltimate
