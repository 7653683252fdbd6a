/*
 * Holds one part of a WinForms chart control: session-switch handling, swapping of its views,
 * render options and background, BeginUpdate/EndUpdate counting, license checking, and the main
 * render routine. RequestRefresh leads to RenderChart, which renders either on a thread-pool item
 * or synchronously through RenderGDI. RenderGDI takes a GDI+ path for ViewXY when that is enabled;
 * otherwise it uses the DirectX device, presents the frame and maps each Present result to a
 * recovery step. m_enumObjectState, guarded by m_syncObject, and beginUpdateCallCount decide
 * whether a render may start. m_flashImageIndex decides whether the blink timer keeps running and
 * whether EndUpdate refreshes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Arction.LightningChartUltimate.Internal;
using Microsoft.Win32;

namespace Arction.LightningChartUltimate
{

	#region LightningChartUltimate class

	public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
	{

		#region Session switch

		/// <summary>
		/// Suspends rendering when the session is locked or disconnected, and resumes it when the session returns.
		/// </summary>
		private void HandleSessionSwitch(object sender, SessionSwitchEventArgs e)
		{

			// Lock, logoff and disconnect mark the engine Unsupported, which makes RenderGDI
			// return before drawing anything. The condition-test timer is stopped so it does not
			// keep retrying while the session is away.
			if ( e.Reason == SessionSwitchReason.ConsoleDisconnect ||
				e.Reason == SessionSwitchReason.RemoteDisconnect ||
				e.Reason == SessionSwitchReason.SessionLogoff ||
				e.Reason == SessionSwitchReason.SessionLock )
			{
				m_enumRenderingEngineConditionState = RenderingEngineConditionState.Unsupported;
				if ( m_testConditionsTimer != null )
				{
					m_testConditionsTimer.Stop();
				}
				return;
			}
			// Connect, logon and unlock mark the engine Supported again and request a DirectX
			// re-initialization. Any other switch reason falls through and changes nothing.
			if ( e.Reason == SessionSwitchReason.ConsoleConnect ||
				e.Reason == SessionSwitchReason.RemoteConnect ||
				e.Reason == SessionSwitchReason.SessionLogon||
				e.Reason == SessionSwitchReason.SessionUnlock)
			{
				m_enumRenderingEngineConditionState = RenderingEngineConditionState.Supported;
				TriggerDirectXReInit();
				return;
			}
		}
		#endregion

		#region InvalidateViewData

		/// <summary>
		/// ViewXY invalidates its own data directly. View3D and ViewPie3D go through UsedView,
		/// which OnPropertyChangedActiveView and RenderGDI set. For ViewPolar nothing is
		/// invalidated here.
		/// </summary>
		private void InvalidateViewData()
		{
			if ( m_chartType == ActiveView.ViewXY && m_viewXY != null )
			{
				m_viewXY.InvalidateData();
				return;
			}
			if ( m_chartType == ActiveView.View3D || m_chartType == ActiveView.ViewPie3D )
			{
				if ( UsedView != null )
				{
					UsedView.InvalidateData();
				}
			}
		}
		#endregion

		#region OnDeviceTypeChanged

		/// <summary>
		/// A device-type change only re-runs the rendering engine type selection; no render is
		/// requested here.
		/// </summary>
		private void OnDeviceTypeChanged(object sender, EventArgs e)
		{
			SetRenderingEngineType();
		}
		#endregion

        #region SetParentWindow/GetParentWindow

        /// <summary>
        /// Sets the parent for control.
        /// </summary>
        /// <param name="hwnd"></param>
		public void SetParentWindow(IntPtr hwnd)
		{
            // Reparents the control's native window and keeps the handle. GetParentWindow returns
            // this handle only while the WinForms Parent is null.
            SetParent(this.Handle, hwnd);
            m_parentWindow = hwnd;
        }

        /// <summary>
        /// Returns the parent for control as handle.
        /// </summary>
        /// <returns></returns>
        public IntPtr GetParentWindow()
        {
            // A WinForms Parent takes precedence over the handle stored by SetParentWindow.
            return this.Parent == null ? m_parentWindow : this.Parent.Handle;
        }

        #endregion

        #region Flash effect


        #region SetFlashImageResource()

		/// <summary>
		/// Loads the flash image from the resources
		/// </summary>
		private void SetFlashImageResource()
		{
			// The resource name is the m_sResourceFilenameHead prefix plus a fixed image name. If
			// the resource is not found, no handler is created and m_flashImageIndex stays
			// unchanged.
			Assembly _assembly = Assembly.GetExecutingAssembly();


			string _sResourceName = m_sResourceFilenameHead + "Images.Bin.Loading.png";
			using ( Stream _s = _assembly.GetManifestResourceStream(_sResourceName) )
			{

				if ( _s != null )
				{
					// create image
					Image _image;
					// The decoded image is copied into a new Bitmap because an image made by
					// Image.FromStream needs its stream to stay open; the copy lets the stream be
					// disposed here.
					using ( Image _loaded = Image.FromStream(_s) )
					{
						_image = new Bitmap(_loaded);
					}
					// The handler is stamped with the current stopwatch time; RenderGDI later
					// passes the elapsed milliseconds to CalcFlashImage to advance or end the
					// effect.
					m_flashImageHandler = new FlashImageHandler((long)stopWatch.ElapsedMilliseconds, _image);

					// A non-zero index makes EndUpdate skip its refresh and makes RenderGDI keep
					// the effect timer running.
					m_flashImageIndex++;
				}
			}

		}
		#endregion

		#region StartFlashEffect()

		/// <summary>
		/// Start control flashing by making image overlays on the background layer
		/// </summary>
		public void StartFlashEffect()
		{
			// Calling this again while a flash is running does nothing. A new flash can start only
			// after RenderGDI has disposed the handler and set it to null, which happens once
			// CalcFlashImage returns false.
			if ( m_flashImageHandler == null )
			{
				SetFlashImageResource();

				RequestRefresh();
			}

		}
		#endregion

		#endregion

		#region TriggerErrorEvent

        internal void TriggerErrorEvent(ErrorType errorType, String source, String message,
             RendererDevice device, Object data, DateTime time)
        {

			// Every error is reported through extendedExceptionData with an empty stack trace.
			// Anything other than a warning also requests a DirectX re-initialization.
			extendedExceptionData(errorType, device, message, "", false);
			if ( errorType != ErrorType.Warning ) { TriggerDirectXReInit(); }
        }
		#endregion

		#region m_effectControllerTimer_Tick

		/// <summary>
		/// Handles the Tick event of the m_effectControllerTimer control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void ManageBlink(object sender, System.EventArgs e)
		{

			// Position is the percentage through a 2000 ms cycle. At 2500 ms: 2500 % 2000 = 500,
			// so 500 / 2000 × 100 = 25, and the first branch blends start to stop at 25 × 2 = 50
			// %. At 1500 ms the position is 75, so the second branch blends stop back to start at
			// (75 − 50) × 2 = 50 %.
			double _dbGradientPosition = 100.0 * (stopWatch.ElapsedMilliseconds % 2000.0) / 2000.0;
			if ( _dbGradientPosition <= 50.0 )
			{
				m_colorBlinkGradientA = ChartTools.CalcGradient(DefaultColors.BlinkGradientStart, DefaultColors.BlinkGradientStop, _dbGradientPosition * 2);

				// The four corner shadows share the same black-to-white ramp in the first
				// half-cycle and the reverse in the second half.
				m_cornerPointAShadowColors = ChartTools.CalcGradient(Color.Black, Color.White, _dbGradientPosition * 2);
				m_cornerPointBShadowColors = ChartTools.CalcGradient(Color.Black, Color.White, _dbGradientPosition * 2);
				m_cornerPointDShadowColors = ChartTools.CalcGradient(Color.Black, Color.White, _dbGradientPosition * 2);
				m_cornerPointCShadowColors = ChartTools.CalcGradient(Color.Black, Color.White, _dbGradientPosition * 2);

			}
			else
			{
				m_colorBlinkGradientA = ChartTools.CalcGradient(DefaultColors.BlinkGradientStop, DefaultColors.BlinkGradientStart, (_dbGradientPosition - 50.0) * 2);

				m_cornerPointAShadowColors = ChartTools.CalcGradient(Color.White, Color.Black, (_dbGradientPosition - 50.0) * 2);
				m_cornerPointBShadowColors = ChartTools.CalcGradient(Color.White, Color.Black, (_dbGradientPosition - 50.0) * 2);
				m_cornerPointDShadowColors = ChartTools.CalcGradient(Color.White, Color.Black, (_dbGradientPosition - 50.0) * 2);
				m_cornerPointCShadowColors = ChartTools.CalcGradient(Color.White, Color.Black, (_dbGradientPosition - 50.0) * 2);
			}

			//Semi transparent
			m_cornerPointAShadowColors = Color.FromArgb(128, m_cornerPointAShadowColors);
			m_cornerPointBShadowColors = Color.FromArgb(128, m_cornerPointBShadowColors);
			m_cornerPointDShadowColors = Color.FromArgb(128, m_cornerPointDShadowColors);
			m_cornerPointCShadowColors = Color.FromArgb(128, m_cornerPointCShadowColors);

			// A non-default cursor is stored; the default cursor is recorded as null.
			if ( Cursor != MouseCursors.Default )
			{
				m_cursorBeforeShowingLicWatermark = Cursor;
			}
			else
			{
				m_cursorBeforeShowingLicWatermark = null;
			}

			// The timer stops on every tick. RenderGDI starts it again only while
			// m_flashImageIndex is non-zero, so the blink lasts only as long as renders keep a
			// flash image active.
			m_effectControllerTimer.Stop();

			// The refresh is requested only when Operable, so no render is requested from here
			// during BeginUpdate or during a render already in progress.
			if ( m_enumObjectState == ObjectState.Operable )
			{
				RequestRefresh();
			}
		}
		#endregion




		internal RendererDevice RendererDevice { get { return m_rd; } }



        #region private void ChangeLicense(String _sLicenseKey)

        /// <summary>
        /// Clearing m_license makes the next CheckLicense validate again from scratch; until then
        /// the state reads Unlicensed.
        /// </summary>
        private void ChangeLicense(String _sLicenseKey)
        {
            string _sOldLicenseKey = m_strLicenseKey;
            m_strLicenseKey = _sLicenseKey;

            //force re-check license
            m_license = null;

            m_enumLicenseState = LicenseState.Unlicensed;

            // A refresh happens only when the key text actually changed (string value comparison).
            // Setting the same key still resets the license state.
            if (_sOldLicenseKey != m_strLicenseKey)
            {
                RequestRefresh();
            }
        }
        #endregion

        #region OnBackgroundChanged(Fill _newBackground)
        /// <summary>
        /// Refresh when background changed
        /// </summary>
        /// <param name="_fillBackground"></param>
        private void OnBackgroundChanged(Fill _fillBackground)
        {

            // The previous fill is disposed before it is replaced, so the control owns the
            // background it holds.
            if (m_fillBackground != null)
            {
                m_fillBackground.Dispose();
            }

            //save the new BackGround.
            m_fillBackground = _fillBackground;

            if ( m_fillBackground !=  null )
			    {
                // Owner links are set so the new fill is tied to this chart.
                m_fillBackground.SetSubNodeOwners(this);
			    }
        }
        #endregion

        #region OnPropertyChangedTitle
        /// <summary>
        /// Same ownership pattern as the background, followed by a reset of cached layout so the
        /// new title is measured again on the next render.
        /// </summary>
        private void OnPropertyChangedTitle(Arction.LightningChartUltimate.Titles.ChartTitle _val)
		{
            if (m_title != null)
            {
                m_title.Dispose();
            }

			m_title = _val;
		
			if ( m_title != null )
			{
				m_title.SetSubNodeOwners(this);
			}

			RecalculateMyImageCachePositions();
		}
		#endregion

		#region Propety accessors for charting sub-view variable

		#region OnPropertyChangedViewXY

		/// <summary>
		/// The identity check stops the current view from disposing itself when it is assigned
		/// again.
		/// </summary>
		private void OnPropertyChangedViewXY(Arction.LightningChartUltimate.Views.ViewXY.ViewXY _val)
		{
			if ( _val == m_viewXY )
			{
				return;
			}

			if ( m_viewXY != null )
			{
				m_viewXY.Dispose();
			}

			m_viewXY = _val;

			if ( _val != null)
			{
				// Any exception raised during initialization or owner setup is caught and ignored;
				// m_viewXY stays assigned to the new value either way.
				try
				{
					// Of the four views, only ViewXY gets InitForLoadSaveIfNotInited before its
					// owners are set.
					_val.InitForLoadSaveIfNotInited();
					_val.SetSubNodeOwners(this);
					// After the new view is linked, every view's owner pointer is refreshed.
					UpdateOwnerViewPointerToAllViews();
				}
				catch
				{
				}
			}
		}
		#endregion

		#region OnPropertyChangedViewPolar
		/// <summary>
		/// Same replace-dispose-link sequence as ViewXY, without the load/save initialization;
		/// exceptions during linking are ignored.
		/// </summary>
		private void OnPropertyChangedViewPolar(Arction.LightningChartUltimate.Views.ViewPolar.ViewPolar _val)
		{
			if ( _val == m_viewPolar )
			{
				return;
			}

			if ( m_viewPolar != null )
			{
				m_viewPolar.Dispose();
			}

			m_viewPolar = _val;
			if ( m_viewPolar != null )
			{
				try
				{
					m_viewPolar.SetSubNodeOwners(this);
					UpdateOwnerViewPointerToAllViews();
				} 
				catch ( System.Exception )
				{}
			}
		}
		#endregion

		#region OnPropertyChangedView3D
		/// <summary>
		/// Same sequence as ViewPolar, for the 3D view.
		/// </summary>
		private void OnPropertyChangedView3D(Arction.LightningChartUltimate.Views.View3D.View3D _val)
		{
			if ( _val == m_view3D )
			{
				return;
			}

			if ( m_view3D != null )
			{
				m_view3D.Dispose();
			}

			m_view3D = _val;

			if ( m_view3D != null )
			{
				try
				{
					m_view3D.SetSubNodeOwners(this);
					UpdateOwnerViewPointerToAllViews();
				}
				catch ( System.Exception )
				{ }
			}
		}
		#endregion

		#region OnPropertyChangedViewPie3D
		/// <summary>
		/// Same sequence as ViewPolar, for the pie view.
		/// </summary>
		private void OnPropertyChangedViewPie3D(Arction.LightningChartUltimate.Views.ViewPie3D.ViewPie3D _val)
		{
			if ( _val == m_viewPie3D )
			{
				return;
			}



			if ( m_viewPie3D != null )
			{
				m_viewPie3D.Dispose();
			}

			m_viewPie3D = _val;
			if ( m_viewPie3D != null )
			{
				try
				{
					m_viewPie3D.SetSubNodeOwners(this);
					UpdateOwnerViewPointerToAllViews();
				}
				catch ( System.Exception )
				{ }

			}
		}
		#endregion
		#region OnPropertyChangedActiveView
		/// <summary>
		/// m_chartType is stored before the switch, so the new active view stands even if the
		/// rendering override throws.
		/// </summary>
		private void OnPropertyChangedActiveView(ActiveView _val)
		{
			m_chartType = _val;

			try
			{
				// View3D and ViewPie3D call OverrideView3DRendering with the control handle.
				// ViewXY and ViewPolar call OverrideViewXYRendering with 0u. Any other value only
				// sets UsedView.
				switch ( m_chartType )
				{
					case ActiveView.View3D:
						{
							UsedView = m_view3D;
							OverrideView3DRendering(this.Handle);
							break;
						}
					case ActiveView.ViewPie3D:
						{
							UsedView = m_viewPie3D;
							OverrideView3DRendering(this.Handle);
							break;
						}


					case ActiveView.ViewXY:
						{
							UsedView = m_view3D;
							OverrideViewXYRendering(this.Handle, 0u);
							break;
						}

					case ActiveView.ViewPolar:
						{
							UsedView = m_view3D;
							OverrideViewXYRendering(this.Handle, 0u);
							break;
						}

					default:
						{
							UsedView = m_view3D;
							break;
						}
				}
			}
			catch ( System.Exception )
			{
			}
			// The owner pointers are refreshed even when the switch threw, because the exception
			// is caught above.
			UpdateOwnerViewPointerToAllViews();
		}

		#endregion

		#region OnPropertyChangedRenderOptionCommon

		/// <summary>
		/// The old options object is disposed before it is replaced.
		/// </summary>
		private void OnPropertyChangedRenderOptionCommon(Arction.LightningChartUltimate.Views.RenderOptionsCommon _val)
		{
			if ( m_renderOptions != null )
			{
				m_renderOptions.Dispose();
			}

			m_renderOptions = _val;

			if ( m_renderOptions != null )
			{
				// Clearing this flag makes the new options get applied to the device again.
				m_renderOptions.m_bRenderOptionsAlreadySetToDevice = false;
				m_renderOptions.SetSubNodeOwners(this);
			}
			else
			{
				// With no options object, the device options are cleared as well.
				OnPropertyChangedRenderOptionDevice(null);
			}
		}

		#endregion

		#endregion
		#region Version

		#region Version

		/// <summary>
		/// Version information about the product
		/// </summary>
		[Category("Chart"), Description("Version information about the product")]
		public string Version
		{
			get
			{
				// The version comes from the assembly of the runtime type, and is formatted as
				// "<type name> Version <four-part version>".
				Type _t = this.GetType();
				Assembly _asm = Assembly.GetAssembly(_t);
				System.Version _ver = _asm.GetName().Version;

				return String.Format("{0} Version {1}", _t.Name, _ver.ToString());
			}
		}
		#endregion
		#endregion

		#region GetDrawThreadCount

		/// <summary>
		/// Returns how many threads should be used while drawing
		/// </summary>
		/// <returns></returns>
		internal int GetDrawThreadCount()
		{
			// AllAvailableCores returns the physical core count. LimitedToSelectedCount returns
			// the smaller of that count and the limit, so 8 cores with a limit of 4 gives 4, and 2
			// cores with a limit of 4 gives 2. Any other mode returns 1.
			if ( m_renderOptions.m_multicoreProcessing == MultiCoreProcessing.AllAvailableCores )
			{
				return m_iPhysicalProcessorCount;
			}
			else if ( m_renderOptions.m_multicoreProcessing == MultiCoreProcessing.LimitedToSelectedCount )
			{
				if ( m_iPhysicalProcessorCount < m_renderOptions.m_iMultiCoreCountLimit )
				{
					return m_iPhysicalProcessorCount;
				}
				else
				{
					return m_renderOptions.m_iMultiCoreCountLimit;
				}
			}
			else
			{
				return 1;
			}
		}
		#endregion

		#region BeginUpdate/EndUpdate

		#region GetBeginUpdateCount
		/// <summary>
		/// Get count of the BeginUpdate calls.
		/// </summary>
		public int GetBeginUpdateCount()
		{
			// The count is read without taking m_syncObject.
			return beginUpdateCallCount;
		}
		#endregion

		#region ResetBeginUpdateCount
		/// <summary>
		/// Reset the count of BeginUpdate calls.
		/// </summary>
		public void ResetBeginUpdateCount()
		{
			// Resetting the count does not change m_enumObjectState.
			lock ( m_syncObject )
			{

				beginUpdateCallCount = 0;
			}
		}
		#endregion


		#region BeginUpdate()

		/// <summary>
		/// Ignore the chart refresh while making large number of changes in the chart.
		/// </summary>
		public void BeginUpdate()
		{
			// Only an Operable chart moves to RenderingSuspended, but the counter rises on every
			// call. RenderGDI refuses to render while the count is above zero, so nested
			// BeginUpdate calls are honored.
			lock ( m_syncObject )
			{
				if ( m_enumObjectState == ObjectState.Operable )
				{
					m_enumObjectState = ObjectState.RenderingSuspended;
				}
				beginUpdateCallCount++;
			}
		}

		#endregion

		#region BeginUpdate(out bool...)
		/// <summary>
		/// Ignore the chart refresh while making large number of changes in the chart
		/// </summary>
		public void BeginUpdate(out bool wasRenderingEnabled)
		{
			lock ( m_syncObject )
			{
				// Tells the caller whether this call is the one that suspended rendering.
				wasRenderingEnabled = m_enumObjectState == ObjectState.Operable;

				if ( m_enumObjectState == ObjectState.Operable )
					m_enumObjectState = ObjectState.RenderingSuspended;
				beginUpdateCallCount++;
			}
		}
		#endregion



		#region EndUpdate()
		/// <summary>
		/// End the ignore of chart refresh while making large number of changes in the chart
		/// </summary>
		public void EndUpdate()
		{
			// The state returns to Operable on the first EndUpdate even when calls are nested. For
			// example, Begin, Begin, End leaves the count at 1 with the state Operable, and
			// RenderGDI still returns early because the count is above zero.
			lock ( m_syncObject )
			{
				beginUpdateCallCount--;
				if ( m_enumObjectState == ObjectState.RenderingSuspended )
				{
					m_enumObjectState = ObjectState.Operable;
				}
			}

			// The check runs after the decrement and outside the lock, so the counter is already
			// negative when the exception is thrown; ResetBeginUpdateCount brings it back to 0.
			if ( beginUpdateCallCount < 0 )
			{
				throw new ChartException(ErrorType.BeginUpdateEndUpdateCallCountMismatch, "chart.EndUpdate()", DateTime.Now);
			}

			// While a flash image is active, the effect timer drives the renders, so no refresh is
			// requested here.
			if ( m_flashImageIndex == 0 )
			{
				RequestRefresh();
			}

		}
		#endregion

		#region EndUpdate(bool)
		/// <summary>
		/// End the ignore of chart refresh while making large number of changes in the chart
		/// </summary>
		public void EndUpdate(bool enableRefreshes)
		{
			// Passing true sets Operable whatever the current state is, unlike EndUpdate(), which
			// only leaves RenderingSuspended. Passing false only decrements the count and never
			// refreshes.
			lock ( m_syncObject )
			{
				beginUpdateCallCount--;
				if (enableRefreshes)
				{
					m_enumObjectState = ObjectState.Operable;
				}
			}

			if ( beginUpdateCallCount < 0 )
			{
				throw new ChartException(ErrorType.BeginUpdateEndUpdateCallCountMismatch, "chart.EndUpdate()", DateTime.Now);
			}
            
            if ( m_flashImageIndex == 0 )
            {
				if (enableRefreshes)
				{
					RequestRefresh();
				}
            }

        }
        #endregion

        #endregion

        #region RecalculateMyImageCachePositions

        internal void RecalculateMyImageCachePositions()
		{
			// Drops the cached image and marks the title for relayout; the value −1 marks the font
			// size as not yet stored.
			m_imageCache = null;
			if ( m_title != null )
			{ 
				m_title.m_rectTitleLayout = RectangleF.Empty;
                m_title.FontSizeInChartPixelsStored = -1;
			}
		}
        #endregion

		#region DrawPolyLineTest

		/// <summary>
		/// Draws fixed test primitives through m_rd. The line cache is built once and kept in
		/// lineStyleTest, and the boxes are placed at fractional, zero and negative x positions.
		/// </summary>
		private void DrawPolyLineTest()
		{
			PointFloat[] _pointFs = new PointFloat[4];
			_pointFs[0] = new PointFloat(100f, 100f);
			_pointFs[1] = new PointFloat(100f, 105f);
			_pointFs[2] = new PointFloat(105f, 105f);
			_pointFs[3] = new PointFloat(105f, 100f);

			if ( lineStyleTest == null )
			{
				LineStyle _l = new LineStyle((IChartNode)null);
				_l.m_enumAntiAliasing = LineAntialias.None;
				_l.m_color = Color.Purple;
				_l.m_enumPattern = LinePattern.Solid;
				_l.m_iPatternScale = 1;
				_l.m_fWidth = 1;

				lineStyleTest = m_rd.CreateLineCache(_pointFs, false, _l, true, false);
			}

			m_rd.DrawCachedLines(lineStyleTest);

			float _x = 110;
			float _y = 100;
			m_rd.DrawBoxFill(new RectangleF(_x, _y, 5, 5), Color.FromArgb(120, Color.Orange));
			m_rd.DrawBoxFill(new RectangleF(99.5f, 109.5f, 5, 5), Color.FromArgb(120, Color.Red));
			m_rd.DrawBoxFill(new RectangleF(100, 130, 5, 5), Color.FromArgb(120, Color.Red));
			m_rd.DrawBoxFill(new RectangleF(99.6f, 140, 5, 5), Color.FromArgb(120, Color.Red));
			m_rd.DrawBoxFill(new RectangleF(99.5f, 150, 5, 5), Color.FromArgb(120, Color.Red));
			m_rd.DrawBoxFill(new RectangleF(99.4f, 160, 5, 5), Color.FromArgb(120, Color.Red));
			m_rd.DrawBoxFill(new RectangleF(99.1f, 170, 5, 5), Color.FromArgb(120, Color.Red));
			m_rd.DrawBoxFill(new RectangleF(0.0f, 180, 5, 5), Color.FromArgb(120, Color.Red));
			m_rd.DrawBoxFill(new RectangleF(0.1f, 190, 5, 5), Color.FromArgb(120, Color.Red));
			m_rd.DrawBoxFill(new RectangleF(0.0f, 200, 5, 5), Color.FromArgb(120, Color.Red));
			m_rd.DrawBoxFill(new RectangleF(0.0f, 210, 5.2f, 5), Color.FromArgb(120, Color.Red));
			m_rd.DrawBoxFill(new RectangleF(0.0f, 220, 5.6f, 5), Color.FromArgb(120, Color.Red));
			m_rd.DrawBoxFill(new RectangleF(-0.3f, 240, 5, 5), Color.FromArgb(120, Color.Red));
			m_rd.DrawBoxFill(new RectangleF(0.6f, 250, 5, 5), Color.FromArgb(120, Color.Red));
		}
		#endregion

		#region RenderOnInvoke

		/// <summary>
		/// A parameterless wrapper around RenderChart.
		/// </summary>
		private void RenderOnInvoke()
		{
			RenderChart();
		}
		#endregion

		#region CheckLicense

		/// <summary>
		/// Validates the license key and updates the license message shown on the chart.
		/// </summary>
		private LicenseState CheckLicense()
		{
			// Validation runs only while m_license is null; once a license object exists, later
			// calls only re-evaluate the state and message.
			string _sErrorMessage = "";
			LicenseState _enumOldState = m_enumLicenseState;
			LicenseState _enumNewState = LicenseState.Unlicensed;

			if ( m_license == null )
			{
				try
				{
					string _sKey = m_strLicenseKey;
					// When the key equals a particular string-table entry, an empty key is
					// validated instead. After a successful validation with an empty key,
					// m_strLicenseKey is set to that entry.
					if ( m_strLicenseKey == StringTable.Get(1469) )
					{
						_sKey = "";
					}

					string _sResourceName = m_sResourceFilenameHead + StringTable.Get(1512);
					byte[] _licenseData;
					// The whole embedded license resource is read into memory and passed to the
					// validator together with the key and license context.
					using ( Stream _s = Assembly.GetExecutingAssembly().GetManifestResourceStream(_sResourceName) )
					{
						using ( BinaryReader _reader = new BinaryReader(_s) )
						{
							_licenseData = _reader.ReadBytes((int)_reader.BaseStream.Length);
						}
					}

					m_license = Arction.Licensing.LicenseChecker.Validate(this.GetType(),
						new Arction.Licensing.LicenseInstance(this, _sKey, GetLicenseContext()), _licenseData);

					if ( _sKey == null || _sKey.Length == 0 )
					{
						m_strLicenseKey = StringTable.Get(1469);
					}
				}
				catch ( LicenseException _exception )
				{
					_sErrorMessage = _exception.Message;
				}
			}

			// Whether a license object exists, and whether it is a trial, decides between Trial
			// and Licensed.
			if ( m_license != null )
			{
				if ( m_license.IsTrial )
				{
					_enumNewState = LicenseState.Trial;
				}
				else
				{
					_enumNewState = LicenseState.Licensed;
				}
			}

			// The message is rebuilt on every state change and on every call while Unlicensed, so
			// the error text stays current. A Trial-to-Trial call keeps the existing message.
			if ( _enumNewState != _enumOldState || _enumNewState == LicenseState.Unlicensed )
			{
				if ( _enumNewState == LicenseState.Licensed )
				{
					m_licenseMessage = null;
				}
				else if ( _enumNewState == LicenseState.Trial )
				{
					m_licenseMessage = new LicenseMessage(this, string.Format(StringTable.Get(17491), this.GetType().Name), Color.FromArgb(120, 255, 255, 255));
				}
				else
				{
					m_licenseMessage = new LicenseMessage(this, string.Format(StringTable.Get(17562), this.GetType().Name, _sErrorMessage), Color.Red);
				}
			}

			m_enumLicenseState = _enumNewState;
			return _enumNewState;
		}
		#endregion

		#region RequestRefresh

		/// <summary>
		/// Renders the chart, on the UI thread when thread safe updates are enabled.
		/// </summary>
		internal void RequestRefresh()
		{
			// With thread-safe updates, Invoke runs the render on the UI thread and blocks until
			// it finishes. Before the control is created, nothing renders on either path.
			if ( m_renderOptions.m_bThreadSafeUpdates && this.Created )
			{
				this.Invoke(m_renderInvoker);
				return;
			}
			if ( this.Created )
			{
				RenderChart();
			}
		}
		#endregion

		#region InvokeOnUIThread

		internal void InvokeOnUIThread(Delegate method, params object[] args)
		{
			// This is a synchronous Invoke: the caller waits for the method to finish on the UI
			// thread.
			this.Invoke(method, args);
		}
		#endregion

		#region RenderChart

		internal void RenderChart()
		{
			// In thread-pool mode the render is queued and the call returns at once; otherwise
			// RenderGDI runs synchronously.
			if ( m_bRenderInThreadPool )
			{
				ThreadPool.QueueUserWorkItem(new WaitCallback(QueuedRendering));
				return;
			}
			RenderGDI();
		}
		#endregion

		#region RenderBaseImage
		private void RenderGDI()
		{
			// The GDI+ flag stays false when the render options or the ViewXY options are missing.
			bool _bViewXYGDIRendering = false;
			if (m_renderOptions != null && m_renderOptions.m_renderOptionsViewXY != null)
			{
				_bViewXYGDIRendering = m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering;
            }

			// The license is checked on every render, so a key change takes effect on the next
			// frame.
			CheckLicense();

			// The GDI+ path needs ViewXY, either the GDI+ option or the one-shot
			// m_bTriggerGDIRender, and a state other than Unlicensed. Anything else continues to
			// the DirectX path.
			if ( m_chartType == ActiveView.ViewXY && (_bViewXYGDIRendering || m_bTriggerGDIRender) && m_viewXY != null  && m_enumLicenseState != LicenseState.Unlicensed)
			{
				#region GDI+ rendering

				#region set margins to device
				// When m_trackableCollection1 is null, SetSubNodeOwners is called before the
				// margins are copied to the device.
				if ( m_viewXY.m_trackableCollection1 == null )
				{
					m_viewXY.SetSubNodeOwners(this);
				}
				m_rd.m_iGDIChartMarginL = m_viewXY.m_iMarginLeft;
				m_rd.m_iGDIChartMarginT = m_viewXY.m_iMarginTop;
				m_rd.m_iGDIChartMarginR = m_viewXY.m_iMarginRight;
				m_rd.m_iGDIChartMarginB = m_viewXY.m_iMarginBottom;
				#endregion

				// Without at least one X axis and one Y axis nothing is drawn. The trigger is
				// cleared, the state returns to Operable, and ExportRenderingFinished still fires
				// during an export.
				if ( m_viewXY.m_listXAxes == null || m_viewXY.m_listXAxes.Count < 1 ||
					m_viewXY.m_listYAxes == null || m_viewXY.m_listYAxes.Count < 1 )
				{
					m_bTriggerGDIRender = false;

					lock ( m_syncObject )
					{
						m_enumObjectState = ObjectState.Operable;
					}
					m_flashImageIndex = 0;
					if ( m_bExportInProgress && ExportRenderingFinished != null )
					{
						ExportRenderingFinished();
					}
					return;
				}

				// The background is black unless a background fill exists.
				m_iGDIBackgroundArgb = Color.Black.ToArgb();
				if (m_fillBackground != null)
				{
					m_iGDIBackgroundArgb = m_fillBackground.m_color.ToArgb();
				}

				// The GDI+ option overrides the stored purpose with a plain GDI+ render.
				RenderPurposeGDI _enumRR = m_enumGDIRenderPurpose;
				if ( _bViewXYGDIRendering )
				{
					_enumRR = RenderPurposeGDI.RenderGDI;
				}
				// For image export, the current sizes and ViewXY margins are saved before the
				// export size is applied; the finally block restores them.
				if ( _enumRR == RenderPurposeGDI.ExportImageGDI )
				{
					OldSizes();
					ApplyExportSize();
				}

				// The progress options are reused unless the purpose or the target file path has
				// changed.
				if ( m_gdiDrawingProgressDialogOptions == null || 
					(m_gdiDrawingProgressDialogOptions != null && 
					(m_gdiDrawingProgressDialogOptions.m_enumRenderPurpose != _enumRR || 
					m_gdiDrawingProgressDialogOptions.m_strFileNameWithPath != m_svgImageFilePath)) )
				{
					m_gdiDrawingProgressDialogOptions = new GDIDrawingProgressDialogOptions(this, _enumRR, m_svgImageFilePath);
				}

				try
				{
					try
					{
						if ( (m_viewXY.m_listIntensityGridSeries.Count > 0 || m_viewXY.m_listIntensityMeshSeries.Count > 0) && m_fillBackground != null )
						{
							m_iGDIBackgroundArgb = m_fillBackground.m_color.ToArgb();
						}
						DrawProcess(m_gdiDrawingProgressDialogOptions);
					}
					catch ( Exception _exception )
					{
						if ( _exception is ChartException )
						{
							ChartException _chartException = _exception as ChartException;

							// A cancelled SVG render notifies a property change, deletes the
							// partial file and resets the state. The return still runs the finally
							// block, so sizes are restored and ExportRenderingFinished fires.
							if ( _chartException.m_enumErrorType == ErrorType.CancelSVGRendering )
							{
								ChildPropertyChanged(this, this, 0u, "");

								if ( File.Exists(m_svgImageFilePath) ) { File.Delete(m_svgImageFilePath); }

								lock ( m_syncObject )
								{
									m_enumObjectState = ObjectState.Operable;
								}
								m_flashImageIndex = 0;
								return;
							}
							else
							{
								// Any other exception is rethrown with its original stack; the
								// finally block still runs first.
								throw;
							}
						}
						else
						{
							throw;
						}
					}
				}
				finally
				{
					// Runs on success, cancel and error alike, so the export size never outlives
					// the render.
					if ( _enumRR == RenderPurposeGDI.ExportImageGDI )
					{
						RestoreSizes();
					}

					m_bTriggerGDIRender = false;
					lock ( m_syncObject )
					{
						m_enumObjectState = ObjectState.Operable;
					}

					lock ( m_syncObject )
					{
						m_enumObjectState = ObjectState.Operable;
					}

					if ( m_bExportInProgress && ExportRenderingFinished != null )
					{
						ExportRenderingFinished();
					}
				}

				// After a GDI+ render the DirectX path is skipped entirely, including the delegate
				// queue and the AfterRendering event.
				m_flashImageIndex = 0;
				return;

				#endregion
			}

			#region check the rendering conditions

			lock ( m_syncObject )
			{
				// While the device is lost, each call sleeps 10 ms with the lock held and polls
				// the cooperative level. It returns without drawing until the level reports
				// Success, then marks the engine Ready.
				if ( m_enumRenderingEngineConditionState == RenderingEngineConditionState.DeviceLost )
				{
					// Sleep a bit to prevent
					// using 100% of CPU
					Thread.Sleep( 10 );

					// Try check again
					if ( m_rd != null )
					{
						SharpDX.Result _enumResult = m_rd.GetCooperativeLevel();
						if ( _enumResult != (SharpDX.Result)SharpDX.Direct3D9.ResultCode.Success )
						{
							return;
						}
						m_enumRenderingEngineConditionState = RenderingEngineConditionState.Ready;
					}
				}

				// Ignored because rendering is suspended, already
				// running or waiting for BeginUpdate/EndUpdate calls to end
				if ( m_enumObjectState == ObjectState.RenderingSuspended ||
					m_enumObjectState == ObjectState.Rendering ||
					m_enumObjectState == ObjectState.Loading ||
					m_enumRenderingEngineConditionState == RenderingEngineConditionState.Unsupported ||
					beginUpdateCallCount > 0 )
				{
					// A skipped render clears m_flashImageIndex; this render does not start the
					// effect timer.
					m_flashImageIndex = 0;
					return;
				}

				// Recreate DirectX devices when the device type has changed
				if ( m_renderOptions != null &&
					m_renderOptions.Direct3D9Version != m_renderOptions.m_deviceType )
					SetRenderingEngineType();

				if ( m_enumRenderingEngineConditionState ==
					RenderingEngineConditionState.CheckingNeeded )
				{
					// One 500 ms timer is created on first need. SynchronizingObject makes Elapsed
					// run on the control's thread, and AutoReset false makes it fire once per
					// Start. It is started only if not already running, and this render is
					// skipped.
					if ( m_testConditionsTimer == null )
					{
						m_testConditionsTimer = new System.Timers.Timer();
						m_testConditionsTimer.Interval = 500;
						m_testConditionsTimer.Elapsed +=
							new System.Timers.ElapsedEventHandler
							(timerTestConditions_Tick);
						m_testConditionsTimer.SynchronizingObject = this;
						m_testConditionsTimer.AutoReset = false;
					}
					if ( m_testConditionsTimer.Enabled == false )
					{
						m_testConditionsTimer.Start();
					}

					m_flashImageIndex = 0;
					return;
				}

				// Setting Rendering inside the lock makes any overlapping RenderGDI call return
				// early until the state goes back to Operable.
				m_enumObjectState = ObjectState.Rendering;
			}
			#endregion

			#region render things using DirectX

			try
			{
				// Without a device, a re-initialization is requested, the state is restored, and
				// the export completion still fires.
				if ( m_rd == null || m_rd.DirectXDevice == null )
				{
					TriggerDirectXReInit();

					lock ( m_syncObject )
					{
						m_enumObjectState = ObjectState.Operable;
						m_flashImageIndex = 0;
					}
					if ( m_bExportInProgress && ExportRenderingFinished != null )
					{
						ExportRenderingFinished();
					}
					return;
				}

				#region resize DX device if needed and renders background

				// The render size comes from ClientSize, while ExportSizeChanged receives the
				// outer Width and Height.
				m_iWidth = ClientSize.Width;
				m_iHeight = ClientSize.Height;

				if ( ExportSizeChanged != null )
				{
					ExportSizeChanged(this, this.Width, this.Height);
				}

				// A surface that is not ready is only logged; rendering continues.
				if ( !m_rd.m_bRenderingSurfaceIsReady )
				{
					DiagnosticsLog.Report(DiagnosticsLog.DiagnosticsEvent.RenderingSurfaceNotReady);
				}

				if ( m_bResizeSpecialRenderingOutCanvas )
				{
					m_bResizeSpecialRenderingOutCanvas = false;
				}

				m_iRenderClientWidth = m_iWidth;
				m_iRenderClientHeight = m_iHeight;

				// A failed cooperative-level test takes the same bail-out as a missing device.
				if (m_rd.DirectXDevice.TestCooperativeLevel() != (SharpDX.Result)SharpDX.Direct3D9.ResultCode.Success)
				{
					TriggerDirectXReInit();

					lock ( m_syncObject )
					{
						m_enumObjectState = ObjectState.Operable;
						m_flashImageIndex = 0;
					}
					if ( m_bExportInProgress && ExportRenderingFinished != null )
					{
						ExportRenderingFinished();
					}
					return;
				}

				// Stencil and depth testing are turned off and clipping is turned on before the
				// screen is cleared; the clear uses the background color, or white when there is
				// no fill.
				m_bRenderingAborted = false;
				m_rd.DirectXDevice.SetRenderState(SharpDX.Direct3D9.RenderState.StencilEnable, false);

				m_rd.DirectXDevice.SetRenderState(SharpDX.Direct3D9.RenderState.ZEnable, false);
				m_rd.UseClipping(true);

				// Clear screen
				if (m_fillBackground != null)
				{
					m_rd.ClearScreen(m_fillBackground.m_color);
				}
				else
				{
					m_rd.ClearScreen(Color.White);
				}

				#endregion

				// Reset here and raised again below only if a flash image is still active.
				m_flashImageIndex = 0;

				// When Unlicensed, no view content is drawn; the screen is still cleared and the
				// watermark is rendered.
				if ( m_enumLicenseState != LicenseState.Unlicensed )
				{
					#region render 3D scene
					// View3D and ViewPie3D set UsedView before drawing their content.
					if ( m_chartType == ActiveView.View3D )
					{
						UsedView = m_view3D;
						RenderView3D();

						m_rd.DirectXDevice.SetRenderState<SharpDX.Direct3D9.ShadeMode>( SharpDX.Direct3D9.RenderState.ShadeMode, SharpDX.Direct3D9.ShadeMode.Gouraud );
					}
					else if ( m_chartType == ActiveView.ViewXY )
					{
						RenderViewXYContent();
					}
					else if ( m_chartType == ActiveView.ViewPolar )
					{
						RenderViewPolarContent();
					}
					else if ( m_chartType == ActiveView.ViewPie3D )
					{
						UsedView = m_viewPie3D;
						RenderViewPie3DContent();
					}
					#endregion

					// Content primitives are flushed before the scrollbars and the second pass for
					// the same view are drawn.
					m_rd.FlushPrimitives(false);


					#region render scrollbars

					foreach ( ScrollBar _scrollBar in m_listScrollBars )
					{
						RenderScrollbar(_scrollBar);
					}

					#endregion

					#region render 2D node
					// Second pass per active view, using the same view selection as the content
					// pass above.
					if ( m_chartType == ActiveView.View3D )
					{
						RenderView(m_view3D);
					}
					else if ( m_chartType == ActiveView.ViewXY )
					{
						RenderView(m_viewXY);
					}
					else if ( m_chartType == ActiveView.ViewPolar )
					{
						RenderView(m_viewPolar);
					}
					else if ( m_chartType == ActiveView.ViewPie3D )
					{
						RenderView(m_viewPie3D);
					}
					#endregion
				}

				#region Flash when loading
				if ( m_flashImageHandler != null )
				{
					// When CalcFlashImage returns false, the flash handler is disposed and
					// cleared, which ends the flash. When it returns true, the index rises so the
					// effect timer keeps running.
					if ( !CalcFlashImage(stopWatch.ElapsedMilliseconds) )
					{
						m_flashImageHandler.Dispose();
						m_flashImageHandler = null;
					}
					else
					{
						m_flashImageIndex++;
					}
				}
				#endregion

				#region Watermark (license message)
				// Both Unlicensed and Trial states get the watermark; Licensed gets none.
				if ( m_enumLicenseState == LicenseState.Unlicensed || m_enumLicenseState == LicenseState.Trial )
				{
					RenderLicenseWatermark();
				}
				#endregion

				// ManageBlink stops the timer on each tick, and this is where it is started again,
				// only while a flash is active.
				if ( m_flashImageIndex == 0 )
				{
					m_effectControllerTimer.Stop();
				}
				else
				{
					m_effectControllerTimer.Start();
				}

				#region present

				PresentResult _enumPresentResult = m_rd.Present();

				// Each DeviceNotReset raises the counter. At 2 the counter returns to 0 and the
				// device is re-initialized. Below 2, owners and the 2D view rectangle are
				// recalculated and the chart renders once more.
				if ( _enumPresentResult == PresentResult.DeviceNotReset )
				{
					m_enumRenderingEngineConditionState = RenderingEngineConditionState.Recovering;
					m_nPrimitiveStackOverflowCounter++;
					if ( m_nPrimitiveStackOverflowCounter >= 2 )
					{
						m_nPrimitiveStackOverflowCounter = 0;
						TriggerDirectXReInit();
					}
					else
					{
						UpdateOwnerViewPointerToAllViews();

						m_rd.Recalculate2DViewRectangleForCurrentRenderTarget(m_iWidth, m_iHeight);

						m_enumRenderingEngineConditionState = RenderingEngineConditionState.Ready;
						// The state must go back to Operable first; otherwise the nested RenderGDI
						// would see Rendering and return without drawing.
						lock (m_syncObject)
						{
							if ( m_enumObjectState == ObjectState.Rendering )
							{
								m_enumObjectState = ObjectState.Operable;
							}
						}

						RenderGDI();
						// The nested call runs the delegate queue and the events, so this call
						// returns without them.
						return;
					}
				}
				else if ( _enumPresentResult == PresentResult.DriverInternalError )
				{
					TriggerDirectXReInit();
				}
				else if ( _enumPresentResult == PresentResult.OutOfVideoMemory )
				{
					TriggerDirectXReInit();
				}
				else if ( _enumPresentResult == PresentResult.DeviceHung )
				{
					// A hung device is marked Uninitialized before the re-initialization is
					// requested.
					m_enumRenderingEngineConditionState = RenderingEngineConditionState.Uninitialized;
					TriggerDirectXReInit();
				}
				else if ( _enumPresentResult == PresentResult.DeviceLost )
				{
					// Only the state changes here; the next RenderGDI waits in the DeviceLost
					// polling branch.
					m_enumRenderingEngineConditionState = RenderingEngineConditionState.DeviceLost;
				}
				else if ( _enumPresentResult == PresentResult.DeviceRemoved )
				{
					// A removed device is marked Uninitialized when there is no renderer object
					// and Recovering otherwise, then re-initialized.
					if ( m_rd == null )
					{
						m_enumRenderingEngineConditionState = RenderingEngineConditionState.Uninitialized;
					}
					else
					{
						m_enumRenderingEngineConditionState = RenderingEngineConditionState.Recovering;
					}
					TriggerDirectXReInit();
				}
				else if ( _enumPresentResult != PresentResult.Ok )
				{
					// Any other result that is not Ok becomes an exception, which the catch below
					// reports.
					throw new Exception(StringTable.Get(17667));
				}
				#endregion
			}
			catch ( Exception _exception )
			{
				// A NullReferenceException with the DirectX device gone triggers a
				// re-initialization; any other NullReferenceException is reported. A
				// SharpDXException always triggers a re-initialization, and every other exception
				// is reported.
				if ( _exception is NullReferenceException )
				{
					if ( m_rd != null && m_rd.DirectXDevice == null )
					{
						TriggerDirectXReInit();
					}
					else
					{
						extendedExceptionData(ErrorType.Unspecified, _exception.Source, _exception.Message, _exception.StackTrace, false);
					}
				}
				else if ( _exception is SharpDX.SharpDXException )
				{
					TriggerDirectXReInit();
				}
				else
				{
					extendedExceptionData(ErrorType.Unspecified, _exception.Source, _exception.Message, _exception.StackTrace, false);
				}
			}
			#endregion

			// Queued delegates run synchronously after each DirectX pass that reaches this point,
			// then the queue is cleared; early returns leave the queue as it is.
			foreach ( DelegateObjectParameterPair _pair in m_listInvokeOnRenderQueue )
			{
				Invoke(_pair.m_delegate, _pair.m_obj);
			}
			m_listInvokeOnRenderQueue.Clear();

			if ( m_bTimeredErrorPending )
			{
				m_bTimeredErrorPending = false;
				// One WinForms timer is reused. Removing the handler before adding it keeps a
				// single subscription however often this runs, and the timer fires after 1000 ms.
				if ( m_runTimeExceptionTimer == null )
				{
					m_runTimeExceptionTimer = new System.Windows.Forms.Timer();
				}
				m_runTimeExceptionTimer.Tick -= new System.EventHandler(m_runTimeExceptionTimer_Tick);
				m_runTimeExceptionTimer.Tick += new System.EventHandler(m_runTimeExceptionTimer_Tick);
				m_runTimeExceptionTimer.Interval = 1000;
				m_runTimeExceptionTimer.Start();
			}

			lock ( m_syncObject )
			{
				// Only a state still set to Rendering is returned to Operable; a state changed in
				// the meantime is kept.
				if ( m_enumObjectState == ObjectState.Rendering )
				{
					m_enumObjectState = ObjectState.Operable;
				}
			}

			if ( m_bExportInProgress && ExportRenderingFinished != null )
			{
				ExportRenderingFinished();
			}

			// AfterRendering fires on each pass that gets here. ChartError fires once per pending
			// error, guarded by m_bErrorEventFired.
			FireEvent(AfterRendering, new object[] { this });
			if ( !m_bErrorEventFired && ChartError != null )
			{
				ChartError(m_enumPendingErrorType, ChartTools.ErrorTypeToString(m_enumPendingErrorType), m_strPendingErrorMessage, this, m_pendingErrorData, m_pendingErrorTime);
				m_bErrorEventFired = true;
			}
		}

		#endregion

		#region ApplyExportSize

		private void ApplyExportSize()
		{
			// Only the width and height change; the margins saved by OldSizes are left unchanged
			// here.
			m_iWidth = m_exportImageSize.Width;
			m_iHeight = m_exportImageSize.Height;
		}

		#endregion

		#region OldSizes

		private void OldSizes()
		{
			// Saves the size and the ViewXY margins; m_viewXY must not be null, which the GDI+
			// path has already checked before calling this.
			m_iOldWidth = m_iWidth;
			m_iOldHeight = m_iHeight;
			m_rdOldConfigMargin = new Padding(m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginTop, m_viewXY.m_iMarginRight, m_viewXY.m_iMarginBottom);
		}

		#endregion

		#region RestoreSizes

		private void RestoreSizes()
		{
			// Puts back everything OldSizes saved, then clears the transform and the clip of the
			// secondary target.
			m_iWidth = m_iOldWidth;
			m_iHeight = m_iOldHeight;
			m_viewXY.m_iMarginLeft = m_rdOldConfigMargin.Left;
			m_viewXY.m_iMarginTop = m_rdOldConfigMargin.Top;
			m_viewXY.m_iMarginRight = m_rdOldConfigMargin.Right;
			m_viewXY.m_iMarginBottom = m_rdOldConfigMargin.Bottom;
			if ( m_rdSecondaryRenderingTarget != null )
			{
				if ( m_rdSecondaryRenderingTarget.m_graphics != null )
				{
					m_rdSecondaryRenderingTarget.m_graphics.ResetTransform();
				}

				m_rdSecondaryRenderingTarget.SetRenderingClipBoundsInPixels(RectangleF.Empty);
			}
		}
		#endregion

		#region TweakDisablePresent() / TweakEnablePresent()
		/// <summary>
		/// Enable temporary drawing mode used in some remote streaming situations.
		/// </summary>
		public void TweakDisablePresent()
		{
			// Only sets m_bTweakPresentsDisabled; TweakEnablePresent clears it again.
			m_bTweakPresentsDisabled = true;
		}

		/// <summary>
		/// Disable possible temporary drawing mode used in some remote streaming situations.
		/// </summary>
		public void TweakEnablePresent()
		{
			m_bTweakPresentsDisabled = false;
		}

		#endregion
    }

	#endregion
}
