/*
 * Prepares and draws the line, high-low and stock series assigned to an X axis, for both polar and
 * Cartesian views. The polar, high-low and stock paths gather the series, split the list into
 * index ranges with ChartTools.DivideArrayForThreads and hand each range to a worker, either a
 * dedicated thread or a thread-pool item. The caller blocks until every range is done. The
 * Cartesian path filters the series, optionally creates a palette effect on m_rd.HC, and draws
 * each series' error bars, line, points and fill. Depending on the enhanced anti-aliasing option
 * it draws either straight to the current target or to a cached offscreen target that is then
 * copied back through the "AntiAliasingPP" technique.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Media;
using System.ComponentModel.Design;
using System.Windows.Controls;
using System.Drawing.Design;
using System.Windows;
using System.Drawing;
using System.Threading;
using SharpDX.Direct3D9;

namespace Arction.WPF.LightningChartUltimate
{	
	public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, IChartNode
	{
		#region Private methods

        #region Polar section

		/// <summary>
		/// Collects the line series of axisX that should be processed and runs them through the
		/// multi-threaded polar processing below; nothing happens without a render device or for
		/// passes other than 0 and 1.
		/// </summary>
		void RenderLineSeriesForAxisXPolar(Axes.AxisX axisX, double fScreenCenterX, double fScreenCenterY, int iRenderPass, double fScale, int assignXAxisIndex)
		{
			if (m_rd == null)
				return;
			// Only render passes 0 and 1 exist; any other value returns before series are
			// gathered.
			if (iRenderPass < 0 || iRenderPass > 1) {
				return;
			}
			IList<SeriesXY.PointLineSeriesBase> lineSeries = m_viewXY.GetLineSeriesOfAxisX(axisX);

			//Get all visible series and refresh internal data
			List<SeriesXY.PointLineSeriesBase> theSeries = new List<SeriesXY.PointLineSeriesBase>();
			// A series is kept when it is visible and APB() holds, or when PNC accepts it. Owners
			// are reset for every series whose A or B is null, including series that are not kept.
			foreach (SeriesXY.PointLineSeriesBase serie in lineSeries)
			{
				if ((serie.m_bVisible && serie.APB()) || PNC(serie))
				{
					theSeries.Add(serie);
				}
				if (serie.A == null || serie.B == null)
				{
					serie.SetSubNodeOwners(m_viewXY);
				}
			}

			RenderLineSeriesForAxisXInternalPolar(theSeries, assignXAxisIndex, fScale, iRenderPass, fScreenCenterX, fScreenCenterY);
		}

		private void RenderLineSeriesForAxisXInternalPolar(List<SeriesXY.PointLineSeriesBase> theSeries, int assignXAxisIndex, double fScale, int iRenderPass, double fScreenCenterX, double fScreenCenterY)
		{
			// An empty list returns before any thread or event is created.
			if (theSeries.Count == 0) {
				//nothing there
				return;
			}
			int numCPUs = HWC();
			// With a single CPU the whole list is one range handled on the calling thread; K keeps
			// its default, so no event is signalled.
			if (numCPUs == 1) {
				MC ti = default(MC);
				ti.A = theSeries;
				ti.B = 0;
				ti.C = theSeries.Count;
				ti.J = assignXAxisIndex;
				ti.I = fScale;
				ti.F = iRenderPass;
				ti.H = fScreenCenterY;
				ti.G = fScreenCenterX;
				ProcessLineSeriesRange(ti);
				return;
			}

			//process Line series in own threads
			ArrayProcessThreadInfo[] threadsProcessingInfo = ChartTools.DivideArrayForThreads(theSeries.Count, numCPUs);
			// One worker per range returned by DivideArrayForThreads, so the worker count can
			// differ from numCPUs.
			int numThreads = threadsProcessingInfo.Length;
			MC[] processInfos = new MC[numThreads];
			Thread[] processThreads = new Thread[numThreads];

			bool useThreadPool = m_renderOptions.m_bUseThreadPool;
			ManualResetEvent[] doneEvents = null;
			Thread manualResetEventJoinerThread = null;
			// WaitHandle.WaitAll on several handles is not supported on an STA thread, so the wait
			// runs on a separate MTA thread and the caller only joins that thread.
			if (useThreadPool) {
				//use thread pool -> we should use ManualResetEvents to track when the tasks are being ready, we use threads to wait for the ManualResetEvent objects
				doneEvents = new ManualResetEvent[numThreads];
				for (int i = 0; i < numThreads; i++)
					doneEvents[i] = new ManualResetEvent(false);
				manualResetEventJoinerThread = new Thread(new ParameterizedThreadStart(WaitAllDoneEvents));
				manualResetEventJoinerThread.Name = "PS";
				manualResetEventJoinerThread.SetApartmentState(ApartmentState.MTA);
				manualResetEventJoinerThread.Start(doneEvents);
			}

			// Each worker receives the same series list and render parameters but its own start
			// index and count, so ranges never overlap.
			for (int i = 0; i < numThreads; i++)
			{
				MC info = new MC();
				info.A = theSeries;
				info.B = threadsProcessingInfo[i].StartIndex;
				info.C = threadsProcessingInfo[i].Count;
				info.J = assignXAxisIndex;
				info.I = fScale;
				info.F = iRenderPass;
				info.H = fScreenCenterY;
				info.G = fScreenCenterX;
				processInfos[i] = info;

				if (useThreadPool)
				{
					// The pool item sets this event when its range is finished, which releases the
					// waiter thread once all events are set.
					info.K = doneEvents[i];
					ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessLineSeriesRange), info);
				}
				else
				{
					info.K = null;
					//start own thread
					ParameterizedThreadStart pts = new ParameterizedThreadStart(ProcessLineSeriesRange);
					Thread processThread = new Thread(pts);
					processThread.Name = "PS";
					processThreads[i] = processThread;
					processThread.Start(info);
				}
			}

			//wait all threads
			if (useThreadPool)
			{
				// Blocks the caller until the waiter thread has seen every done event, so all
				// ranges are processed when the method returns.
				manualResetEventJoinerThread.Join();
			}
			else
			{
				for (int i = 0; i < numThreads; i++)
					processThreads[i].Join();
			}
		}

		/// <summary>
		/// Processes a range of line series in a worker thread.
		/// </summary>
		private void ProcessLineSeriesRange(object processInfoObject)
		{
			// Walks indices B to B + C - 1; for example B = 3 and C = 2 handles series 3 and 4 and
			// then stops.
			MC processInfo = (MC)processInfoObject;
			int iRenderPass = processInfo.F;
			for (int i = processInfo.B; i < processInfo.B + processInfo.C; i++)
			{
				SeriesXY.PointLineSeriesBase serie = processInfo.A[i];
				ZNC(serie, iRenderPass, processInfo.G, processInfo.H, processInfo.I, processInfo.J);
			}
			// Runs after the range loop on whichever thread processed it, once per range.
			if (m_rd != null)
				m_rd.DG(false);
			// Null in the single-CPU and dedicated-thread modes, where completion is observed
			// through Join or a direct call instead.
			if (processInfo.K != null)
				processInfo.K.Set();
		}

		/// <summary>
		/// Waits until all given events are set.
		/// </summary>
		private void WaitAllDoneEvents(object doneEventsObject)
		{
			// Runs on the MTA waiter thread and returns only when every event in the array has
			// been set.
			ManualResetEvent[] doneEvents = doneEventsObject as ManualResetEvent[];
			WaitHandle.WaitAll(doneEvents);
		}

		/// <summary>
		/// Set palette step values to effect
		/// </summary>
		/// <param name="axisY">Y axis used to convert the step values to coordinates</param>
		/// <param name="palette">Value range palette values to set as effect values</param>
		/// <param name="halveAlpha">True if the alpha of the step colors should be halved</param>
		void SetPolarPaletteSteps(Axes.AxisY axisY, ValueRangePalette palette, bool halveAlpha)
		{
			// The step list is refreshed through SHD whenever its count no longer matches
			// m_listSteps, so the loop below reads an up-to-date count.
			if (palette.BJB.Count != palette.m_listSteps.Count)
				palette.SHD();

			int paletteSteps = palette.BJB.Count;
			for (int s = 0; s < paletteSteps; s++)
			{
				// Effect variable names carry the step index, for example step 2 writes
				// "gvColorMax2.x" and "gvColor2.x".
				string si = s.ToString();
				float valueCoord = axisY.ValueToCoord(palette.BJB[s].m_dMaxValue);
				string effectValueMax = "gvColorMax" + si + ".x";
				// The Y screen coordinate of the step's upper value is truncated to an int before
				// it is stored.
				m_rd.HC.SetValue(effectValueMax, (int)valueCoord);

				System.Drawing.Color is64 = palette.BJB[s].m_color;
				// Integer division halves the alpha, for example 255 becomes 127 while R, G and B
				// stay unchanged.
				if (halveAlpha)
					//halve the steps alphas
					is64 = System.Drawing.Color.FromArgb(is64.A / 2, (int)is64.R, (int)is64.G, (int)is64.B);

				SharpDX.Color4 i64 = new SharpDX.Color4(is64);

				string valueName = "gvColor" + si + ".x";
				m_rd.HC.SetValue<SharpDX.Color4>(valueName, i64);
			}

			// The shader receives the step count last, matching the number of step slots written
			// above.
			m_rd.HC.SetValue("gvPaletteSteps.x", paletteSteps);
		}

        #endregion				

        #region Cartesian section

		/// <summary>
		/// Renders the lines, points, error bars and fills of the line series.
		/// </summary>
		private void RenderLineSeriesForAxisXInternal(List<SeriesXY.PointLineSeriesBase> theSeries, int iRenderPass, Axes.AxisX axisX, double fScreenCenterX, double fScreenCenterY, bool forceRender, int assignXAxisIndex)
		{
			// Pass 0 clips to the X axis CS rectangle and every other pass to DS.
			RectangleF rectScreenClip;
			if (iRenderPass == 0)
				rectScreenClip = axisX.CS;
			else
				rectScreenClip = axisX.DS;
			// First pass finds the largest palette step count among all series and whether any
			// series actually uses a palette with steps.
			int maxMarkerInstancesPerLineAutomaticCalc = 0;
			bool graphPhysicalPointsFound = false;
			foreach (SeriesXY.PointLineSeriesBase iSerie in theSeries)
			{
				if (iSerie.m_palette.BJB == null || iSerie.m_palette.m_listSteps.Count != iSerie.m_palette.BJB.Count)
					iSerie.m_palette.SHD();
				if (maxMarkerInstancesPerLineAutomaticCalc < iSerie.m_palette.BJB.Count)
					maxMarkerInstancesPerLineAutomaticCalc = iSerie.m_palette.BJB.Count;

				graphPhysicalPointsFound = graphPhysicalPointsFound || (iSerie.m_bUsePalette && iSerie.m_palette != null && 0 < iSerie.m_palette.m_listSteps.Count);
			}

			// A palette effect is created only when some series needs it, sized by the largest
			// step count; if creation fails nothing at all is drawn.
			if (graphPhysicalPointsFound)
			{
				m_rd.HC = m_rd.CG((global::A.JJ.h)16, new int[] { maxMarkerInstancesPerLineAutomaticCalc });
				if (m_rd.HC == null)
					return;
				m_rd.HC.Technique = global::A.DK.B(20788);
			}

			// Layered is assumed when the view has no axis layout object.
			YAxesLayout enumYAxesLayout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
				enumYAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

			// Passes the negation of FC.
			m_rd.DG(!m_rd.FC);

			//Render line series
			foreach (SeriesXY.PointLineSeriesBase lineSerie in theSeries)
			{
				// Series without a valid X or Y axis index are skipped.
				if (lineSerie.m_iAssignXAxisIndex < 0 || lineSerie.m_iAssignYAxisIndex < 0) {
					continue;
				}
				//render series
				Axes.AxisY axisY = lineSerie.JB;
				// JB is used when set; otherwise the Y axis is looked up by index, and an index
				// beyond the list skips the series.
				if (axisY == null)
				{
					if (lineSerie.m_iAssignYAxisIndex >= m_viewXY.m_listYAxes.Count)
						continue;
					axisY = m_viewXY.m_listYAxes[lineSerie.m_iAssignYAxisIndex];
				}
				// Series whose IB is null are skipped before any state is changed.
				if (lineSerie.IB == null) {
					//no render args calculated -> skip drawing
					continue;
				}

				float graphSegment_Top, graphSegment_Height;
				axisY.GetGraphSegmentTopAndHeight(out graphSegment_Top, out graphSegment_Height);

				// Series with LF set are skipped entirely, including the MPC call and the fill
				// cleanup.
				if (!lineSerie.LF)
				{
					// Same test as the first loop, so HC exists whenever bPalette is true.
					bool bPalette = (lineSerie.m_bUsePalette && lineSerie.m_palette != null && 0 < lineSerie.m_palette.m_listSteps.Count);
					if (bPalette)
					{
						m_rd.HC.Begin();
						//Set palette
						SetPalette(axisY, lineSerie.m_palette);
					}

					//set general states
					m_rd.DG(lineSerie.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);

					// In stacked or segmented layouts the clip becomes the graph's horizontal
					// extent over this axis' vertical segment, intersected with the pass clip; in
					// any other case the pass clip alone is used.
					if (lineSerie.m_bLimitYToStackSegment)
					{
						//limit line stroke sizes also to stack segment area
						if (enumYAxesLayout == YAxesLayout.Stacked || enumYAxesLayout == YAxesLayout.Segmented)
						{
							RectangleF intersectRegion = new RectangleF(m_viewXY.DFB.Left, graphSegment_Top, m_viewXY.DFB.Width, graphSegment_Height);
							intersectRegion.Intersect(rectScreenClip);
							m_rd.SG(intersectRegion);
						}
						else
							m_rd.SG(rectScreenClip);
					}
					else
						m_rd.SG(rectScreenClip);

					// When UE is set, the stencil is cleared before the fill preparation, and WG
					// is called after the series has been drawn.
					if (lineSerie.UE != null)
					{
						//prepare fill
						m_rd.TD.Clear(ClearFlags.Stencil, DBB, 1.0f, 0);
						m_rd.UG(KW);
						global::A.XI brushArea = HLC(lineSerie, fScreenCenterX, fScreenCenterY, graphSegment_Top, graphSegment_Height);
						m_rd.VG(brushArea);
					}

					// Only PointLineSeries and FreeformPointLineSeries can show error bars; they
					// are drawn when either the X or the Y error flag is set.
					bool lineSeriesAsErrorBars = false;
					if (lineSerie is SeriesXY.PointLineSeries)
					{
						SeriesXY.PointLineSeries lineSeries = (lineSerie as SeriesXY.PointLineSeries);
						lineSeriesAsErrorBars = lineSeries.m_errorBarSettings.m_bShowXError || lineSeries.m_errorBarSettings.m_bShowYError;
					}
					else if (lineSerie is SeriesXY.FreeformPointLineSeries)
					{
						SeriesXY.FreeformPointLineSeries freeformLineseries = (lineSerie as SeriesXY.FreeformPointLineSeries);
						lineSeriesAsErrorBars = freeformLineseries.m_errorBarSettings.m_bShowXError || freeformLineseries.m_errorBarSettings.m_bShowYError;
					}

					// Error bars and the line are drawn inside the palette pass; points below are
					// drawn after it ends, so they do not go through the palette effect.
					if (bPalette)
					{
						m_rd.HC.BeginPass(0);
					}

					//draw error bars
					if (lineSeriesAsErrorBars)
						QOC(lineSerie, iRenderPass, 0f, false);

					//draw the line
					if (lineSerie.m_bVisible || forceRender) {
						if (lineSerie.m_bLineVisible)
						{
							// Pass 0 in scrolling mode draws the first buffer of OF directly.
							// Other modes also draw OF[0], using KK together with CG and DG when
							// CG is set.
							if (iRenderPass == 0)
							{
								if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
								{
									//Draw single series
									if (lineSerie.OF.Count > 0)
										m_rd.WI(lineSerie.OF[0]);
								}
								else
								{
									global::A.XI curVBuf;
									curVBuf = null;
									if (lineSerie.OF.Count > 0)
										curVBuf = lineSerie.OF[0];
									if (curVBuf != null)
									{
										if (lineSerie.CG != null)
											m_rd.KK((SharpDX.Direct3D9.VertexBuffer)lineSerie.CG, curVBuf, lineSerie.DG);
										else
											m_rd.WI(curVBuf);
									}
								}
							}
							else
							{
								// Pass 1 draws the first PF buffer instead.
								if (lineSerie.PF.Count > 0) // eg secondary pass
									m_rd.WI(lineSerie.PF[0]);
							}
						}
					}
					if (bPalette)
					{
						m_rd.HC.EndPass();
						m_rd.HC.End();
					}

					if (lineSerie.m_bVisible || forceRender) 
					{
						//draw the points
						if (lineSerie.m_bPointsVisible)
						{
							// When AG is set, points are drawn as one bitmap covering the
							// intersection of the pass clip and DFB, whose top-left corner is
							// stored in BG.
							if (lineSerie.AG != null)
							{
								float xOffset = 0f;
								float yOffset = 0f;
								System.Drawing.Rectangle iRect;
								if (iRenderPass == 0)
									iRect = System.Drawing.Rectangle.Intersect(axisX.CS, m_viewXY.DFB);
								else
									iRect = System.Drawing.Rectangle.Intersect(axisX.DS, m_viewXY.DFB);

								lineSerie.BG = new PointFloat(iRect.X, iRect.Y);

								m_rd.VH(new PointFloat(xOffset, yOffset), new PointFloat(iRect.X, iRect.Y), new SizeFloat((float)iRect.Width, (float)iRect.Height), lineSerie.AG, BitmapFillLayout.Center,
								        iRect.Width, iRect.Height, System.Drawing.Color.White, 0d, 0f);
							}
							else
							{
								// Otherwise the point style's anti-aliasing flag is passed and the
								// first SF buffer (pass 0) or TF buffer (pass 1) is drawn.
								m_rd.DG(lineSerie.m_pointStyle.m_bAntialiasing);

								//Render points (aka sprites).
								if (iRenderPass == 0)
								{
									if (lineSerie.SF.Count > 0)
										m_rd.WI(lineSerie.SF[0]);
								}
								else
								{
									if (lineSerie.TF.Count > 0)
										m_rd.WI(lineSerie.TF[0]);
								}
							}
						}
					}

					// Called for every series that reaches this point, whether or not it is
					// visible.
					MPC(fScreenCenterX, fScreenCenterY, lineSerie, iRenderPass, assignXAxisIndex);

					if (lineSerie.UE != null)
					{
						m_rd.WG();
					}
				}
			}

		}

		/// <summary>
		/// Sets the palette of a series to the effect
		/// </summary>
		void SetPalette(Axes.AxisY axisY, ValueRangePalette palette)
		{
			int paletteMode;
			// Mode is 0 or 1 for a linear gradient, 2 or 3 for a gradient on any other scale type,
			// and 4 or 5 for any non-gradient palette; the odd value marks a reversed axis. For
			// example, a reversed logarithmic axis with a gradient gives 3.
			if (axisY.m_scaleType == Axes.ScaleType.Linear)
			{
				if (palette.m_type == PaletteType.Gradient)
					paletteMode = axisY.m_bReversed ? 1 : 0;
				else
					paletteMode = axisY.m_bReversed ? 5 : 4;
			}
			else if (palette.m_type == PaletteType.Gradient)
				paletteMode = axisY.m_bReversed ? 3 : 2;
			else
				paletteMode = axisY.m_bReversed ? 5 : 4;

			// A palette without steps leaves the effect untouched.
			if (palette.BJB.Count < 1)
				return;

			// Steps are written with full alpha before the mode and range values.
			SetPolarPaletteSteps(axisY, palette, false);
			m_rd.HC.SetValue(global::A.DK.B(21400), paletteMode);
			m_rd.HC.SetValue(global::A.DK.B(21890), axisY.ValueToCoord(palette.m_dMinValue));
			// The palette range runs from the coordinate of the palette minimum to that of the
			// last step's maximum, then all values are committed at once.
			m_rd.HC.SetValue(global::A.DK.B(21933), axisY.ValueToCoord(palette.BJB[palette.BJB.Count - 1].m_dMaxValue));
			m_rd.HC.CommitChanges();
		}

		/// <summary>
		/// Renders the line series of an X axis. Unless hardware anti-aliasing is used, the series are drawn
		/// to an offscreen render target which is then drawn with anti-aliasing to the original render target.
		/// </summary>
		void RenderLineSeriesForAxisXExtPalettes(Axes.AxisX axisX, double fScreenCenterX, double fScreenCenterY, int iRenderPass, double fScale, int iSeriesAssignXAxisIndex)
		{
			// Same guards and series selection as the polar path.
			if (m_rd == null)
				return;
			if (iRenderPass < 0 || iRenderPass > 1) {
				return;
			}
			IList<SeriesXY.PointLineSeriesBase> lineSeries = m_viewXY.GetLineSeriesOfAxisX(axisX);

			//Get all visible series and refresh internal data
			List<SeriesXY.PointLineSeriesBase> theSeries = new List<SeriesXY.PointLineSeriesBase>();
			foreach(SeriesXY.PointLineSeriesBase serie in lineSeries)
			{
				if((serie.m_bVisible && serie.APB()) || PNC(serie))
				{
					theSeries.Add(serie);
				}
				if(serie.A == null || serie.B == null)
				{
					serie.SetSubNodeOwners(m_viewXY);
				}
			}

			// The offscreen path is taken when enhanced anti-aliasing is Off, or when it is
			// IfNotSupportedByHardware and ZC is false; in every other case series are drawn
			// straight to the current target.
			bool useExtPalette = (m_renderOptions.m_renderOptionsViewXY.m_enhancedAA == EnhancedAntiAliasing.Off 
				|| (m_renderOptions.m_renderOptionsViewXY.m_enhancedAA == EnhancedAntiAliasing.IfNotSupportedByHardware && !m_rd.ZC));
			if (!useExtPalette)
			{
				RenderLineSeriesForAxisXInternal(theSeries, iRenderPass, axisX, fScreenCenterX, fScreenCenterY, false, iSeriesAssignXAxisIndex);
			}
			else
			{
				// The current target is kept so it can be restored after drawing to the offscreen
				// target.
				Surface originalRT = m_rd.EL();
				int usedRT_width = SZ;
				int usedRT_height = RZ;

				Surface surfaceRT = null;
				try
				{
                    if (OAB != null)
                    {
                        if (OAB.C != SZ || OAB.F != RZ)
                        {
                            //if RT size has changed, recreate rt
                            OAB.Dispose();
                            OAB = null;
                        }
                    }
                    //create rt
                    if (OAB == null || OAB.I)
                        OAB = m_rd.PJ(usedRT_width, usedRT_height);

					//render lines to render target
					surfaceRT = OAB.G.GetSurfaceLevel(0);
					// All series drawing below goes to level 0 of the offscreen texture.
					m_rd.TD.SetRenderTarget(0, surfaceRT);

					// The offscreen target is cleared to the graph fill color with zero alpha, or
					// to white when the view has no graph fill.
					if (m_viewXY.m_fillGraph != null)
						m_rd.TD.Clear(ClearFlags.Target | ClearFlags.Stencil | ClearFlags.ZBuffer, new SharpDX.ColorBGRA(System.Drawing.Color.FromArgb(0, m_viewXY.m_fillGraph.m_color)), 0, 0);
					else
						m_rd.TD.Clear(ClearFlags.Target | ClearFlags.Stencil | ClearFlags.ZBuffer, new SharpDX.ColorBGRA(System.Drawing.Color.White), 0, 0);

					// Pass 1 clips to DS, other passes to CS, both before and after the series are
					// drawn.
					if (iRenderPass == 1)
						m_rd.SG((RectangleF)axisX.DS);
					else
						m_rd.SG((RectangleF)axisX.CS);

					//Draw all line series to offscreen RT
					RenderLineSeriesForAxisXInternal(theSeries, iRenderPass, axisX, fScreenCenterX, fScreenCenterY, false, iSeriesAssignXAxisIndex);

					// The clip area in effect after drawing is saved so it can be restored at the
					// end.
					RectangleF fOriginalArea = m_rd.TG();
					if (iRenderPass == 1)
						m_rd.SG((RectangleF)axisX.DS);
					else
						m_rd.SG((RectangleF)axisX.CS);

					// If this effect cannot be created, the method returns; the finally block
					// still disposes the surfaces, but the closing DG(false) is skipped.
					m_rd.HC = m_rd.CG(global::A.JJ.h.F, null);
					if (m_rd.HC == null)
						return;

					// The original target is restored before the texture is drawn back onto it.
					m_rd.TD.SetRenderTarget(0, originalRT);

					m_rd.HC.Technique = "AntiAliasingPP";
					m_rd.HC.Begin();

					// Texel step is one over the size minus one, for example a width of 1001 gives
					// 0.001.
					m_rd.HC.SetValue("InputTextureU", 1.0f / (usedRT_width - 1));
					m_rd.HC.SetValue("InputTextureV", 1.0f / (usedRT_height - 1));
					m_rd.HC.CommitChanges();

					m_rd.HC.BeginPass(0);

					//draw RT
					m_rd.UH(OAB, 0, 0, usedRT_width - 1, usedRT_height - 1);

					//restore device
					m_rd.HC.EndPass();
					m_rd.HC.End();

					m_rd.SG(fOriginalArea);
                }
                finally
                {
                    // The level-0 surface is disposed on every exit from the try block.
                    if (surfaceRT != null) {
  					   surfaceRT.Dispose();
                    }

                    // The original target is disposed only when both LD and MD are false.
                    if (!m_rd.LD && !m_rd.MD && originalRT != null)
                    {
                       originalRT.Dispose();
                    }
                }

			}

			// Reached on every path except an early return inside the try block.
			m_rd.DG(false);
		}

		#endregion		

		#region HighLowSection
		/// <summary>
        /// Processes highLow series rendering vertices and stuff
        /// For multithread processing splits the array to numCPU * parts.
        /// </summary>
        void RenderHighLowSeriesForAxis(IList<SeriesXY.HighLowSeriesBase> countryMenHighLow, int assignXAxisIndex, double fScale, int iRenderPass, double fScreenCenterX, double fScreenCenterY) //for XY charts
		{
			// An empty list returns before any thread or event is created.
			if (countryMenHighLow.Count == 0)
				return; // nothing to do

            // Unlike the polar line path there is no single-CPU shortcut; even one range runs on a
            // worker while the caller waits.
            int numCPUs = HWC();
			ArrayProcessThreadInfo[] threadsProcessingInfo = ChartTools.DivideArrayForThreads(countryMenHighLow.Count, numCPUs);
			int numThreads = threadsProcessingInfo.Length;
			
			NC[] processInfos = new NC[numThreads];

			bool useThreadPool = m_renderOptions.m_bUseThreadPool;
			ManualResetEvent[] doneEvents = null;
			Thread manualResetEventJoinerThread = null;
			// Dedicated threads are allocated only when the thread pool is not used.
			Thread[] processThreads = null;
			if (useThreadPool) {
				doneEvents = new ManualResetEvent[numThreads];
				for (int i = 0; i < numThreads; i++)
					doneEvents[i] = new ManualResetEvent(false);
				manualResetEventJoinerThread = new Thread(new ParameterizedThreadStart(WaitAllDoneEvents));
				manualResetEventJoinerThread.Name = "HLBlock";
				manualResetEventJoinerThread.SetApartmentState(ApartmentState.MTA);
				manualResetEventJoinerThread.Start(doneEvents);
			}
			else {
				processThreads = new Thread[numThreads];
			}
			// Each worker gets its own start index and count over the shared list, and AOC
			// processes it.
			for (int i = 0; i < numThreads; i++)
			{
				NC info = new NC();
				info.A = countryMenHighLow;
				info.B = threadsProcessingInfo[i].StartIndex;
				info.C = threadsProcessingInfo[i].Count;
				info.J = assignXAxisIndex;
				info.I = fScale;
				info.F = iRenderPass;
				info.H = fScreenCenterY;
				info.G = fScreenCenterX;
				processInfos[i] = info;

				if (useThreadPool)
				{
					info.K = doneEvents[i];
					// The queued item sets its event when done, which releases the MTA waiter
					// thread.
					ThreadPool.QueueUserWorkItem(new WaitCallback(AOC), info);
				}
				else
				{
					info.K = null;
					//start own thread
					ParameterizedThreadStart pts = new ParameterizedThreadStart(AOC);
					Thread processThread = new Thread(pts);
					processThread.Name = "HLBlock";
					processThreads[i] = processThread;
					processThread.Start(info);
				}
			}

			//wait all threads
			if (useThreadPool) {
				// Both modes block the caller until every range has finished.
				manualResetEventJoinerThread.Join();
			}
			else {
                for (int i = 0; i < numThreads; i++)
                    processThreads[i].Join();
			}
			
		}
		#endregion

		#region StockSection
        /// <summary>
        /// Processes stockpricehighLow series rendering vertices and stuff
        /// For multithread processing splits the array to numCPU * parts.
        /// </summary>
        void RenderStockPriceSeriesForAxis(IList<SeriesXY.StockSeries> stockSeries, int assignXAxisIndex, double fScale, int iRenderPass, Axes.AxisX axisX, double fScreenCenterX, double fScreenCenterY)
		{
            // An empty list returns before any thread or event is created.
            int numStockPriceSeries = stockSeries.Count;
            if (numStockPriceSeries == 0)
                return; // nothing to do

            int numCPUs = HWC();
			// Ranges are split as in the other paths, but the stock workers also receive axisX and
			// use a different field layout: K holds the axis index and L the done event.
			ArrayProcessThreadInfo[] threadsProcessingInfo = ChartTools.DivideArrayForThreads(numStockPriceSeries, numCPUs);
			int numThreads = threadsProcessingInfo.Length;
			
			OC[] processInfos = new OC[numThreads];
				Thread[] processThreads = new Thread[numThreads];

			bool useThreadPool = m_renderOptions.m_bUseThreadPool;
			ManualResetEvent[] doneEvents = null;
			Thread manualResetEventJoinerThread = null;
			if (useThreadPool) {
				doneEvents = new ManualResetEvent[numThreads];
				for (int i = 0; i < numThreads; i++)
					doneEvents[i] = new ManualResetEvent(false);
				manualResetEventJoinerThread = new Thread(new ParameterizedThreadStart(WaitAllDoneEvents));
				manualResetEventJoinerThread.Name = "SSS";
				manualResetEventJoinerThread.SetApartmentState(ApartmentState.MTA);
				manualResetEventJoinerThread.Start(doneEvents);
			}

			for (int i = 0; i < numThreads; i++)
			{
				OC info = new OC();
				info.A = stockSeries;
				info.B = threadsProcessingInfo[i].StartIndex;
				info.C = threadsProcessingInfo[i].Count;
				info.K = assignXAxisIndex;
				info.J = fScale;
				info.F = iRenderPass;
				info.G = axisX;
				info.I = fScreenCenterY;
				info.H = fScreenCenterX;
				processInfos[i] = info;

				if (useThreadPool)
				{
					info.L = doneEvents[i];
					// Each pool item runs BOC on its range and sets its event L when done.
					ThreadPool.QueueUserWorkItem(new WaitCallback(BOC), info);
				}
				else
				{
					info.L = null;
					//start own thread
					ParameterizedThreadStart pts = new ParameterizedThreadStart(BOC);
					Thread processThread = new Thread(pts);
					processThread.Name = "SSS";
					processThreads[i] = processThread;
					processThread.Start(info);
				}
			}

			//wait all threads
			if (useThreadPool) {
				// Both modes block the caller until every stock range has finished.
				manualResetEventJoinerThread.Join();
			}
			else {
                for (int i = 0; i < numThreads; i++)
                    processThreads[i].Join();
            }
		}
		#endregion
		#endregion //Private methods								
	}
}
