/*
 * Batches chart changes and turns them into redraws. BeginUpdate and EndUpdate, and their internal
 * counterparts, change nesting counters under a monitor; EndUpdate then calls Invalidate, which
 * picks one of three redraw paths. A stopwatch check warns when code stays too long between public
 * BeginUpdate and EndUpdate calls. License validation reads an embedded resource, hands it to the
 * license checker and stores the resulting error state under its own lock, and deployment
 * callbacks and weak events later replace that state and queue work on the dispatcher. Debug
 * helpers report how far the control sits from whole device pixels.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Arction.Licensing;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Views;
using Color = System.Drawing.Color;
using HotState = Arction.Wpf.Charting.LightningChart.FD;
using RectangleF = System.Drawing.RectangleF;
using ViewBase = Arction.Wpf.Charting.Views.ViewBase;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// <para>Chart control.</para>
	/// </summary>
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode
	{
		/// <summary>
		/// <para>Version information about the product.</para>
		/// </summary>
		[Category("Chart")]
		[Description("Version information about the product.")]
		public string Version
		{
			get
			{
				// GetType on this sealed class yields LightningChart, so the text is that name, a
				// space, and the version of the assembly defining the class.
				Type type = GetType();
				Assembly assembly = Assembly.GetAssembly(type);
				Version version = assembly.GetName().Version;
				return String.Format(CultureInfo.InvariantCulture, "{0} {1}", type.Name, version);
			}
		}

		/// <summary>
		/// <para>Currently active view object.</para>
		/// </summary>
		[Description("Currently active view object.")]
		public ViewBase ActiveViewObject
		{
			get { return NR; }
		}
		#region Interface IChartNode Public

		/// <summary>
		/// Get the begin update call count. Used only for debugging for now.
		/// </summary>
		public int GetBeginUpdateCount()
		{
			// VV counts both public and internal begin calls, while UV below counts only the
			// public BeginUpdate/EndUpdate pair.
			return VV;
		}

		public int GetBeginUpdateCountPublic()
		{
			return UV;
		}


		public void ResetBeginUpdateCount()
		{
			//------------------------------------------------------
			// Lock Shared State for write
			//------------------------------------------------------
			bool lockTaken = false;
			try
			{
				Monitor.Enter(NU, ref lockTaken);
				// Only VV is cleared; UV keeps its value, so the two counts can disagree after a
				// reset.
				VV = 0;
			}
			finally
			{
				if (lockTaken)
					Monitor.Exit(NU);
			}
		
		}

		/// <summary>
		/// Call this method if you are going to make multiple changes to series etc. and don't want to 
		/// cause it to draw (update) chart after each change. After making all required changes call 
		/// EndUpdate.
		/// </summary>
		/// <remarks>
		/// NOTE: Use recursively with EndUpdate only when needed for setting multiple properties !
		/// Using recursively inside Draw methods or property setters will prevent redrawing the chart!
		/// </remarks>
		public void BeginUpdate()
		{
			// RealBeginUpdate runs before UV is raised, so on the outermost call the stall check
			// still sees UV at 0 and restarts the stopwatch, which starts the timing window at the
			// first BeginUpdate.
			RealBeginUpdate();
			UV++;
		}

	  
		/// <summary>
		/// Called from external code.
		/// </summary>
		internal void RealBeginUpdate()
		{
			//------------------------------------------------------
			// Lock Shared State for write
			//------------------------------------------------------
			bool lockTaken = false;
			try
			{
				Monitor.Enter(NU, ref lockTaken);

				// The first begin moves the state from Undefined to Hot; RealEndUpdate later moves
				// Hot to Cold.
				if (MU == HotState.Undefined)
					MU = HotState.Hot;

				CheckForEndUpdateBlocked();
				VV++;
			}
			finally
			{
				if ( lockTaken )
					Monitor.Exit(NU);
			}
		}

		/// <summary>
		/// Call this to notify that update has been completed.
		/// </summary>
		/// <remarks>
		/// NOTE: Use recursively with EndUpdate only when needed for setting multiple properties !
		/// Using recursively inside Draw methods or property setters will prevent redrawing the chart!
		/// </remarks>
		public void EndUpdate()
		{
			// UV is lowered first so that, on the outermost EndUpdate, the stall check sees 0,
			// restarts the stopwatch and re-arms the warning.
			UV--;
			RealEndUpdate();
		}

		/// <summary>
		/// Called from external code.
		/// </summary>
		internal void RealEndUpdate()
		{
			//------------------------------------------------------
			// Lock Shared State for write
			//------------------------------------------------------
			bool lockTaken = false;
			try
			{
				Monitor.Enter(NU, ref lockTaken);
				VV--;

				if (MU == HotState.Hot)
				{
					MU = HotState.Cold;
				}
			}
			finally
			{
				if (lockTaken)
					Monitor.Exit(NU);
			}
			// Unlike in RealBeginUpdate, the stall check here runs after the monitor is released.
			CheckForEndUpdateBlocked();

			// An EndUpdate without a matching begin takes VV from 0 to -1 and throws; VV stays at
			// -1, so Invalidate draws nothing until a BeginUpdate or ResetBeginUpdateCount brings
			// it back to zero.
			if (VV < 0)
				throw new ChartException(this, MessageType.BeginUpdateEndUpdateCallCountMismatch, "Call BeginUpdate() and EndUpdate() methods in equal amounts! Call BeginUpdate method before setting more than one property or calling method to make sure that chart is redrawn only when needed!", true);

			if (IS == 0)
				Invalidate();
		}

		private void CheckForEndUpdateBlocked()
		{
			// The stopwatch is created lazily on the first begin or end call.
			if (PX == null)
				PX = new Stopwatch();

			// With no public update open, there is nothing to time.
			if (UV == 0)
			{
			     PX.Restart();
			     OX = false;
			     return;
			}

			// OX limits the warning to once per open update period; it is cleared again only when
			// UV returns to 0.
			if (!OX)
			{
				long elapsedTime = PX.ElapsedMilliseconds;
				// The time is checked only when a begin or end call happens, not by a timer: with
				// a 500 ms limit, a nested call 700 ms after the outermost BeginUpdate raises the
				// warning once.
				if (elapsedTime > NX)
				{
					TriggerException(MessageSeverity.Warning, MessageType.BeginUpdateEndUpdateCallCountMismatch, this,
										String.Format(CultureInfo.InvariantCulture, "m_iUpdateCallCountPublic = {0}, milliseconds: {1}", new object[] {
												UV,
												elapsedTime}) +
										"\nDescription of the problem:\n" + "You have run code between BeginUpdate and EndUpdate and part of that code takes too long to run. " +
										"Please make sure that code takes less than " + NX + " milliseconds to execute, or it may be a sign that something is wrong " +
										"with your code.\n" + "If this warning is shown by mistake, you can turn it off by setting property BU_EU_BlockingTimeyOutWarningMS = 0\n"
						, null, false, null);
					OX = true; // Set flag to prevent checking until we resume rendering.
				}
			}
		}

		/// <summary>
		/// "Called from external code."
		/// </summary>
		internal void RealClearPointFloatCaches()
		{
			PT = null;
			// The title may not exist yet, so its layout values are reset only when it does.
			if (m_title != null)
			{
				m_title.DrawBoundsDrawArea = RectangleF.Empty;
				m_title.FontLayoutHeight = -1f;
			}
		}
		#endregion Interface IChartNode Public

		/// <summary>
		/// Draws a fixed 5-pixel line outline at (100,100) and a column of translucent 5x5
		/// rectangles at whole, half and other fractional coordinates and widths, for checking how
		/// sub-pixel positions render.
		/// </summary>
		private void DrawSquare()
		{
		    Arction.RenderingDefinitions.PointFloat[] linepoints = new Arction.RenderingDefinitions.PointFloat[4];
            linepoints[0] = new Arction.RenderingDefinitions.PointFloat(100, 100);
            linepoints[1] = new Arction.RenderingDefinitions.PointFloat(100, 105);
            linepoints[2] = new Arction.RenderingDefinitions.PointFloat(105, 105);
            linepoints[3] = new Arction.RenderingDefinitions.PointFloat(105, 100);
			// The line draw data is built once and kept in ZR, so later calls reuse it.
			if(ZR==null)
                ZR = m_rd.MakeLineDrawData(linepoints, false, 1f, LinePattern.Continuous, 1, LineAntialias.Off, Color.Purple.ToArgb(), LineJointMitering.Bevel, true, false);
			m_rd.DrawWithDrawData(ZR);


            float x = 110;
            float y = 100;
			

			// Alpha 120 out of 255 keeps overlapping pixels visible through the fill.
			m_rd.DrawRect(new RectangleF(x, y, 5, 5), Color.FromArgb(120, Color.Orange));
            
    
            m_rd.DrawRect(new RectangleF(99.5f, 109.5f, 5, 5), Color.FromArgb(120, Color.Red));
            m_rd.DrawRect(new RectangleF(100f, 130, 5, 5), Color.FromArgb(120, Color.Red));
            m_rd.DrawRect(new RectangleF(99.6f, 140, 5, 5), Color.FromArgb(120, Color.Red));
            m_rd.DrawRect(new RectangleF(99.5f, 150, 5, 5), Color.FromArgb(120, Color.Red));
            m_rd.DrawRect(new RectangleF(99.4f, 160, 5, 5), Color.FromArgb(120, Color.Red));
            m_rd.DrawRect(new RectangleF(99.1f, 170, 5, 5), Color.FromArgb(120, Color.Red));
            m_rd.DrawRect(new RectangleF(0f, 180, 5, 5), Color.FromArgb(120, Color.Red));
            m_rd.DrawRect(new RectangleF(0.1f, 190, 5, 5), Color.FromArgb(120, Color.Red));
            m_rd.DrawRect(new RectangleF(0f, 200, 5, 5), Color.FromArgb(120, Color.Red));
            m_rd.DrawRect(new RectangleF(0f, 210, 5.2f, 5), Color.FromArgb(120, Color.Red));
            m_rd.DrawRect(new RectangleF(0f, 220, 5.6f, 5), Color.FromArgb(120, Color.Red));
            m_rd.DrawRect(new RectangleF(-0.3f, 240, 5, 5), Color.FromArgb(120, Color.Red));
            m_rd.DrawRect(new RectangleF(0.6f, 250, 5, 5), Color.FromArgb(120, Color.Red));
		}
		#region GPU Settings
		/// <summary>
		/// The value lives in a static of the rendering engine, so setting it here affects every
		/// chart instance in the process.
		/// </summary>
		public static int GpuUpdateType {
			get { 
				return Arction.RenderingEngine11.RenderingEngine11.GpuUpdateType;
			}
			set {
				Arction.RenderingEngine11.RenderingEngine11.GpuUpdateType = value;
			}
		}

		#endregion
		#region License checking

		internal bool UseExtraProtection()
		{
			return !AV;
		}

		internal bool UseManagedMethods()
		{
			return true;
		}

		/// <summary>
		/// License check.
		/// </summary>
		private void CheckChartLicense(out Int32 LicensingErrorState)
		{
			// The last stored state is copied first so the out value is set even when validation
			// is skipped or returns early.
			LicensingErrorState = UT;

			// Check IsLicensedComponentVariable
			Boolean isLicenseSet = false;
			string strLicensed = String.Empty;
		    bool lockTaken;
            // A pending license string is consumed under LY: KY is cleared as it is read, so each
            // new string triggers validation once.
            lock (LY)
            {
			//------------------------------------------------------
			// Lock Shared State for write
			//------------------------------------------------------

			if (KY)
			{
				isLicenseSet = true;
				strLicensed = JY;
				KY = false;
			}

            }

            // Validation runs on the first call, while KW is null, or after a new license string
            // was set.
            if (KW == null || isLicenseSet)
			{
				// On the UI thread before the control is loaded, outside headless mode, validation
				// is put off; a later call still reads JY through the fallback below.
				if (Dispatcher.CheckAccess() && !IsLoaded && !m_renderOptions.HeadlessMode)
					return;
				byte[] dataFile;
				try
				{
					// A missing resource gives a null stream, which makes the BinaryReader
					// constructor throw; that failure and any read failure leave dataFile null for
					// the validator.
					using (var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(BR + ".ALF"))
					using (var binReader = new BinaryReader(stream))
						dataFile = binReader.ReadBytes((Int32)binReader.BaseStream.Length);
				}
				catch
				{
					dataFile = null;
				}
				String strLicensedComponentString = strLicensed;
				// With no new string set, the stored JY is used.
				if (!isLicenseSet && strLicensed == "")
					strLicensedComponentString = JY;

				Boolean LicenseForEval = IsEvaluation();
				DateTime dtAlfExpiredTime;
				KW = LicenseChecker.Validate(
					GetType(),
					new LicenseInstance(this, strLicensedComponentString, LicenseForEval),
					dataFile, out LicensingErrorState, out dtAlfExpiredTime, ref _featureNumbers, new DeploymentHandler(OnDeploymentStateChanged), false);

				// QV is reset on every validation and set again only for an evaluation whose
				// expiry time has passed.
				QV = false;
				if (IsEvaluation() && dtAlfExpiredTime < DateTime.Now)
					QV = true;
				lockTaken = false;
				try
				{
					// The error state is written under WT, the same lock the deployment callback
					// and weak-event handler use.
					Monitor.Enter(WT, ref lockTaken);
					UT = LicensingErrorState;
				}
				finally
				{
					if (lockTaken)
						Monitor.Exit(WT);
				}
			}


		}

		private void OnDeploymentStateChanged(DeploymentInfo di)
		{
			// At start the tick count is recorded and VT is set to 21 until the end event reports
			// the real code.
			if (di.Type == DeploymentEventType.DeploymentStarted)
			{
				// Start deployment
				XT = true;
				YT = Environment.TickCount;
				VT = 21;
			}
			else if (di.Type == DeploymentEventType.DeploymentEnded)
			{
				// End deployment
				XT = false;

				VT = di.ErrorCode;

				// UT is replaced only while it holds 21, the same value VT takes at start; any
				// other stored error state is kept.
				if (UT == 21)
				{
					bool lockTaken = false;
					try
					{
						Monitor.Enter(WT, ref lockTaken);
						UT = di.ErrorCode;
					}
					finally
					{
						if (lockTaken)
							Monitor.Exit(WT);
					}
				}

				TriggerRedraw();
			}
			else
			{
				// Any event type other than start or end is rejected.
				throw new System.ArgumentException("Invalid deployment state.");
			}
		}

		private void TriggerRedraw()
		{
            if (this.Dispatcher != null)
		    {
                // BeginInvoke queues Invalidate on the control's dispatcher and returns without
                // waiting.
                this.Dispatcher.BeginInvoke(new Action(Invalidate), new Object[0]);
            } else {
                TriggerException(MessageSeverity.Warning, MessageType.DrawingOfImageFailed, "m_oControl.BeginInvoke", "Can not start chart repainting due destroyed control", new System.Diagnostics.StackTrace(1, false).ToString(), false, null);
            }
		}
		#endregion License checking
		internal void Invalidate()
		{
			// A negative VV means an unmatched EndUpdate, and no redraw is made.
			if (VV >= 0)
			{
				// Async updates go through DrawChart, which folds many requests into one queued
				// frame.
				if (GetUpdateType() == ChartUpdateTypes.Async)
				{
					DrawChart();
					return;
				}
				if (m_renderOptions != null && m_renderOptions.m_bThreadSafeUpdates)
				{
					// Invoke blocks the calling thread until AS has run on the dispatcher thread.
					this.Dispatcher.Invoke(AS, new Object[0]);
					return;
				}
				// Otherwise the chart is redrawn at once on the calling thread.
				DrawChart_Internal();
			}
		}

		private void DrawChartFromDealayedSystem(object sender, EventArgs e)
		{
			// The timer is stopped first so each arming gives one redraw.
			m_tDrawTimer.Stop();
			OU = false;

			Graph_2D_Redraw();
		}


		/// <summary>
		/// Packed chart rendering.
		/// </summary>
		private void DrawChart()
		{
			// While a frame is already queued, further calls return at once, so many invalidations
			// before the frame run produce one redraw.
			if (m_bInDelayedDraw)
				return;
			if (m_bWaitingForFrame)
				return;
			m_bWaitingForFrame = true;
			// The delegate is cached in EW so repeated requests don't allocate a new Action.
			if (EW == null)
			{
				EW = new Action(Graph_2D_Redraw);
			}

			Dispatcher.BeginInvoke(EW, m_priorityTimer, null);
		}

		#region Pixel alignment

		/// <summary>
		/// [DEBUG FEATURE]
		/// Returns the offset to pixel alignment.
		/// </summary>
		/// <returns>Offset value in pixels.</returns>
		public PointFloat PixelAlignmentOffset()
		{
			return m_pfPixelAlignmentOffset;
		}

		/// <summary>
		/// [DEBUG FEATURE]
		/// Returns the offset to pixel alignment.
		/// </summary>
		/// <param name="ReparseParent">Option to re-parse tree parents whenever offset is requested.</param>
		/// <returns>Offset value in pixels.</returns>
		public PointFloat CalculatePixelAlignmentOffset(Boolean ReparseParent = true)
		{
			Visual vis;
			// VAB is measured only while it is the current Content; otherwise the control itself
			// is used.
			if (VAB != null)
				if (VAB == Content)
					vis = VAB;
				else
					vis = this;
			else
				vis = this;

			//Find-Tree-Root
			if (ReparseParent || ZT == null)
			{
				Visual visParent = vis;
				while (true)
				{
					var tmpParent = VisualTreeHelper.GetParent(visParent) as Visual;
					if (tmpParent == null)
						break;
					visParent = tmpParent;
				}
				ZT = visParent;
			}

			//Control/tree is not placed yet.
			if (ZT == vis || ZT == null)
				return new PointFloat(Single.NaN, Single.NaN);

			var transform = vis.TransformToAncestor(ZT);

			var matrix = (transform as Transform).Value;
			// The offset is scaled by XU/YU and only the fractional part is kept: an OffsetX of
			// 10.25 with XU 1.5 gives 15.375 and so 0.375. C# % keeps the sign, so -2.25 gives
			// -0.25.
			PointFloat offset = new PointFloat((float)matrix.OffsetX * XU % 1.0F, (float)matrix.OffsetY * YU % 1.0F);
			return offset;
		}

		/// <summary>
		/// [DEBUG FEATURE]
		/// Returns true or false depending on whether the pixel alignment is as should.
		/// Note: Value is calculated only when requested.
		/// </summary>
		public bool IsPixelAlignmentOK()
		{
			PointFloat ofs = CalculatePixelAlignmentOffset(true);
			// NaN fails both comparisons, so a control not yet in a tree reports false.
			return Math.Abs(ofs.X) < 0.0001 && Math.Abs(ofs.Y) < 0.0001;
		}
		#endregion

		/// <summary>
		/// Packed chart draw function.
		/// </summary>
		internal void DrawChart_Internal()
		{
			Graph_2D_Redraw();
		}

		static String LicensingErrorDescription(AlfErrorLevel m_dlErrorStatus)
		{
			// Levels without a special text fall back to the enum member name.
			if (m_dlErrorStatus == AlfErrorLevel.AssemblyTooNew) return "AssemblyTooNew";
			if (m_dlErrorStatus == AlfErrorLevel.Debugger) return "Debugger";
			if (m_dlErrorStatus == AlfErrorLevel.Deactivated) return "Deactivated";
			if (m_dlErrorStatus == AlfErrorLevel.Designer) return "Designer";
			if (m_dlErrorStatus == AlfErrorLevel.FloatingFailed) return "FloatingFailed";
			if (m_dlErrorStatus == AlfErrorLevel.LicenseDataInvalid) return "LicenseDataInvalid";
			if (m_dlErrorStatus == AlfErrorLevel.MonkeyBusiness) return "MonkeyBusiness";
			if (m_dlErrorStatus == AlfErrorLevel.NotActivated) return "NotActivated";
			if (m_dlErrorStatus == AlfErrorLevel.NotActivatedToThisMachine) return "NotActivatedToThisMachine";
			if (m_dlErrorStatus == AlfErrorLevel.NoLicenseAvailable) return "NoLicenseAvailable";
			if (m_dlErrorStatus == AlfErrorLevel.DateExpired) return "DateExpired";
			if (m_dlErrorStatus == AlfErrorLevel.EvaluationExpired) return "Evaluation version expired!";
			if (m_dlErrorStatus == AlfErrorLevel.ArctionServerPingFailed) return "If the chart is commercially distributed, contact Arction Support.";
			if (m_dlErrorStatus == AlfErrorLevel.CustomerServerPingFailed) return "Contact your local system administrator.";
			// For a failed internet check, the text lists the endpoints and ports that must be
			// reachable, one per line.
			if (m_dlErrorStatus == AlfErrorLevel.InternetServerPingFailed) return "Contact your local system administrator." +
																								 Environment.NewLine + Environment.NewLine +
																								 "Please make sure that following connections are allowed from this machine to outside: " + Environment.NewLine + Environment.NewLine +
																								 	"\thttp://activation.vendor.example/ActivationServer, port 80, or, " + Environment.NewLine +
																									"\thttps://api.vendor.example, port 80, port 443, or," + Environment.NewLine + 
																									"\tIP 203.0.113.91, port 80 or 443.";
			return m_dlErrorStatus.ToString();
		}
		#region IWeakEventListener Members

		bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			CustomDataEventArgs cd = e as CustomDataEventArgs;
			//------------------------------------------------------
			// Lock Shared State for write
			//------------------------------------------------------
			bool lockTaken = false;
			try {
				Monitor.Enter(WT, ref lockTaken);
				// The state carried in Data1 replaces UT under WT before the license state is
				// applied.
				UT = cd.Data1;
			} finally {
				if (lockTaken) Monitor.Exit(WT);
			}
			// Applying the state is queued on the dispatcher; returning true tells the weak event
			// manager the event was handled.
			Dispatcher.BeginInvoke(new Action(ApplyLicenseState), new Object[0]);
			return true;
		}
		#endregion

		/// <summary>
		/// Calls to this method are kept only in builds that define DEBUG_CAM_LOCATION.
		/// </summary>
		[Conditional("DEBUG_CAM_LOCATION")]
		private void DebugCameraLocation()
		{
		}
	}
}
