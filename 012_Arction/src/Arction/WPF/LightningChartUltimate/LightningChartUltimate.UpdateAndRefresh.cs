/*
 * Drives the chart's rendering. BeginUpdate and EndUpdate keep a nesting counter and a halt state,
 * both guarded by m_lenderingHaltOrderedTimesLock, and these decide whether a render may start.
 * EndUpdate asks for a frame through InvokeRefresh and Refresh, which call ThreadedRenderMethod
 * either directly, through the Dispatcher, or on the thread pool. ThreadedRenderMethod checks the
 * license status, then takes one of two paths: GDI+ drawing for the XY view, or a Direct3D 9 frame
 * that is cleared, drawn, presented and checked for device loss. After the frame it releases the
 * renderer mutex, runs queued delegates and raises the completion events. BrushInsideRenderers
 * picks and draws a pixel shader for a fill, optionally through a stencil mask.
 */
namespace Arction.WPF.LightningChartUltimate
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Design;
    using System.IO;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Security;
    using System.Security.Permissions;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Interop;
    using System.Windows.Threading;
    using Arction.Licensing;

    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {
        private void InitializeView(ActiveView view)
        {
            // The view type is stored before the switch, so ThreadedRenderMethod sees it even if
            // the ActiveViewNode assignment throws.
            this.m_chartType = view;

            // Any exception from setting ActiveViewNode is swallowed so that InitializeD3D below
            // always runs.
            try
            {
                switch (this.m_chartType)
                {
                    case ActiveView.View3D:
                        this.ActiveViewNode = this.m_view3D;
                        break;

                    case ActiveView.ViewPie3D:
                        this.ActiveViewNode = this.m_viewPie3D;
                        break;

                    case ActiveView.ViewXY:
                        this.ActiveViewNode = this.m_view3D;
                        break;

                    case ActiveView.ViewPolar:
                        this.ActiveViewNode = this.m_view3D;
                        break;

                    default:
                        this.ActiveViewNode = this.m_view3D;
                        break;
                }
            }
            catch (Exception)
            {
            }

            this.InitializeD3D();
        }

        /// <summary>
        /// Disposes the previous options before replacing them. A new object gets this chart as
        /// owner of its sub nodes. A null value also clears the device render state through
        /// SetRenderState(null).
        /// </summary>
        private void RenderOptions_set(Views.RenderOptionsCommon value)
        {
            if (this.m_renderOptions != null)
            {
                this.m_renderOptions.Dispose();
            }

            this.m_renderOptions = value;

            if (this.m_renderOptions != null)
            {
                // Clearing this flag makes the next render apply these options to the device
                // instead of assuming earlier options are still in effect.
                this.m_renderOptions.m_bRenderOptionsAlreadySetToDevice = false;
                this.m_renderOptions.SetSubNodeOwners(this);
            }
            else
            {
                this.SetRenderState(null);
            }
        }
        /// <summary>
        /// Gets version information about the product.
        /// </summary>
        [Category("Chart"), Description("Version information about the product")]
        public string Version
        {
            get
            {
                // GetType gives the runtime type, so a derived class reports its own name and the
                // version of the assembly that defines it.
                Type t = this.GetType();
                Assembly asm = Assembly.GetAssembly(t);
                System.Version vers = asm.GetName().Version;
                // The format string comes from the resources and gets the type name as argument 0
                // and the version as argument 1.
                return string.Format(Res.GetString(ResSections.Properties, 0), t.Name, vers.ToString());
            }
        }

        /// <summary>
        /// Returns how many cores rendering may use. AllAvailableCores gives m_iProcessorCount.
        /// LimitedToSelectedCount gives the smaller of the processor count and the limit: 8 cores
        /// with a limit of 4 gives 4, and 2 cores with a limit of 4 gives 2. Any other setting
        /// gives 1. m_renderOptions must not be null.
        /// </summary>
        internal int MulticoreCount()
        {
            if (this.m_renderOptions.m_multicoreProcessing == MultiCoreProcessing.AllAvailableCores)
            {
                return this.m_iProcessorCount;
            }
            if (this.m_renderOptions.m_multicoreProcessing == MultiCoreProcessing.LimitedToSelectedCount)
            {
                if (this.m_iProcessorCount < this.m_renderOptions.m_iMultiCoreCountLimit)
                {
                    return this.m_iProcessorCount;
                }
                return this.m_renderOptions.m_iMultiCoreCountLimit;
            }
            return 1;
        }

        /// <summary>
        /// Returns the number of BeginUpdate calls not yet matched by EndUpdate. It is read without
        /// taking the lock.
        /// </summary>
        public int GetBeginUpdateCount()
        {
            return this.m_iRenderingHaltOrderedTimesCount;
        }

        /// <summary>
        /// Only the counter is reset and the halt state is left as it is. Any EndUpdate that
        /// follows drives the counter below zero and throws.
        /// </summary>
        public void ResetBeginUpdateCount()
        {
            lock (this.m_lenderingHaltOrderedTimesLock)
            {
                this.m_iRenderingHaltOrderedTimesCount = 0;
            }
        }
        /// <summary>
        /// Each call raises the nesting depth by one. While the depth is above zero,
        /// ThreadedRenderMethod returns without drawing. The state changes only from NoOrderYet, so
        /// a chart that has already rendered stays in its current state.
        /// </summary>
        public void BeginUpdate()
        {
            lock (this.m_lenderingHaltOrderedTimesLock)
            {
                if (this.m_renderingHaltState == RenderingHaltState.NoOrderYet)
                {
                    this.m_renderingHaltState = RenderingHaltState.BeginUpdateAlreadyCalled;
                }

                this.m_iRenderingHaltOrderedTimesCount++;
            }
        }
        /// <summary>
        /// Stops rendering until EndUpdate is called.
        /// </summary>
        /// <param name="wasRenderingEnabled">true if rendering was enabled before call to this method, otherwise false</param>
        public void BeginUpdate(out bool wasRenderingEnabled)
        {
            lock(this.m_lenderingHaltOrderedTimesLock)
            {
                // Reports true only when the state is RenderingStopped, meaning an earlier render
                // or EndUpdate has finished. A chart that was never rendered (NoOrderYet) reports
                // false.
                wasRenderingEnabled = this.m_renderingHaltState == RenderingHaltState.RenderingStopped;

                if (this.m_renderingHaltState == RenderingHaltState.NoOrderYet)
                {
                    this.m_renderingHaltState = RenderingHaltState.BeginUpdateAlreadyCalled;
                }

                this.m_iRenderingHaltOrderedTimesCount++;
            }
        }
        /// <summary>
        /// Lowers the depth. A first EndUpdate after the initial BeginUpdate moves the state to
        /// RenderingStopped, which unblocks rendering. With nested calls, Begin, Begin, End leaves
        /// depth 1. The refresh it asks for then returns early at the depth check, and only the
        /// second End actually draws.
        /// </summary>
        public void EndUpdate()
        {
            lock(this.m_lenderingHaltOrderedTimesLock)
            {
                this.m_iRenderingHaltOrderedTimesCount--;
                if (this.m_renderingHaltState == RenderingHaltState.BeginUpdateAlreadyCalled)
                {
                    this.m_renderingHaltState = RenderingHaltState.RenderingStopped;
                }
            }

            // The counter is checked after the lock is released and after the decrement, so on a
            // mismatch it stays negative when the exception is thrown.
            if (this.m_iRenderingHaltOrderedTimesCount < 0)
            {
                throw new ChartException(ErrorType.BeginUpdateEndUpdateCallCountMismatch, Res.GetString(ResSections.LightningChartUltimate, 24), DateTime.Now);
            }
			
			// A nonzero exit code means the last frame left the effect controller timer running.
			// In that case no refresh is requested here.
			if (this.m_lastRenderThreadExitCode == 0)
			{
				this.InvokeRefresh();
			}
        }
		/// <summary>
		/// Unlike EndUpdate(), this sets RenderingStopped whenever enableRefreshes is true,
		/// whatever the previous state. With false the state is untouched, so a chart still in
		/// BeginUpdateAlreadyCalled stays blocked even at depth 0, and no refresh is requested.
		/// </summary>
		public void EndUpdate(bool enableRefreshes)
        {
            lock(this.m_lenderingHaltOrderedTimesLock)
            {
                this.m_iRenderingHaltOrderedTimesCount--;
                if (enableRefreshes)
                {
                    this.m_renderingHaltState = RenderingHaltState.RenderingStopped;
                }
            }

            if (this.m_iRenderingHaltOrderedTimesCount < 0)
            {
                throw new ChartException(ErrorType.BeginUpdateEndUpdateCallCountMismatch, Res.GetString(ResSections.LightningChartUltimate, 24), DateTime.Now);
            }

			if (this.m_lastRenderThreadExitCode == 0)
			{
				if (enableRefreshes)
				{
					this.InvokeRefresh();
				}
			}
        }


        /// <summary>
        /// Drops m_g3dimage and invalidates the title's cached size and font height, with -1
        /// marking "not measured", so they are recomputed on the next layout.
        /// </summary>
        internal void BlockedInvalidationsEnd()
        {
            this.m_g3dimage = null;
            if (this.m_title != null)
            {
                this.m_title.m_sizeCached = RectangleF.Empty;
                this.m_title.m_fontHeightCached = -1;
            }
        }
        /// <summary>
        /// Draws a fixed set of shapes at hard-coded pixel positions: a 5×5 outline at (100,100),
        /// then filled 5×5 squares at alpha 120 of 255. Several squares use fractional or negative
        /// X (99.1 to 99.6, -0.3, 0.1, 0.6) or widths of 5.2 and 5.6.
        /// </summary>
        private void CreateSimpleQuad()
        {
            PointFloat[] vArr = new PointFloat[4];
            vArr[0] = new PointFloat(100f, 100f);
            vArr[1] = new PointFloat(100f, 105f);
            vArr[2] = new PointFloat(105f, 105f);
            vArr[3] = new PointFloat(105f, 100f);
            LineStyle style;
            // The line object is built only on the first call and cached in m_a3dlineSimple. Later
            // calls ignore vArr and style and render the cached line.
            if (this.m_a3dlineSimple == null)
            {
                style = new LineStyle(null);
                style.m_enumAntiAliasing = LineAntialias.None;
                style.m_color = Color.Purple;
                style.m_enumPattern = LinePattern.Solid;
                style.m_iPatternScale = 1;
                style.m_fWidth = 1f;
                this.m_a3dlineSimple = this.m_rd.New3DLineFast(vArr, false, style, true, false);
            }
            this.m_rd.Render3DLine(this.m_a3dlineSimple);
            float x = 110;
            float y = 100;
            this.m_rd.RenderRectangleWithColor(new RectangleF(x, y, 5f, 5f), Color.FromArgb(120, Color.Orange));
            this.m_rd.RenderRectangleWithColor(new RectangleF(99.5f, 109.5f, 5f, 5f), Color.FromArgb(120, Color.Red));
            this.m_rd.RenderRectangleWithColor(new RectangleF(100f, 130f, 5f, 5f), Color.FromArgb(120, Color.Red));
            this.m_rd.RenderRectangleWithColor(new RectangleF(99.6f, 140f, 5f, 5f), Color.FromArgb(120, Color.Red));
            this.m_rd.RenderRectangleWithColor(new RectangleF(99.5f, 150f, 5f, 5f), Color.FromArgb(120, Color.Red));
            this.m_rd.RenderRectangleWithColor(new RectangleF(99.4f, 160f, 5f, 5f), Color.FromArgb(120, Color.Red));
            this.m_rd.RenderRectangleWithColor(new RectangleF(99.1f, 170f, 5f, 5f), Color.FromArgb(120, Color.Red));
            this.m_rd.RenderRectangleWithColor(new RectangleF(0f, 180f, 5f, 5f), Color.FromArgb(120, Color.Red));
            this.m_rd.RenderRectangleWithColor(new RectangleF(0.1f, 190f, 5f, 5f), Color.FromArgb(120, Color.Red));
            this.m_rd.RenderRectangleWithColor(new RectangleF(0f, 200f, 5f, 5f), Color.FromArgb(120, Color.Red));
            this.m_rd.RenderRectangleWithColor(new RectangleF(0f, 210f, 5.2f, 5f), Color.FromArgb(120, Color.Red));
            this.m_rd.RenderRectangleWithColor(new RectangleF(0f, 220f, 5.6f, 5f), Color.FromArgb(120, Color.Red));
            this.m_rd.RenderRectangleWithColor(new RectangleF(-0.3f, 240f, 5f, 5f), Color.FromArgb(120, Color.Red));
            this.m_rd.RenderRectangleWithColor(new RectangleF(0.6f, 250f, 5f, 5f), Color.FromArgb(120, Color.Red));
        }

        private void CreateViewTextureRepresentation()
        {
			this.Refresh();
        }

        /// <summary>
        /// Computes and stores m_chartStatus. The license is validated only until it succeeds,
        /// because a non-null m_license skips validation. Before the control is loaded it returns
        /// No_Access_To_Renderer without touching the stored status. The licensing mark text is
        /// rebuilt only when the status changes, or on every call while the renderer is
        /// inaccessible.
        /// </summary>
        private ChartStatus DetermineChartStatus()
        {
            string strLicenseError = "";
            ChartStatus previousStatus = this.m_chartStatus;
            ChartStatus status = ChartStatus.No_Access_To_Renderer;

            if (this.m_license == null)
            {
                if (!this.IsLoaded)
                {
                    // Returning here skips the assignment at the end, so m_chartStatus keeps
                    // whatever value it had before.
                    return ChartStatus.No_Access_To_Renderer;
                }
				
				try
                {
                    // The sentinel text in m_strLicenseKey stands for "no key". It is passed to
                    // validation as an empty string, and an empty or null key is turned back into
                    // the sentinel after validation.
                    string strKeyTmp = this.m_strLicenseKey;
                    if (this.m_strLicenseKey == "LICENSE KEY NOT SET")
                    {
                        strKeyTmp = "";
                    }
					
					string strResourceName = "";
					strResourceName = this.m_strLicensePrefix + "lc.lic";
					byte[] data;
					// The embedded resource is named from m_strLicensePrefix plus a fixed suffix
					// and is read whole into a byte array, with its length cast to int.
					using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(strResourceName))
					{
						using (BinaryReader reader = new BinaryReader(stream))
						{
							data = reader.ReadBytes((int) reader.BaseStream.Length);
						}
					}
					
                    // Validation receives the runtime type, the key and whether a derived type is
                    // in use. A returned object is cached, so later calls skip this block.
                    this.m_license = LicenseChecker.Validate(this.GetType(), new LicenseInstance(this, strKeyTmp, this.IsDerivedTypeUsedAtRuntime()), data);
                    if (strKeyTmp == null || strKeyTmp.Length == 0)
                    {
                        this.m_strLicenseKey = "LICENSE KEY NOT SET";
                    }
                }
                catch (System.ComponentModel.LicenseException ex)
                {
                    // Only LicenseException is caught here. Its message is kept for the red mark
                    // text, and m_license stays null, so the next call tries again.
                    strLicenseError = ex.Message;
                }
            }
            if (this.m_license != null)
            {
                if (this.m_license.IsTrial)
                {
                    status = ChartStatus.NotLicensed_Trial;
                }
                else
                {
                    status = ChartStatus.Licensed;
                }
            }
            // The No_Access_To_Renderer case is rebuilt on every call even without a change, so
            // its text shows the latest error message.
            if ((status != previousStatus) || (status == ChartStatus.No_Access_To_Renderer))
            {
                if (status == ChartStatus.Licensed)
                {
                    this.m_licensingMarkText = null;
                }
                else if (status == ChartStatus.NotLicensed_Trial)
                {
                    // Trial mode gets a white mark at alpha 120. The inaccessible case gets an
                    // opaque red mark that also includes the license error message.
                    this.m_licensingMarkText = new LicensingMarkText(this,
                                                                              string.Format(Res.GetString(ResSections.LightningChartUltimate, 29), this.GetType().Name),
                                                                              Color.FromArgb(120, 255, 255, 255));
                }
                else
                {
                    this.m_licensingMarkText = new LicensingMarkText(this,
                                                                              string.Format(Res.GetString(ResSections.LightningChartUltimate, 30), this.GetType().Name, strLicenseError),
                                                                              Color.Red);

                }
            }
            this.m_chartStatus = status;
            return status;
        }
        internal void InvokeRefresh()
        {
			// With thread-safe updates the refresh is marshalled to the Dispatcher thread through
			// m_refreshDelegate. Dispatcher.Invoke blocks the caller until it finishes. Otherwise
			// Refresh runs on the calling thread.
			if (this.m_renderOptions != null && this.m_renderOptions.m_bThreadSafeUpdates)
			{
				this.Dispatcher.Invoke(this.m_refreshDelegate, new object[]{});
			} 
			else {
				this.Refresh();
			}
        }

		internal void InvokeAnyDelegate(Delegate method, params object[] args)
		{
			// Runs the delegate synchronously on the control's Dispatcher thread. The render path
			// uses this for D3DImage and mutex calls when it runs on a worker thread.
			this.Dispatcher.Invoke(method, args);
		}

        internal void Refresh()
        {
            // When multithreading has been detected, the frame is queued to the thread pool and
            // this call returns at once. ThreadedRenderMethod clears the flag at its end, so the
            // next Refresh renders synchronously unless the flag is set again.
            if (this.m_bMultithreadingDetected)
            {
                WaitCallback cb = new WaitCallback(this.ThreadPoolRenderCallback);
                ThreadPool.QueueUserWorkItem(cb);
            }
            else
            {
                this.ThreadedRenderMethod();
            }
        }
        /// <summary>
        /// Renders one frame. The XY view with GDI+ requested takes a separate path that skips the
        /// Direct3D device and the halt-state gate. The Direct3D path first checks, under the lock,
        /// device loss, pending updates, renders already in progress and device resets, then claims
        /// the frame. Next it clears, draws the active view and presents, and maps each present
        /// result to a device state. The common tail releases the mutex, runs queued delegates and
        /// raises UpdateCompleted and the after-rendering handler.
        /// </summary>
        private void ThreadedRenderMethod()
        {
            // GDI rendering is only read from the XY options. Without render options or XY options
            // it stays false.
            bool bGDIRendering = false;
            if (this.m_renderOptions != null)
            {
                if (this.m_renderOptions.m_renderOptionsViewXY != null)
                {
                    bGDIRendering = this.m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering;
                }
            }

            // The status is refreshed on every frame. The branches below read m_chartStatus rather
            // than the return value.
            this.DetermineChartStatus();
            // The GDI+ path needs an XY chart type, GDI rendering requested by the options or by
            // m_bTriggerGDIRender, an existing XY view, and an accessible renderer.
            if ((((this.m_chartType == ActiveView.ViewXY) && (bGDIRendering || this.m_bTriggerGDIRender)) && (this.m_viewXY != null)) && (this.m_chartStatus != ChartStatus.No_Access_To_Renderer))
            {
                if (this.m_viewXY.DerivedInstanceForSubNodes == null)
                {
                    this.m_viewXY.SetSubNodeOwners(this);
                }
                // The view margins are copied into m_rd before GDI+ drawing starts.
                this.m_rd.PixelsInMarginLeft = this.m_viewXY.m_iMarginLeft;
                this.m_rd.PixelsInMarginTop = this.m_viewXY.m_iMarginTop;
                this.m_rd.PixelsInMarginRight = this.m_viewXY.m_iMarginRight;
                this.m_rd.PixelsInMarginBottom = this.m_viewXY.m_iMarginBottom;
				
                // Without at least one X axis and one Y axis nothing is drawn. The halt state is
                // still reset, the trigger cleared and UpdateCompleted raised, so listeners see
                // the update finish.
                if ((this.m_viewXY.m_listXAxes == null) || (this.m_viewXY.m_listXAxes.Count < 1) || (this.m_viewXY.m_listYAxes == null) || (this.m_viewXY.m_listYAxes.Count < 1))
                {
                    this.m_bTriggerGDIRender = false;
                    lock (this.m_lenderingHaltOrderedTimesLock)
                    {
                        this.m_renderingHaltState = RenderingHaltState.RenderingStopped;
                    }
                    this.m_lastRenderThreadExitCode = 0;
                    if (this.m_bNotInDesignMode && this.UpdateCompleted != null)
                    {
                        this.UpdateCompleted();
                    }

                    return;
                }

                // The background defaults to opaque black ARGB when there is no background fill.
                this.m_fChartBackgroundColor = Color.Black.ToArgb();
                if (this.m_fillBackground != null)
                {
                    this.m_fChartBackgroundColor = this.m_fillBackground.m_color.ToArgb();
                }
				
                // The GDI option overrides m_drawingMethod with GDIPlusWhenRequired. Vector image
                // output therefore happens only when the option is off and the render was
                // triggered through m_bTriggerGDIRender.
                DrawingMethod drawingMethod = this.m_drawingMethod;
                if (bGDIRendering)
                {
                    drawingMethod = DrawingMethod.GDIPlusWhenRequired;
                }
                if (drawingMethod == DrawingMethod.GDIPlusVectorImages)
                {
                    // Storing must come before setting, because SetSizingToSVGRendering overwrites
                    // m_width and m_height. The finally block restores them.
                    this.StoreSizingBeforeSVGRendering();
                    this.SetSizingToSVGRendering();
                }
				
                // The GDI scene is reused unless the drawing method or the vector file path has
                // changed since it was built.
                if ((this.m_sceneGDIRendering == null) || (this.m_sceneGDIRendering.EnumDrawingMethod != drawingMethod) || (this.m_sceneGDIRendering.StrVectorImageFilePath != this.m_strVectorImageFileName))
                {
                    this.m_sceneGDIRendering = new SceneGDIRendering(this, drawingMethod, this.m_strVectorImageFileName);
                }
				
                try
                {	
                    if ((0 < this.m_viewXY.m_listIntensityGridSeries.Count) || (0 < this.m_viewXY.m_listIntensityMeshSeries.Count))
                    {
                        this.m_fChartBackgroundColor = this.m_fillBackground.m_color.ToArgb();
                    }
					
					this.GDIPlusRenderViewXY(this.m_sceneGDIRendering);
                }
                catch (Exception exception)
                {
                    if (exception is ChartException)
                    {
                        ChartException chartException = exception as ChartException;
                        // A CancelSVGRendering error ends the render as a normal stop. Listeners
                        // are notified through ChildPropertyChanged, the partly written file is
                        // deleted and the state is reset. The finally block still runs before the
                        // return. Every other exception is rethrown after finally.
                        if (chartException.m_enumErrorType == ErrorType.CancelSVGRendering)
                        {
                            this.ChildPropertyChanged(this, this, 0u, "");
                            if (File.Exists(this.m_strVectorImageFileName))
                            {
                                File.Delete(this.m_strVectorImageFileName);
                            }
                            lock (this.m_lenderingHaltOrderedTimesLock)
                            {
                                this.m_renderingHaltState = RenderingHaltState.RenderingStopped;
                            }
                            this.m_lastRenderThreadExitCode = 0;

                            return;
                        }
                        throw;
                    }
                    throw;
                }
                finally
                {
                    // The sizing is restored and the trigger cleared even when drawing throws, so
                    // the next Refresh uses the Direct3D path unless the options ask for GDI.
                    if (drawingMethod == DrawingMethod.GDIPlusVectorImages)
                    {
                        this.ResetSizingAfterSVGRendering();
                    }
					
                    this.m_bTriggerGDIRender = false;
                    lock (this.m_lenderingHaltOrderedTimesLock)
                    {
                        this.m_renderingHaltState = RenderingHaltState.RenderingStopped;
                    }
                    lock (this.m_lenderingHaltOrderedTimesLock)
                    {
                        this.m_renderingHaltState = RenderingHaltState.RenderingStopped;
                    }
                    if (this.m_bNotInDesignMode && this.UpdateCompleted != null)
                    {
                        this.UpdateCompleted();
                    }
                }

                // The GDI path always ends with exit code 0, so it never starts the effect timer.
                this.m_lastRenderThreadExitCode = 0;
                return;
            }
			
            // The checks below and the claim at the end share one lock, so two concurrent calls
            // cannot both pass the gate.
            lock (this.m_lenderingHaltOrderedTimesLock)
            {
                // While the device is lost, each call waits 10 ms and polls it. The frame is
                // dropped until the poll succeeds. If m_rd is null the state stays Lost and the
                // checks below continue.
                if (this.deviceState == DeviceState.Lost)
                {
                    System.Threading.Thread.Sleep(10);
                    if (this.m_rd != null)
                    {
                        SharpDX.Result result = this.m_rd.CheckDeviceState();
                        if (result != (SharpDX.Result)SharpDX.Direct3D9.ResultCode.Success)
                        {
                            // Continue rendering only when the device is operational again.
                            return;
                        }
                        else
                        {
                            this.deviceState = DeviceState.UpAndOperational;
                        }
                    }
                }
                // The frame is skipped when updates are pending (a first BeginUpdate not yet
                // ended, or depth above zero), when another render has claimed the frame or is
                // inside a scene, or when a reset failed. NoOrderYet is not in this list, so the
                // first render is allowed.
                if ((this.m_renderingHaltState == RenderingHaltState.BeginUpdateAlreadyCalled) || (this.m_renderingHaltState == RenderingHaltState.RenderingStartedExactlyAtThisTime) || (this.m_renderingHaltState == RenderingHaltState.BeginSceneCalled) || (this.deviceState == DeviceState.ResetFailed) || (0 < this.m_iRenderingHaltOrderedTimesCount))
                {
                    this.m_lastRenderThreadExitCode = 0;
                    return;
                }

                // A pending device type change is applied before any drawing, so this frame uses
                // the new device type.
                if (this.m_renderOptions != null && this.m_renderOptions.PreviousDeviceType != this.m_renderOptions.m_deviceType)
                {
                    this.ApplyDeviceTypeChange();
                }

                if (this.deviceState == DeviceState.Reseting)
                {
                    // During a reset no drawing is done. A 500 ms DispatcherTimer, created and
                    // wired once, is started if not already running, and its tick handler takes
                    // over the device recreation.
                    if (this.m_timerRenderDeviceRecreater == null)
                    {
                        this.m_timerRenderDeviceRecreater = new DispatcherTimer();
                        this.m_timerRenderDeviceRecreater.Interval = TimeSpan.FromMilliseconds(500.0);
                        this.m_timerRenderDeviceRecreater.Tick += new EventHandler(this.m_timerRenderDeviceRecreater_Tick);
                    }
                    if (!this.m_timerRenderDeviceRecreater.IsEnabled)
                    {
                        this.m_timerRenderDeviceRecreater.Start();
                    }
                    this.m_lastRenderThreadExitCode = 0;
                    return;
                }

                // Claiming the frame inside the same lock as the checks makes any concurrent call
                // return at the gate above.
                this.m_renderingHaltState = RenderingHaltState.RenderingStartedExactlyAtThisTime;
            }
			
            try
            {
                // Without a renderer or a device the view is destroyed, and the frame ends with
                // the state reset and UpdateCompleted raised.
                if (this.m_rd == null || this.m_rd.Device == null)
                {
                    this.DestroyView();
                    lock (this.m_lenderingHaltOrderedTimesLock)
                    {
                        this.m_renderingHaltState = RenderingHaltState.RenderingStopped;
                        this.m_lastRenderThreadExitCode = 0;
                    }

                    if (this.m_bNotInDesignMode && this.UpdateCompleted != null)
                    {
                        this.UpdateCompleted();
                    }

                    return;
                }

                if (this.m_d3dImageWPF != null)
                {
                    bool isFrontBufferAvailable = false;
                    // D3DImage is a WPF DispatcherObject and must be read on its own thread, so a
                    // worker thread reads IsFrontBufferAvailable through the Dispatcher.
                    if (this.m_bMultithreadingDetected)
                    {
                        Action<object> checkFrontBuffer = delegate(object state)
                        {
                            isFrontBufferAvailable = this.m_d3dImageWPF.IsFrontBufferAvailable;
                        };
                        this.InvokeAnyDelegate(checkFrontBuffer, new object[1]);
                    }
                    else
                    {
                        isFrontBufferAvailable = this.m_d3dImageWPF.IsFrontBufferAvailable;
                    }

                    // Without a front buffer the view is destroyed and the frame is abandoned.
                    // This exit resets the state without taking the lock and does not raise
                    // UpdateCompleted.
                    if (!isFrontBufferAvailable)
                    {
                        this.DestroyView();
                        this.m_renderingHaltState = RenderingHaltState.RenderingStopped;
                        this.m_lastRenderThreadExitCode = 0;
                        return;
                    }
                    // Setting one client makes the mutex branch below take the wait path.
                    this.m_rd.NumberOfClientsUsingRenderer = 1;
                }
                else
                {
                    lock (this.m_lenderingHaltOrderedTimesLock)
                    {
                        this.m_renderingHaltState = RenderingHaltState.RenderingStopped;
                        this.m_lastRenderThreadExitCode = 0;
                    }

                    if (this.m_bNotInDesignMode && this.UpdateCompleted != null)
                    {
                        this.UpdateCompleted();
                    }

                    return;
                }

                // The actual size is truncated to whole pixels. A zero or negative size, such as a
                // collapsed control, skips the frame.
                this.m_width = (int)this.ActualWidth;
                this.m_height = (int)this.ActualHeight;

                if (m_width <= 0 || m_height <= 0)
                {
                    this.m_lastRenderThreadExitCode = 0;
                    this.m_renderingHaltState = RenderingHaltState.RenderingStopped;
                    return;
                }

                // The size callback fires on every rendered frame with the current size, not only
                // when the size changes.
                if (this.m_chartSizeChanged != null)
                {
                    this.m_chartSizeChanged(this, (int)this.ActualWidth, (int)this.ActualHeight);
                }

                // A device that is not Direct3D9Ex is reported through SupportChecking, and
                // rendering carries on.
                if (!this.m_rd.UsingDirect3D9Ex)
                {
                    SupportChecking.InformFailedRequirement(SupportChecking.FailedRequirement.Direct3D9Ex);
                }

                if (this.m_bResettingD3DInDeviceResetted)
                {
                    this.m_bResettingD3DInDeviceResetted = false;
                }

                this.m_width_Rendering_Backup = this.m_width;
                this.m_height_Rendering_Backup = this.m_height;

                // The visible-thread mutex is waited on from the Dispatcher thread when rendering
                // runs on a worker thread. The release after the try block uses the same thread.
                if (this.m_rd.NumberOfClientsUsingRenderer > 0)
                {
                    if (this.m_bMultithreadingDetected)
                    {
                        Action<object> waitMutex = delegate(object state) { this.m_rd.WaitVisibleThreadMutex(); };
                        this.InvokeAnyDelegate(waitMutex, new object[1]);
                    }
                    else
                    {
                        this.m_rd.WaitVisibleThreadMutex();
                    }
                }
                else
                {
                    lock (this.m_lenderingHaltOrderedTimesLock)
                    {
                        this.m_renderingHaltState = RenderingHaltState.RenderingStopped;
                    }
                    return;
                }

                this.m_textureBeginedInEndSceneCalled = false;
				
				// Stencil and depth testing are turned off for the 2D chart pass. The back buffer
				// is then cleared to the background fill color, or to white when there is no fill.
				this.m_rd.Device.SetRenderState(SharpDX.Direct3D9.RenderState.StencilEnable, false);
				this.m_rd.Device.SetRenderState(SharpDX.Direct3D9.RenderState.ZEnable, false);
                this.m_rd.SwitchToViewSwitchPriority(true);
                if (this.m_fillBackground != null)
                {
                    this.m_rd.ClearBackBuffer(this.m_fillBackground.m_color);
                }
                else
                {
                    this.m_rd.ClearBackBuffer(Color.White);
                }


                // The exit code starts at 0 and becomes nonzero only when a ChartRenderingDone
                // handler stays valid.
                this.m_lastRenderThreadExitCode = 0;
                if (this.m_chartStatus != ChartStatus.No_Access_To_Renderer)
                {
                    // View content is drawn only when the renderer is accessible. Otherwise the
                    // frame holds just the cleared buffer and the additional warm-up drawing
                    // below.
                    if (this.m_chartType == ActiveView.View3D)
                    {
                        this.ActiveViewNode = this.m_view3D;
                        this.Render_Warmup();
                        this.m_rd.Device.SetRenderState<SharpDX.Direct3D9.ShadeMode>(SharpDX.Direct3D9.RenderState.ShadeMode, SharpDX.Direct3D9.ShadeMode.Gouraud);
                    }
                    else if (this.m_chartType == ActiveView.ViewXY)
                    {
                        this.Render_View_XY();
                    }
                    else if (this.m_chartType == ActiveView.ViewPolar)
                    {
                        this.Render_View_Polar();
                    }
                    else if (this.m_chartType == ActiveView.ViewPie3D)
                    {

                        this.ActiveViewNode = this.m_viewPie3D;
                        this.Render_ViewPie3D();
                    }


                    // The main scene is ended before scroll bars and the active view node are
                    // drawn, so those are drawn after the scene's content.
                    this.m_rd.EndScene(false);

                    foreach (ScrollBar bar in this.m_listScrollBars)
                    {
                        this.Render_UIElement_ScrollBar(bar);
                    }
                    if (this.m_chartType == ActiveView.View3D)
                    {
                        this.Render_ActiveViewNode(this.m_view3D);
                    }
                    else if (this.m_chartType == ActiveView.ViewXY)
                    {
                        this.Render_ActiveViewNode(this.m_viewXY);
                    }
                    else if (this.m_chartType == ActiveView.ViewPolar)
                    {
                        this.Render_ActiveViewNode(this.m_viewPolar);
                    }
                    else if (this.m_chartType == ActiveView.ViewPie3D)
                    {
                        this.Render_ActiveViewNode(this.m_viewPie3D);
                    }
                }

                if (this.m_chartRenderingDone != null)
                {
                    // The handler is checked against the milliseconds since rendering started. An
                    // invalid handler is disposed and dropped. A valid one raises the exit code,
                    // which starts the effect timer below and stops EndUpdate from requesting its
                    // own refresh.
                    if (!this.ChartRenderingDone_IsValidHandler(this.m_clock_ElapsedMilliseconds_At_Rendering_Start.ElapsedMilliseconds))
                    {
                        this.m_chartRenderingDone.Dispose();
                        this.m_chartRenderingDone = null;
                    }
                    else
                    {
                        this.m_lastRenderThreadExitCode++;
                    }
                }

                // In the trial and inaccessible states, Render_Warmup_Additional draws over the
                // frame before it is presented.
                if (this.m_chartStatus == ChartStatus.No_Access_To_Renderer || this.m_chartStatus == ChartStatus.NotLicensed_Trial)
                {
                    this.Render_Warmup_Additional();
                }

                if (this.m_lastRenderThreadExitCode == 0)
                {
                    this.m_effectControllerTimer.Stop();
                }
                else
                {
                    this.m_effectControllerTimer.Start();
                }

				// Present results map to device states. DeviceLost re-creates the device and
				// renders again. Failed and DriverInternalError destroy the view. DeviceHung also
				// marks the device Uninitialized. DeviceNotReady marks it Lost, which the next
				// call polls. ResetRequired prepares recreation at the current size, and the next
				// call starts the recreation timer. DeviceRemoved marks the device Recovering, or
				// Uninitialized when there is no renderer, and destroys the view.
				PresentResult presentResult = this.m_rd.PresentAfterSTESceneEnded();
				
                if (presentResult == PresentResult.DeviceLost)
                {
                    this.deviceState = DeviceState.Recovering;
                    this.m_iDeviceLostCount++;
                    // The counter is only cleared when it reaches 2. A first lost result
                    // re-creates the device and renders again, and if that render is also lost the
                    // counter hits 2 and the view is destroyed instead.
                    if (2 <= this.m_iDeviceLostCount)
                    {
                        this.m_iDeviceLostCount = 0;
                        this.DestroyView();
                    }
                    else
                    {
                        InitializeD3D();

                        this.m_rd.InitializeDeviceState(m_width, m_height);

                        this.deviceState = DeviceState.UpAndOperational;
						
                        lock (this.m_lenderingHaltOrderedTimesLock)
                        {
                            // Releasing this frame's claim is required, because otherwise the
                            // nested call would stop at the halt-state check and never draw.
                            if (this.m_renderingHaltState == RenderingHaltState.RenderingStartedExactlyAtThisTime)
                            {
                                this.m_renderingHaltState = RenderingHaltState.RenderingStopped;
                            }
                        }
                        // The nested call does the whole post-render sequence, so this call
                        // returns without repeating it.
                        this.ThreadedRenderMethod();
                        return;
                    }
                }
                else if (presentResult == PresentResult.Failed)
                {
                    this.DestroyView();
                }
                else if (presentResult == PresentResult.DriverInternalError)
                {
                    this.DestroyView();
                }
                else if (presentResult == PresentResult.DeviceHung)
                {
                    this.deviceState = DeviceState.Uninitialized;
                    this.DestroyView();
                }
                else if (presentResult == PresentResult.DeviceNotReady)
                {
                    this.deviceState = DeviceState.Lost;
                }
                else if (presentResult == PresentResult.ResetRequired)
                {
                    this.deviceState = DeviceState.Reseting;
                    this.PrepareDeviceRecreation(this.ActualWidth, this.ActualHeight);
                    this.deviceState = DeviceState.Reseting;
                    this.DestroyView();
                }
                else if (presentResult == PresentResult.DeviceRemoved)
                {
                    if (this.m_rd == null)
                    {
                        this.deviceState = DeviceState.Uninitialized;
                    }
                    else
                    {
                        this.deviceState = DeviceState.Recovering;
                    }
                    this.DestroyView();
                }
                else if (presentResult != PresentResult.Ok)
                {
					// Any other non-Ok result throws. The catch below logs it, and the post-render
					// steps still run.
					throw new Exception(Res.GetString(ResSections.LightningChartUltimate, 33));
                }
            }
            catch (Exception exception3)
            {
                // Exceptions are not rethrown. A null reference while the device is gone, and any
                // SharpDX exception, destroy the view. Everything else is logged through
                // LogTimered, and the post-render steps still run.
                if (exception3 is NullReferenceException)
                {
                    if (this.m_rd != null && this.m_rd.Device == null) 
                    {
                        this.DestroyView();
                    }
                    else
                    {
                        this.LogTimered(ErrorType.Unspecified, exception3.Source, exception3.Message, exception3.StackTrace, false);
                    }
                }
                else if (exception3 is SharpDX.SharpDXException)
                {
                    this.DestroyView();
                }
                else
                {
                    this.LogTimered(ErrorType.Unspecified, exception3.Source, exception3.Message, exception3.StackTrace, false);
                }
            }

            if (this.m_rd != null)
            {
                if (this.m_bMultithreadingDetected)
                {
                    Action<object> releaseMutex = delegate(object state) { this.m_rd.ReleaseVisibleThreadMutex(); };
                    this.InvokeAnyDelegate(releaseMutex, new object[1]);
                }
                else
                {
                    this.m_rd.ReleaseVisibleThreadMutex();
                }
            }

            // Clearing the flag makes the next Refresh render synchronously unless multithreading
            // is detected again.
            this.m_bMultithreadingDetected = false;

            // Delegates queued during rendering run synchronously on the Dispatcher in queue
            // order, and the list is then emptied.
            foreach (ThreadDelegateAndParameters parameters2 in this.m_listOfDelegatesToBeInvokedAfterRendering)
            {
                this.Dispatcher.Invoke(parameters2.Delegate, parameters2.Parameters);
            }
            this.m_listOfDelegatesToBeInvokedAfterRendering.Clear();

            if (this.m_bTimeredErrorPending)
            {
                this.m_bTimeredErrorPending = false;
                if (this.m_timerErrorPending == null)
                {
                    this.m_timerErrorPending = new DispatcherTimer();
                }
                // The handler is removed before it is added. Removing a handler that isn't
                // attached does nothing, so repeated renders never attach it twice to the reused
                // 1-second timer.
                this.m_timerErrorPending.Tick -= new EventHandler(this.m_timerErrorPending_Tick);
                this.m_timerErrorPending.Tick += new EventHandler(this.m_timerErrorPending_Tick);
                this.m_timerErrorPending.Interval = TimeSpan.FromMilliseconds(1000.0);
                this.m_timerErrorPending.Start();
            }

            lock (this.m_lenderingHaltOrderedTimesLock)
            {
                // Only this frame's own claim is released. Any other state set while rendering is
                // left for its owner.
                if (this.m_renderingHaltState == RenderingHaltState.RenderingStartedExactlyAtThisTime)
                {
                    this.m_renderingHaltState = RenderingHaltState.RenderingStopped;
                }
            }

            if (this.m_bNotInDesignMode && this.UpdateCompleted != null)
            {
                this.UpdateCompleted();
            }

            // The after-rendering handler gets the chart as its only argument.
            AfterRenderingHandler handler = this.m_afterRenderingHandler;
            object[] args = new object[1];
            args[0] = this;
            this.DirectInvoke(handler, args);
            // The last logged error is reported to LogAdded once, after which m_logOnceLogged
            // stops further reports until it is cleared.
            if (!this.m_logOnceLogged && (this.LogAdded != null))
            {
                this.LogAdded(this.m_lastLogErrorType, ChartTools.ErrorTypeToString(this.m_lastLogErrorType), this.m_lastLogTime, this, this.m_strLastMessage, this.m_strLastDetails);
                this.m_logOnceLogged = true;
            }
        }

        /// <summary>
        /// Replaces the pixel size with the configured vector image size. Margins are left alone
        /// here and are restored together with the size after rendering.
        /// </summary>
        private void SetSizingToSVGRendering()
        {
            this.m_width = this.m_sizeForSVG.Width;
            this.m_height = this.m_sizeForSVG.Height;
        }

        /// <summary>
        /// Saves the current size and the four XY margins. The Padding value is only used to hold
        /// the four margin integers until ResetSizingAfterSVGRendering.
        /// </summary>
        private void StoreSizingBeforeSVGRendering()
        {
            this.m_widthForSVG_storedValueForLater = this.m_width;
            this.m_heightForSVG_storedValueForLater = this.m_height;
            this.m_padding_storedValueForLater = new System.Windows.Forms.Padding(this.m_viewXY.m_iMarginLeft, this.m_viewXY.m_iMarginTop, this.m_viewXY.m_iMarginRight, this.m_viewXY.m_iMarginBottom);
        }

        private void ResetSizingAfterSVGRendering()
        {
            // Restores the size and margins saved by StoreSizingBeforeSVGRendering. If called
            // without a prior store, it writes back whatever values those fields last held.
            this.m_width = this.m_widthForSVG_storedValueForLater;
            this.m_height = this.m_heightForSVG_storedValueForLater;
            this.m_viewXY.m_iMarginLeft = this.m_padding_storedValueForLater.Left;
            this.m_viewXY.m_iMarginTop = this.m_padding_storedValueForLater.Top;
            this.m_viewXY.m_iMarginRight = this.m_padding_storedValueForLater.Right;
            this.m_viewXY.m_iMarginBottom = this.m_padding_storedValueForLater.Bottom;

			// return to neutral state
			if (this.m_directGraphicsSVG != null)
            {
                if (this.m_directGraphicsSVG.m_xGraphics != null)
                {
                    // Resetting the transform and clearing the clip makes the next vector render
                    // start from an identity transform with no clipping.
                    this.m_directGraphicsSVG.m_xGraphics.ResetTransform();
                }
                this.m_directGraphicsSVG.SetClip(RectangleF.Empty);
            }
        }
		 
        /// <summary>
        /// Disables presenting rendered frames.
        /// </summary>
        public void TweakDisablePresent()
        {
            this.m_bTweakPresentsDisabled = true;
        }

        /// <summary>
        /// Enables presenting rendered frames again.
        /// </summary>
        public void TweakEnablePresent()
        {
            this.m_bTweakPresentsDisabled = false;
        }


        /// <summary>
        /// Draws a fill inside rc with a pixel shader. center is a normalized offset within rc,
        /// where (0.5, 0.5) is the middle, and axisAngle is in degrees. With bStencil the stencil
        /// buffer is cleared first and a mask shader is set, white for shared fills and a radial
        /// one otherwise. Then the fill shader is built and drawn, and the stencil test is switched
        /// off at the end.
        /// </summary>
        internal void BrushInsideRenderers(RectangleF rc, PointFloat center,
            double axisAngle, Fill fill, bool bShared, bool bStencil)
        {
            FillShader pixelShader = null;
            float width = rc.Width;
            float height = rc.Height;

            if (bStencil)
            {
                // The point is the centre of rc, moved by the offset of center from 0.5 scaled to
                // rc and rotated by axisAngle, with Y subtracted because screen Y grows downward.
                // For rc 100×50 at (0,0), center (0.25, 0.5) and angle 0, the offset is (25, 0)
                // and pt = (75, 25). The (int) casts truncate the offset toward zero.
                PointFloat pt = new PointFloat(rc.X + rc.Width / 2.0f, rc.Y + rc.Height / 2.0f);

                PointFloat pt_temp =
                    new PointFloat((0.5f - center.X) * width, (center.Y - 0.5f) * height);
                PointFloat pt_temp_2 = ChartTools.Rotate(new PointFloat(pt_temp.X, pt_temp.Y), MathRoutines.DegreesAsRadians(axisAngle));

                pt.X += (int)pt_temp_2.X;
                pt.Y -= (int)pt_temp_2.Y;

                PointFloat ptCenter = new PointFloat(0.5f, 0.5f);

                if (bShared)
                {
                    // An axis-aligned, centred fill uses the rectangle overload. Any other angle
                    // or offset uses the overload that takes a point, a size and an angle.
                    if (axisAngle % 90 == 0 && center.X == 0.5 && center.Y == 0.5)
                    {
                        pixelShader = this.m_rd.Pixelsh_Solid(rc, axisAngle,
                         Color.White, Color.White);
                    }
                    else
                    {
                        pixelShader = this.m_rd.Pixelsh_Solid(ptCenter, pt, width, height,
                            (float)axisAngle, Color.White, Color.White);
                    }
                }
                else
                {
                    // A non-shared mask is radial and sized from the smaller side of rc.
                    float fMinDimension = width < height ? width : height;

                    if (fill.m_enumGradientFillType == GradientFill.RadialStretched)
                    {
                        // Scaling by √2 and adding 1 lets the rectangle's corners fit inside the
                        // stretched radial: 100 becomes about 142.4.
                        width = (float)(width * Math.Sqrt(2.0d)) + 1.0f;
                        height = (float)(height * Math.Sqrt(2.0d)) + 1.0f;

                        pixelShader = this.m_rd.Pixelsh_Rect(pt, 0.0,
                            2.0 * Math.PI, MathRoutines.DegreesAsRadians(axisAngle),
                            width, height, fill.m_color, fill.m_colorGradient, fMinDimension);
                    }
                    else
                    {
                        PointFloat[] vectors = null;
                        RectangleF rcInUse = new RectangleF();

                        pixelShader = this.m_rd.Pixelsh_Circ(pt, 0.0, 2.0 * Math.PI,
                            0.0, 0.0, fMinDimension / 2.0f,
                            fill.m_color, fill.m_colorGradient, fMinDimension / 2.0f + 1.0f,
                            ref vectors, ref rcInUse);
                    }
                }

                // Only the stencil buffer is cleared, so the colour already in the back buffer is
                // kept under the mask.
                this.m_rd.Device.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, this.m_iChartBackgroundColor, 1.0f, 0);
                this.m_rd.PS_Set(pixelShader);
            }

            pixelShader = null;
            float fWidth = rc.Width;
            float fHeight = rc.Height;

            width = rc.Width;
            height = rc.Height;

            float fGradientWidth = fWidth;
            float fGradientHeight = fHeight;

            PointFloat ptCircleCenter = new PointFloat(rc.X + fGradientWidth / 2.0f, rc.Y + fGradientHeight / 2.0f);

            // C#'s % keeps the sign, so a direction of -30 stays -30 here. totAngle adds the axis
            // angle, also reduced modulo 360.
            double angle = fill.m_dGradientDirection % 360.0;

            double totAngle = ((axisAngle % 360.0) + angle) % 360.0;

            // For shared or non-square fills, the gradient area is grown to the bounding box of
            // the rotated rectangle. The angle is moved into [0, 360) and folded into 0–90°, with
            // width and height swapped in the second and fourth quadrants. For 100×50 at 30° the
            // box is ceil(86.6+25)=112 by ceil(50+43.3)=94. At 120° the sides are swapped first,
            // giving 94 by 112.
            if (bShared || rc.Width != rc.Height)
            {
                if (angle < 0.0)
                {
                    angle += 360.0;
                }

                float tmp;
                if (angle <= 90.0)
                {
                }
                else if (angle <= 180.0)
                {
                    tmp = fHeight;
                    fHeight = fWidth;
                    fWidth = tmp;
                    angle -= 90.0;
                }
                else if (angle <= 270.0)
                {
                    angle -= 180.0;
                }
                else
                {
                    tmp = fHeight;
                    fHeight = fWidth;
                    fWidth = tmp;
                    angle -= 270.0;
                }

                angle = MathRoutines.DegreesAsRadians(angle);
                double sa = Math.Sin(angle), ca = Math.Cos(angle);

                fGradientWidth = (int)Math.Ceiling(fWidth * ca + fHeight * sa);
                fGradientHeight = (int)Math.Ceiling(fWidth * sa + fHeight * ca);
            }
            else
            {
                angle = MathRoutines.DegreesAsRadians(angle);
            }

            switch (fill.m_enumGradientFillType)
            {
                case GradientFill.Linear:
                case GradientFill.Radial:
                case GradientFill.RadialStretched:
                case GradientFill.Cylindrical:
                    // The gradient centre is moved by the same rotated offset as the stencil
                    // point. center is then reset to (0.5, 0.5), because the shaders receive the
                    // moved absolute centre.
                    PointFloat pt_temp = new PointFloat((0.5f - center.X) * width, (center.Y - 0.5f) * height);
                    PointFloat pt_temp_2 = ChartTools.Rotate(new PointFloat(pt_temp.X, pt_temp.Y), MathRoutines.DegreesAsRadians(axisAngle));
                    ptCircleCenter.X += (int)pt_temp_2.X;
                    ptCircleCenter.Y -= (int)pt_temp_2.Y;

                    center.X = 0.5f;
                    center.Y = 0.5f;


                    if (fill.m_enumGradientFillType == GradientFill.Cylindrical)
                    {
                        // The cylindrical shader gets the gradient colour on both sides of the
                        // main colour, and the rotated bounding size with the total angle.
                        pixelShader = this.m_rd.Pixelsh_Cyl(center, ptCircleCenter, fGradientWidth, fGradientHeight, (float)totAngle,
                            fill.m_colorGradient, fill.m_color, fill.m_colorGradient);
                    }
                    else if (fill.m_enumGradientFillType == GradientFill.Linear)
                    {
                        // The linear gradient is given 2 extra pixels in each direction around the
                        // rotated bounding size.
                        pixelShader = this.m_rd.Pixelsh_Solid(center, ptCircleCenter, fGradientWidth + 2.0f, fGradientHeight + 2.0f, (float)totAngle,
                             fill.m_color, fill.m_colorGradient);
                    }
                    else
                    {
                        // A radial radius normally comes from the smaller side of rc. Shared fills
                        // use the diagonal plus 2 so the circle covers the whole rectangle: 30×40
                        // gives 52.
                        float fMinDimension = width < height ? width : height;
                        if (bShared)
                        {
                            fMinDimension = (int)Math.Sqrt(width * width + height * height) + 2;
                        }

                        if (fill.m_enumGradientFillType == GradientFill.RadialStretched)
                        {
                            width = (int)(width * Math.Sqrt(2.0d)) + 1;
                            height = (int)(height * Math.Sqrt(2.0d)) + 1;

                            pixelShader = this.m_rd.Pixelsh_Rect(ptCircleCenter, 0.0,
                                2.0 * Math.PI, MathRoutines.DegreesAsRadians(axisAngle),
                                width, height, fill.m_color, fill.m_colorGradient, fMinDimension);

                        }
                        else
                        {
                            PointFloat[] vectors = null;
                            RectangleF rcInUse = new RectangleF();

                            pixelShader = this.m_rd.Pixelsh_Circ(ptCircleCenter, 0.0, 2.0 * Math.PI,
                                0.0, 0.0, fMinDimension / 2.0f,
                                fill.m_color, fill.m_colorGradient, fMinDimension / 2.0f + 1.0f,
                                ref vectors, ref rcInUse);
                        }
                    }
                    break;

                case GradientFill.Solid:
                    // Solid fills do not reach the reset in the gradient case above, so this check
                    // uses the caller's center. Only an axis-aligned fill with center exactly
                    // (0.5, 0.5) uses the rectangle overload.
                    if (axisAngle % 90 == 0 && center.X == 0.5 && center.Y == 0.5)
                    {
                        pixelShader = this.m_rd.Pixelsh_Solid(rc, axisAngle,
                            fill.m_color, fill.m_color);
                    }
                    else
                    {
                        pixelShader = this.m_rd.Pixelsh_Solid(center, ptCircleCenter, width + 2.0f, height + 2.0f,
                            (float)axisAngle, fill.m_color, fill.m_color);
                    }
                    break;
            }
            // The shader stays null for fill types the switch does not handle, and nothing is
            // drawn for them.
            if (pixelShader != null)
            {
                this.m_rd.Render3DLine(pixelShader);
            }
            // When a mask was used, the stencil test is switched off after the fill so later
            // drawing is not clipped by it.
            if (bStencil)
            {
                this.m_rd.Device.SetRenderState(SharpDX.Direct3D9.RenderState.StencilEnable, false);
            }
        }
    }


}
