/*
 * Sets up and runs a chart control: it creates the rendering options, the chart options and all
 * view objects, then picks the active view and starts the timers that animate highlight colours
 * and continue axis scaling. Static counters track how many charts exist. View, title, fill and
 * option setters share one pattern: dispose the old object if it differs, store the new one, bind
 * it to this chart with TDC, then reselect the active view with MUC. Engine messages, session
 * switches and DPI change messages feed the render state in RU and may trigger renderer cleanup or
 * a new layout. PUC swaps the device in m_rd between the GDI engine and the engine it saved, and
 * QUC rebuilds the text measurer after each swap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Arction.Licensing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.RenderingEngine11;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Views.ViewPie3D;
using Arction.Wpf.Charting.Views.ViewPolar;
using Arction.Wpf.Charting.Views.ViewRound;
using Arction.Wpf.Charting.Views.ViewSmith;
using Arction.Wpf.Charting.Views.ViewXY;
using Microsoft.Win32;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChart : ContentControl, IWeakEventListener
	{
		/// <summary>
		/// Truncates to the low 16 bits with an unchecked cast, so 70000 becomes 4464.
		/// </summary>
		internal static short PTC(int value)
		{
			return (short)value;
		}

		/// <summary>
		/// Stores the count in the static CW and, only when asked and a handler exists, raises EY
		/// with that count.
		/// </summary>
		private void TTC(int count, bool raiseEvent)
		{
			CW = count;
			if (raiseEvent && EY != null)
			{
				TotalChartCountChangedEventArgs args = new TotalChartCountChangedEventArgs();
				args.Count = CW;
				EY(this, args);
			}
		}

		public static int GetTotalChartCount()
		{
			return CW;
		}

		/// <summary>
		/// Counts the set bits of the process affinity mask, so mask 0b1011 gives 3; the result is
		/// 0 only when the mask is 0.
		/// </summary>
		internal static int QTC()
		{
			int coreCount = 0;
			using (Process process = Process.GetCurrentProcess())
			{
				// The mask is widened to ulong and shifted right, so the loop stops once no set
				// bits remain.
				for (ulong affinityMask = (ulong)(long)process.ProcessorAffinity; affinityMask > 0; affinityMask >>= 1)
				{
					if ((affinityMask & 1ul) != 0)
						coreCount++;
				}
			}
			return coreCount;
		}

		/// <summary>
		/// Gets the object the mouse is currently over in the active view.
		/// </summary>
		public object GetActiveMouseOverObject()
		{
			// Returns null when no view is active.
			if (m_viewMainEmulated != null)
				return m_viewMainEmulated.SUB;
			return null;
		}

		internal static int RTC()
		{
			return AW;
		}

		/// <summary>
		/// BW is raised by one on every UEC call.
		/// </summary>
		internal static int STC()
		{
			return BW;
		}

		/// <summary>
		/// Handles a DPI change message: wParam is the new DPI and lParam may point to a suggested
		/// window rectangle.
		/// </summary>
		private unsafe void UTC(IntPtr hwnd, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			// Both old values are kept so a change on either axis can be detected after LVC runs.
			float _dpiX = this.XU;
			float _dpiY = this.PV;
			this.PV = PTC(wParam.ToInt32());
			this.LVC();
			bool allowResize = false;
            if (m_chartOptions != null)
                allowResize = m_chartOptions.m_bAllowDPIChangeInduceWindowResize;
			// allowResize is false when no chart options exist, though a handler may still set it
			// through its ref parameter.
			bool dpiChanged = this.PV != _dpiY || _dpiX != this.XU;

            PYC();
            DYC();

			bool renderAlsoNewLayout = true;
			if (dpiChanged)
			{
				if(this.OnDPIChanged != null)
					this.OnDPIChanged(this, this.PV, this.PV, ref allowResize);
				if (allowResize)
				{
					// A non-null rectangle is passed to OTC as left, top, width and height, for
					// example left 100 and right 900 give width 800.
					RECT* rect = (RECT*)(void*)lParam;
					if (rect != null)
					{
						OTC(hwnd, IntPtr.Zero, rect->left, rect->top, rect->right - rect->left, rect->bottom - rect->top, 532);
						// The resize leads to a new layout of its own, so GVC is skipped here.
						renderAlsoNewLayout = false;
					}
					// Marked handled whenever the resize is allowed, even if lParam holds no
					// rectangle.
					handled = true;
				}
			}

            if (renderAlsoNewLayout)
				GVC();
		}

		/// <summary>
		/// Initializes the chart; views must exist before MUC so that it can assign them as the
		/// active view.
		/// </summary>
		private void UEC(RenderingSettings settings)
		{
			Arction.Licensing.CustomWeakEventManager.AddListener(this);

            #region Init_Background

            this.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
			m_DpiX = DpiHelper.T();
            // RW keeps the count before this chart is added: the first chart gets 0 and CW becomes
            // 1, with no event raised.
            RW = CW;
            TTC(CW = CW + 1, false);
            BW++;

			#endregion

            // Rendering options are created first because RZC and later setup read their headless
            // mode.
            BUC(settings);

			Options = new ChartOptions();

            DAD();

            if (settings != null) 
			{
                if (settings.ChartMessageDelegate != null)
				    this.ChartMessage += settings.ChartMessageDelegate;
			}

			// True only for OS major version 5 with minor version 1 or 2.
			m_bPlatformWin2KOrXP = System.Environment.OSVersion.Version.Major == 5 &&
								 (System.Environment.OSVersion.Version.Minor == 1 || System.Environment.OSVersion.Version.Minor == 2);

			// Created disabled; it is started only at the end of initialization.
			m_timerOwnerChartSetter = new DispatcherTimer();
			m_timerOwnerChartSetter.Interval = new TimeSpan(0,0,1);
			m_timerOwnerChartSetter.IsEnabled = false;
			m_timerOwnerChartSetter.Tick += new EventHandler(m_timerOwnerChartSetter_Tick);

			m_timerRenderDeviceRecreater = new DispatcherTimer();
			m_timerRenderDeviceRecreater.Interval = TimeSpan.FromMilliseconds(500.0);
			m_timerRenderDeviceRecreater.IsEnabled = false;
			m_timerRenderDeviceRecreater.Tick += new EventHandler(m_timerRenderDeviceRecreater_Tick);

			SystemEvents.SessionSwitch += new SessionSwitchEventHandler(SystemEvents_SessionSwitch);

			//stopwatch for effects updating
			m_stopwatch = new Stopwatch();
			m_stopwatch.Start();
			//number of logical CPUs in this PC
			m_iNumberOfCPUs = Environment.ProcessorCount;
			//Check if process has been set to run on less CPU cores than what is available
			int numCoresUsedInProcess = LightningChart.QTC();
			// A process limited to fewer cores than the machine has uses only its affinity count;
			// a count of 0 leaves the processor count in place.
			if (numCoresUsedInProcess > 0 && numCoresUsedInProcess < m_iNumberOfCPUs)
				m_iNumberOfCPUs = numCoresUsedInProcess;

			UUC();

            // The background fill and the views are created only when UU is set.
            if (UU)
                CUC();

			m_iColorRenderDeviceClear = DefaultColors.QB.ToArgb();

            if (UU)
			{
				VTC();
				WTC();
				XTC();
				YTC();
				ZTC();
			}

			MUC(this.m_chartType);

			if (this.m_viewXY != null)
			{
				// The minimum size is the XY view margins in pixels, converted to device
				// independent units for each axis.
				this.MinWidth = DpiHelper.PxToDip(m_viewXY.m_iMarginLeft + m_viewXY.m_iMarginRight, true);
				this.MinHeight = DpiHelper.PxToDip(m_viewXY.m_iMarginTop + m_viewXY.m_iMarginBottom, false);;
			}

            if (UU)
			    VLC();

			this.Loaded += new RoutedEventHandler(this.ControlLoadedWPF);

			AUC();

            AS = new LightningChart.ZC(CVC);

            ZS = new LightningChart.AD(LYC);

			// Shared fills are created only if missing, and are always reset to solid.
			if (ES == null) 
			{
				ES = new Fill(null);
			}			
			ES.m_enumGradientFillType = GradientFill.Solid;						

			if (FS == null) 
			{
				FS = new Fill(null);
			}			
			FS.m_enumGradientFillType = GradientFill.Solid;						

			this.MouseEnter += new MouseEventHandler(LightningChartUltimate_MouseEnter);
			this.MouseLeave += new MouseEventHandler(LightningChartUltimate_MouseLeave);
			this.Initialized += new EventHandler(this.LightningChartUltimate_Initialized);
			this.MouseWheel += new MouseWheelEventHandler(LightningChartUltimate_MouseWheel);
			this.KeyDown += OnKeyDown;
			this.KeyUp += OnKeyUp;

			this.IsManipulationEnabled = true;
			this.ManipulationInertiaStarting += new EventHandler<ManipulationInertiaStartingEventArgs>(this.OnManipulationInertiaStarting);

			m_timerResizeUpdate = new DispatcherTimer();
			m_timerResizeUpdate.Tick += new EventHandler(m_timerResizeUpdate_Tick);

			LX = new A.HK();
			// MU is written under the NU lock.
			lock(NU)
				MU = FD.A;

			PreviewKeyDown += LightningChartUltimate_PreviewKeyDown;
			PreviewLostKeyboardFocus += LightningChartUltimate_PreviewLostKeyboardFocus;
			PreviewKeyUp += LightningChartUltimate_PreviewKeyUp;

			m_timerOwnerChartSetter.Start();

			DXC();

			m_scalingTimer = new DispatcherTimer();
			m_scalingTimer.Tick += ScalingTimerTickEventHandler;
			// 35000 ticks of 100 ns is an interval of 3.5 ms.
			m_scalingTimer.Interval = new TimeSpan(35000);
			m_scalingTimer.Start();
			m_batchTextItems = new List<BatchTextDrawItem>();
			m_VertexBatches = new Dictionary<int, List<int>>();
			annotationForMovedHit = new AnnotationXY();
		}

		/// <summary>
		/// Advances continued scaling for each visible X axis, then each Y axis, of the XY view; a
		/// null axis list counts as empty.
		/// </summary>
		private void ScalingTimerTickEventHandler(object sender, EventArgs e)
		{
			foreach (var m in m_viewXY.m_listXAxes ?? (IList<AxisX>)new AxisX[0])
			{
				// Binding runs before the visibility check, so hidden axes are bound too.
				if (m.F == null || m.H == null)
					m.TDC(m_viewXY);

				if (!m.m_bVisible)
					continue;

				if (m.m_scalingContinuation != AxisScalingContinuation.None) 
				{
					m.ROC();
				}
			}

			foreach (var m in m_viewXY.m_listYAxes ?? (IList<AxisY>)new AxisY[0])
			{
				if (m.F == null || m.H == null)
					m.TDC(m_viewXY);

				if (!m.m_bVisible)
					continue;

				if (m.m_scalingContinuation != AxisScalingContinuation.None) 
				{
					m.ROC();
				}
			}			
		}

		/// <summary>
		/// VTC, WTC, XTC, YTC and ZTC each dispose any existing view of their kind and create a
		/// fresh one bound to this chart.
		/// </summary>
		private void VTC()
		{
			if (this.m_view3D != null)
			{
				this.m_view3D.Dispose();
			}
			View3D view = new View3D(this);
			this.m_view3D = view;
		}

		private void WTC()
		{
			if (this.m_viewXY != null)
			{
				this.m_viewXY.Dispose();
			}
			ViewXY view = new ViewXY(this);
			this.m_viewXY = view;
		}

		private void XTC()
		{
			if (this.m_viewPolar != null)
			{
				this.m_viewPolar.Dispose();
			}
			ViewPolar view = new ViewPolar(this);
			this.m_viewPolar = view;
		}

		private void YTC()
		{
			if (this.m_viewSmith != null)
			{
				this.m_viewSmith.Dispose();
			}
			ViewSmith view = new ViewSmith(this);
			this.m_viewSmith = view;
		}

		private void ZTC()
		{
			if (this.m_viewPie3D != null)
			{
				this.m_viewPie3D.Dispose();
			}
			ViewPie3D view = new ViewPie3D(this);
			this.m_viewPie3D = view;
		}

		private void VLC()
		{
			if (this.m_title != null)
			{
				this.m_title.Dispose();
			}
			ChartTitle title = new ChartTitle(this);
			this.m_title = title;
			// The default title text is the runtime type name, so a subclass shows its own name.
			this.m_title.m_strTitleText = this.GetType().Name;
		}

		/// <summary>
		/// Disable presenting of rasterization results until TweakEnablePresent() is called.
		/// </summary>
		public void TweakDisablePresent()
		{
			// Only sets the flag that the rendering code reads.
			m_bTweakPresentsDisabled = true;

		}

		/// <summary>
		/// Enable again presenting of rasterization results.
		/// </summary>
		public void TweakEnablePresent()
		{
			m_bTweakPresentsDisabled = false;
		}

		/// <summary>
		/// Ticks every 10 ms; the handler stops the timer after its first tick.
		/// </summary>
		private void AUC()
		{
			m_effectControllerTimer = new DispatcherTimer();
			m_effectControllerTimer.Interval = TimeSpan.FromMilliseconds(10.0);
			m_effectControllerTimer.Tick += new EventHandler(this.m_effectControllerTimer_Tick);
			m_effectControllerTimer.IsEnabled = true;
		}

		/// <summary>
		/// settings may be null, as OUC shows when it restores defaults.
		/// </summary>
		private void BUC(RenderingSettings settings)
		{
			this.m_renderOptions = new RenderOptionsCommon(this, settings);
			this.RZC(this.m_renderOptions.HeadlessMode);
		}

		/// <summary>
		/// Replaces the background fill with a radial stretched gradient between the two default
		/// colours at -45 degrees.
		/// </summary>
		private void CUC()
		{
			if (m_fillBackground != null)
			{
				m_fillBackground.Dispose();
			}
			Fill fill = new Fill(this);
			this.m_fillBackground = fill;
			this.m_fillBackground.m_color = DefaultColors.QB;
			this.m_fillBackground.m_colorGradient = DefaultColors.RB;
			this.m_fillBackground.m_dGradientDirection = -45.0;
			this.m_fillBackground.m_enumGradientFillType = GradientFill.RadialStretched;
		}

		private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
		{
			// Disconnect, logoff and lock put RU in state K and stop the device recreation timer.
			if (e.Reason == SessionSwitchReason.ConsoleDisconnect || e.Reason == SessionSwitchReason.RemoteDisconnect || e.Reason == SessionSwitchReason.SessionLogoff || e.Reason == SessionSwitchReason.SessionLock)
			{
			    RU = GD.K;
			    if (m_timerRenderDeviceRecreater != null)
			    {
			        m_timerRenderDeviceRecreater.Stop();
			    }
			}
			else
			{
				// Connect, logon and unlock put RU in state J, clear the remote desktop vendor id
				// and clean up the renderer; other reasons are ignored.
				if (e.Reason == SessionSwitchReason.ConsoleConnect || e.Reason == SessionSwitchReason.RemoteConnect || e.Reason == SessionSwitchReason.SessionLogon || e.Reason == SessionSwitchReason.SessionUnlock)
				{
				    RU = GD.J;
				    if (this.m_rd != null)
					{
						this.m_rd.SetRemoteDeskTopVendorId(0);
					}
				    RendererCleanupAfterRemoteDesktopSession();
				}
			}

		}

		/// <summary>
		/// XY calls DHC on its own view; 3D and pie 3D call it on m_viewMain; other views do
		/// nothing.
		/// </summary>
		private void DUC()
		{
			if (m_chartType == ActiveView.ViewXY && (m_viewXY != null))
			{
				m_viewXY.DHC();
				return;
			}

			if (m_chartType == ActiveView.View3D || m_chartType == ActiveView.ViewPie3D)
				if (m_viewMain != null)
					m_viewMain.DHC();
		}

		private void LightningChartUltimate_HandleCreated(object sender, EventArgs e)
		{
			ZYC();
		}

		/// <summary>
		/// Sets the parent window handle 
		/// </summary>
		/// <param name="hwnd"></param>
		public void SetParentWindow(IntPtr hwnd)
		{
			m_parentWindow = hwnd;
		}
		
		/// <summary>
		/// Gets the parent window handle 
		/// </summary>
		/// <returns></returns>
		public IntPtr GetParentWindow()
		{
			// Without a parent the stored handle is used; a Window parent gives its own handle;
			// any other parent gives IntPtr.Zero.
			if (this.Parent == null)
				return m_parentWindow;
			else if (this.Parent is System.Windows.Window)
				return new System.Windows.Interop.WindowInteropHelper(this.Parent as System.Windows.Window).Handle;
			return IntPtr.Zero;
		}

		/// <summary>
		/// Turns an engine message into a chart message, then updates the render state for the
		/// front buffer cases.
		/// </summary>
		internal void FUC(RenderingEngineBase.EngineMessageInfo info)
		{
            MessageSeverity severity = MessageSeverity.Information;
            MessageType messageType = MessageType.Unknown;
			switch (info.MessageType)
			{
				case EngineMessageType.RenderDeviceIsLost:
					severity = MessageSeverity.Warning;
					messageType = MessageType.RenderDeviceIsLost;
					break;
				case EngineMessageType.RenderInvalidCall:
					severity = MessageSeverity.Warning;
					messageType = MessageType.RenderInvalidCall;
					break;
				case EngineMessageType.TextureCreateError:
					severity = MessageSeverity.RecoverableError;
					messageType = MessageType.TextureCreateError;
					break;
				case EngineMessageType.PerformanceWarning:
					severity = MessageSeverity.Warning;
					messageType = MessageType.PerformanceWarning;
					break;
				case EngineMessageType.FrontBufferAvailable:
					severity = MessageSeverity.Information;
					messageType = MessageType.FrontBufferAvailable;
					break;
				case EngineMessageType.FrontBufferNotAvailable:
					severity = MessageSeverity.Information;
					messageType = MessageType.FrontBufferNotAvailable;
					break;
				case EngineMessageType.SharpDXBufferCreationError:
					severity = MessageSeverity.RecoverableError;
					messageType = MessageType.SharpDXBufferCreationError;
					break;
				case EngineMessageType.UnmetRequirements:
					severity = MessageSeverity.Warning;
					messageType = MessageType.RequirementsNotMet;
					break;
				case EngineMessageType.ResourceHandlingError:
					severity = MessageSeverity.RecoverableError;
					messageType = MessageType.ResourceHandlingError;
					break;
				case EngineMessageType.ImagePresentationTimeout:
					severity = MessageSeverity.RecoverableError;
					messageType = MessageType.ImagePresentationTimeout;
					break;
				case EngineMessageType.RenderingDeviceBlacklisted:
					severity = MessageSeverity.Warning;
					messageType = MessageType.RenderingDeviceBlacklisted;
					break;
				case EngineMessageType.RenderDeviceCreateFailed:
					severity = MessageSeverity.Warning;
					messageType = MessageType.RenderDeviceCreateFailed;
					break;
				case EngineMessageType.ShaderLoadingFailed:
					severity = MessageSeverity.Information;
					messageType = MessageType.ShaderLoadingFailed;
					break;
				case EngineMessageType.MemoryAllocationError:
					severity = MessageSeverity.RecoverableError;
					messageType = MessageType.MemoryAllocationError;
					break;
				case EngineMessageType.InvalidSaveFileFormat:
                    severity = MessageSeverity.Information;
                    messageType = MessageType.InvalidSaveFileFormat;
					break;
				// Unlisted engine types are reported as a Warning of type EngineMessage.
				default:
					severity = MessageSeverity.Warning;
					messageType = MessageType.EngineMessage;
					break;
			}

            // The message goes out before any state change below.
            CIC(severity, messageType, info.Source, info.Details, "", false, null);

			// When the buffer comes back, RU moves to state C only if the device is ready to draw.
			if (info.MessageType == EngineMessageType.FrontBufferAvailable)
			{
                DMD();
                if (this.m_rd.IsReadyForDrawing())
                {
                    RU = GD.C;
                }
                SDC(this, this, 0, "");
			}
			else if (info.MessageType == EngineMessageType.FrontBufferNotAvailable)
			{
                if (!m_rd.IsReadyForDrawing())
                {
                    RU = GD.K;
                    if (m_timerRenderDeviceRecreater != null)
                        m_timerRenderDeviceRecreater.Stop();
                }
                this.InvalidateVisual();
            }
            else if (info.MessageType == EngineMessageType.ImagePresentationTimeout)
            {
                this.InvalidateVisual();
            }
            else if (info.MessageType != EngineMessageType.ImagePresentationTimeout
                  && info.MessageType != EngineMessageType.ShaderLoadingFailed)
			{
				RendererCleanupAfterRemoteDesktopSession();
			}

		}

		/// <summary>
		/// Computes one frame of the pulsing highlight colours from the stopwatch.
		/// </summary>
		private void m_effectControllerTimer_Tick(object sender, EventArgs eventArgs)
		{
			if (this.m_bDisposing)
				return;

			// The phase repeats every 2000 ms in the range 0 to below 100; for example 2500 ms
			// gives phase 25.
			double highlightPhase = 100.0 * (m_stopwatch.ElapsedMilliseconds % 2000) / 2000.0;
			if (highlightPhase <= 50)
			{
				// In the first half the gradient goes from the first colour to the second, at
				// twice the phase, so phase 25 gives 50.
				this.m_cControllerPointColor = ExtensionsClass.CalculateGradient(DefaultColors.I, DefaultColors.J, highlightPhase * 2);
				this.m_cControllerOutlineColor = ExtensionsClass.CalculateGradient(System.Drawing.Color.Black, System.Drawing.Color.White, highlightPhase * 2);
				this.m_cControllerTextColor = ExtensionsClass.CalculateGradient(System.Drawing.Color.Black, System.Drawing.Color.White, highlightPhase * 2);
				this.m_cControllerAxisColor = ExtensionsClass.CalculateGradient(System.Drawing.Color.Black, System.Drawing.Color.White, highlightPhase * 2);
                this.m_cControllerAxisPointMarkersColor = ExtensionsClass.CalculateGradient(System.Drawing.Color.Black, System.Drawing.Color.White, highlightPhase * 2);
			}
			else
			{
				// In the second half it goes back, so phase 75 gives (75 - 50) * 2 = 50 from the
				// other end.
				this.m_cControllerPointColor = ExtensionsClass.CalculateGradient(DefaultColors.J, DefaultColors.I, (highlightPhase - 50) * 2);
				this.m_cControllerOutlineColor = ExtensionsClass.CalculateGradient(System.Drawing.Color.White, System.Drawing.Color.Black, (highlightPhase - 50) * 2);
				this.m_cControllerTextColor = ExtensionsClass.CalculateGradient(System.Drawing.Color.White, System.Drawing.Color.Black, (highlightPhase - 50) * 2);
				this.m_cControllerAxisColor = ExtensionsClass.CalculateGradient(System.Drawing.Color.White, System.Drawing.Color.Black, (highlightPhase - 50) * 2);
                this.m_cControllerAxisPointMarkersColor = ExtensionsClass.CalculateGradient(System.Drawing.Color.White, System.Drawing.Color.Black, (highlightPhase - 50) * 2);
			}
			// OQ becomes the alpha of every controller colour except the point colour.
			this.m_cControllerOutlineColor = System.Drawing.Color.FromArgb(OQ, m_cControllerOutlineColor);
			this.m_cControllerTextColor = System.Drawing.Color.FromArgb(OQ, m_cControllerTextColor);
			this.m_cControllerAxisColor = System.Drawing.Color.FromArgb(OQ, m_cControllerAxisColor);
            this.m_cControllerAxisPointMarkersColor = System.Drawing.Color.FromArgb(OQ, m_cControllerAxisPointMarkersColor);

			// A non-default cursor is saved; the default cursor clears the saved one.
			if (this.Cursor != MouseCursors.Default)
                m_savedMouseCursor = this.Cursor;
			else
				m_savedMouseCursor = null;
			// The timer stops itself here, so each start gives one tick.
			m_effectControllerTimer.Stop();

            if (MU == FD.A)
                ZUC();
		}

        /// <summary>
        /// Access point for low-level access to the graphical resources (RenderingEngine.IRenderingEngine) of the chart. 
        /// </summary>
		internal Arction.RenderingEngine.IRenderingEngine RendererDevice
		{
			get
			{
				// This holds the GDI engine while PUC has switched to it.
				return m_rd;
			}
		}

		/// <summary>
		/// Setting the same instance again does not dispose it; null clears the fill and binds
		/// nothing.
		/// </summary>
		private void GUC(Fill fill)
		{
			if (this.m_fillBackground != null && this.m_fillBackground != fill)
			{
				this.m_fillBackground.Dispose();
			}
			this.m_fillBackground = fill;
			if (m_fillBackground != null)
			{
				this.m_fillBackground.TDC(this);	
			}
		}

		private void XLC(ChartTitle title)
		{
			if (this.m_title != null && this.m_title != title)
			{
				this.m_title.Dispose();
			}
			this.m_title = title;
			if (this.m_title != null)
			{
				this.m_title.TDC(this);
			}
			this.UUC();
		}

		private void HUC(ViewXY view)
		{
			// Setting the current view again returns before any dispose or rebind.
			if (view == m_viewXY)
				return;
			if (this.m_viewXY != null && this.m_viewXY != view)
			{
				this.m_viewXY.Dispose();
			}
			this.m_viewXY = view;
			if (this.m_viewXY != null)
			{
				// Exceptions from binding are swallowed, so MUC still runs and the chart stays
				// usable.
				try
				{
					this.m_viewXY.BHC();
					this.m_viewXY.TDC(this);
					this.PYC();
				}
				catch
				{
					;
				}
				// Reselects the current chart type so a new view of the active kind becomes the
				// active view.
				this.MUC(this.m_chartType);
			}
		}

		private void IUC(ViewPolar view)
		{
			if (this.m_viewPolar != null && this.m_viewPolar != view)
			{
				this.m_viewPolar.Dispose();
			}
			this.m_viewPolar = view;
			if (this.m_viewPolar != null)
			{
				try
				{
					this.m_viewPolar.BHC();
					this.m_viewPolar.TDC(this);
					PYC();
				}
				catch (System.Exception)
				{
				}
				this.MUC(this.m_chartType);
			}
		}

		/// <summary>
		/// Unlike the other view setters this does not call MUC; it only points m_viewMainEmulated
		/// at the new view.
		/// </summary>
		private void JUC(ViewSmith view)
		{
			// Taken before disposal; when both fields are null the comparison also holds, so the
			// new view becomes m_viewMainEmulated.
			bool wasMainView = this.m_viewSmith == this.m_viewMainEmulated;
			if (this.m_viewSmith != null && this.m_viewSmith != view)
			{
				this.m_viewSmith.Dispose();
			}
			this.m_viewSmith = view;
			if (this.m_viewSmith != null)
			{
				if (wasMainView)
				{
					this.m_viewMainEmulated = this.m_viewSmith;
				}
				try
				{
					this.m_viewSmith.BHC();
					this.m_viewSmith.TDC(this);
					PYC();
				}
				catch (System.Exception)
				{
				}
			}
		}

		private void KUC(View3D view)
		{
			if (this.m_view3D != null && this.m_view3D != view)
			{
				this.m_view3D.Dispose();
			}
			this.m_view3D = view;
			if (this.m_view3D != null)
			{
				try
				{
					this.m_view3D.BHC();
					this.m_view3D.TDC(this);
					this.PYC();
				}
				catch (System.Exception)
				{
				}
				this.MUC(this.m_chartType);
			}
		}

		private void LUC(ViewPie3D view)
		{
			if (this.m_viewPie3D != null && this.m_viewPie3D != view)
			{
				this.m_viewPie3D.Dispose();
			}
			this.m_viewPie3D = view;
			if (this.m_viewPie3D != null)
			{
				try
				{
					this.m_viewPie3D.BHC();
					this.m_viewPie3D.TDC(this);
					this.PYC();
				}
				catch (System.Exception)
				{
				}
				this.MUC(this.m_chartType);
			}
		}

		/// <summary>
		/// Records the chart type and sets the active view fields from it.
		/// </summary>
		private void MUC(ActiveView view)
		{
			this.m_chartType = view;
            this.RUC();

			try
			{
                HHC();
				// m_viewMain is the 3D view for every type except pie 3D; m_viewMainEmulated is
				// the view of the chosen type, or null for an unknown type.
				switch (this.m_chartType)
				{
					case ActiveView.View3D:
						this.m_viewMain = this.m_view3D;
						m_viewMainEmulated = this.m_view3D;
						break;
					case ActiveView.ViewPie3D:
						this.m_viewMain = this.m_viewPie3D;
						m_viewMainEmulated = this.m_viewPie3D;
						break;

					case ActiveView.ViewXY:
						this.m_viewMain = this.m_view3D;
						m_viewMainEmulated = this.m_viewXY;
						break;
					case ActiveView.ViewPolar:
						this.m_viewMain = this.m_view3D;
						m_viewMainEmulated = this.m_viewPolar;
						break;
					case ActiveView.ViewSmith:
						this.m_viewMain = this.m_view3D;
						m_viewMainEmulated = this.m_viewSmith;
						break;
					default:
						this.m_viewMain = this.m_view3D;
						m_viewMainEmulated = null;
						break;
				}
				// The 011 half reads the shown view as m_activeView and m_rdGdi.
				m_activeView = m_viewMainEmulated;
				m_rdGdi = m_viewMainEmulated;
				// The 3D drawing of both halves reads the shown 3D view as wteem, MR and m_activeView3D (null for a 2D view).
				wteem = MR = m_activeView3D = m_viewMainEmulated as View3DBase;

                //Now active view are known so we can initialize View.AA properly.
				if (this.m_rd != null && this.m_rd is Arction.RenderingEngine11.RenderingEngine11  )
				{
                    (this.m_rd as Arction.RenderingEngine11.RenderingEngine11).QLAA = m_viewMainEmulated is View2D ? m_renderOptions.m_LineAAType2D == LineAntiAliasingType.QLAA : m_renderOptions.m_LineAAType3D == LineAntiAliasingType.QLAA;
				}

				DXC();
				CHC();

				// The GDI engine may clip-optimize only when the shown view is not a round view.
				if (QAB != null)
					this.m_reGDI.AllowClipOptimization = !(m_viewMainEmulated is ViewRoundBase);
			}

			catch (System.Exception)
			{
			}
			finally
			{
				// Runs even after a swallowed exception, so PYC and SUC always follow a view
				// change.
				this.PYC();

                SUC();
			}
			
		}	

		private void NUC(ChartOptions options)
		{
			if (this.m_chartOptions != null && this.m_chartOptions != options)
			{
				this.m_chartOptions.Dispose();
			}
			this.m_chartOptions = options;
			// A null argument is replaced by new ChartOptions(this), which skips the TDC call.
			if (this.m_chartOptions == null)
			{
				this.m_chartOptions = new ChartOptions(this);
				return;
			}
			this.m_chartOptions.TDC(this);
		}

		/// <summary>
		/// Same instance returns at once; null replaces the options with defaults through
		/// BUC(null).
		/// </summary>
		private void OUC(RenderOptionsCommon renderOptions)
		{
			if (renderOptions == this.m_renderOptions)
			{
				return;
			}
			if (this.m_renderOptions != null)
			{
				this.m_renderOptions.Dispose();
			}
			this.m_renderOptions = renderOptions;
			if (this.m_renderOptions != null)
			{
				// The engine is changed only when the headless mode differs from ZU.
				if (this.m_renderOptions.HeadlessMode != ZU)
				{
					this.RZC(this.m_renderOptions.HeadlessMode);
				}
				// Cleared so that TDC applies the new options to the device again.
				this.m_renderOptions.m_bRenderOptionsAlreadySetToDevice = false;
				this.m_renderOptions.TDC(this);
				return;
			}
			this.BUC(null);
		}

		/// <summary>
		/// Switches m_rd between the GDI engine and the saved engine, based on the options of the
		/// shown view.
		/// </summary>
		private void PUC()
		{
			// CV can become true only for XY or round views whose XY render options exist, from
			// the GDI option or m_bTriggerGDIRender.
			CV = false;
			if (m_viewMainEmulated is ViewXY || m_viewMainEmulated is ViewRoundBase)
			{
				if (this.m_renderOptions.m_renderOptionsViewXY != null)
				{
					CV = this.m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering || m_bTriggerGDIRender;
				}
			}
			// Going to GDI: the current engine is kept in m_OrgEngine and the measurer is rebuilt
			// for the GDI engine.
			if (CV && m_rd != m_reGDI && m_rd != null)
			{
			    // MU is put back after the switch to its value from before UWC and PYC.
			    var lastState = MU;
				UWC(true);
				this.PYC();
				this.m_OrgEngine = this.m_rd;
				this.m_rd = this.m_reGDI;
				QUC();
			    MU = lastState;
				return;
			}
			// Returning from GDI happens only while a saved engine exists, which is then restored
			// and cleared.
			if (!CV && this.m_OrgEngine != null)
			{
				// A printer destination first calls OVC, then any non-LC destination is reset to
				// LC.
				if (this.m_reGDI.destination != Arction.RenderingEngineGDI.RenderDestination.LC)
				{
					if (this.m_reGDI.destination == Arction.RenderingEngineGDI.RenderDestination.Printer)
					{
						this.OVC();
					}
					this.m_reGDI.destination = Arction.RenderingEngineGDI.RenderDestination.LC;
				}
				UWC(true);
				this.PYC();
				this.m_rd = this.m_OrgEngine;
                this.m_OrgEngine = null;
				QUC();
			}
		}

        /// <summary>
        /// A given measurer wins; otherwise one is built on the current device, or null when there
        /// is no device.
        /// </summary>
        private void QUC(A.TC measurer = null)
        {
            if (measurer != null)
            {
                TV = measurer.IC;
                return;
            }
            if (this.m_rd != null)
            {
                // The lambda reads m_rd on each call and rounds the float rectangle to whole
                // pixels.
                TV = (text, font) => System.Drawing.Rectangle.Round(this.m_rd.MeasureString(text, font));
                return;
            }
            TV = null;
        }

        /// <summary>
        /// Occurs when DPI setting of the screen changes.
        /// </summary>
        [Description("Event for DPI change.")]
		public event DPIChangedHandler OnDPIChanged;



		#region "Error/information"

		/// <summary>
		/// Occurs when errors are encountered.
		/// </summary>
		[Category("Chart")]
		[Description("Error or invalid usage has occurred.")]
		[Obsolete("ChartError is obsolete. Use ChartMessage instead.")]
		public event ChartErrorHandler ChartError;


		/// <summary>
		/// Occurs when errors are encountered.
		/// </summary>
		[Category("Chart")]
		[Description("Error or invalid usage has occurred.")]
		public event ChartMessageHandler ChartMessage;
		#endregion	

		/// <summary>
		/// Event for changed rendering engine.
		/// </summary>
		[Category("Chart")]
		[Description("RendererDevice has changed.")]
		public event RenderingEngineChangedHandler RenderingEngineChanged;

		internal event A.YC OW;
	}
}
