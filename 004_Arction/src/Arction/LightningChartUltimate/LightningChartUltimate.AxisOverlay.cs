/*
 * Draws the line-series overlay of one X axis in an XY chart with Direct3D 9 through SharpDX. One
 * path filters the axis's line series and builds their primitives. It splits the list across
 * processor cores, using dedicated threads or the thread pool, and waits for every worker before
 * returning; the high-low and stock variants split their lists the same way. A second path draws
 * each series' stored line and point vertex buffers with its viewport, antialiasing, area fill,
 * error bars, points and a Y-value palette shader. It may draw into an offscreen texture that is
 * then copied to the back buffer through an effect pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Arction.LightningChartUltimate.Views;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.SeriesXY;
using SharpDX.Direct3D9;

namespace Arction.LightningChartUltimate
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : UserControl, IChartNode
	{
		/// <summary>
		/// Draw the line series overlay of an X axis.
		/// </summary>
		/// <param name="axis">X axis.</param>
		/// <param name="dValueFrom">X value the graph is updated from.</param>
		/// <param name="dValueTo">X value the graph is updated to.</param>
		/// <param name="iAxisOrientation">Axis orientation, 0 or 1.</param>
		/// <param name="dDepthCoordinate">Depth coordinate.</param>
		/// <param name="iDepthIndex">Depth index.</param>
		private void DrawAxisOverlay(Axes.AxisX axis, double dValueFrom, double dValueTo, int iAxisOrientation, double dDepthCoordinate, int iDepthIndex)
		{
            // Nothing is done without a render device, or with an orientation other than 0 or 1.
            // Orientation 0 uses the axis's first inner rectangle and vertex buffers, 1 the second
            // ones.
            if (m_rd == null) return;
            if (iAxisOrientation < 0 || iAxisOrientation > 1)
                return;

			// Retrieve line series of the Axis X.
			IList<PointLineSeriesBase> lineSeriesOfAxisX = m_viewXY.GetLineSeriesOfAxisX(axis);

			// List contains only line series that can be used to determine Y aggregation level.
			List<PointLineSeriesBase> lineSeriesOfAxisXCopyForSorting = new List<PointLineSeriesBase>();
			// A series joins the list when it is both visible and active, or when it is a
			// secondary grid. Because && binds tighter than ||, a secondary grid is kept even if
			// hidden or inactive.
			foreach (PointLineSeriesBase sseries in lineSeriesOfAxisX)
			{
				if(sseries.m_bVisible && sseries.IsActiveSeries() || IsSecondaryGrid(sseries))
				{
					lineSeriesOfAxisXCopyForSorting.Add(sseries);
				}
				
				// Owner links are reset for every series whose primary or secondary grid is
				// missing, whether or not it passed the filter above.
				if(sseries.PrimaryGrid == null || sseries.SecondaryGrid == null)
				{
					sseries.SetSubNodeOwners(m_viewXY);
				}
			}

			// Hands the filtered list to the overload that builds primitives, possibly on several
			// threads; that call returns only after all of them finish.
			DrawAxisOverlayInner(lineSeriesOfAxisXCopyForSorting, iDepthIndex, dDepthCoordinate, iAxisOrientation, dValueFrom, dValueTo);
		}

		/// <summary>
		/// Draws the axis's line series that pass the same filter as DrawAxisOverlay. It builds no
		/// line or point primitives, so the buffers stored on each series are drawn as they stand.
		/// </summary>
		private void DrawAxisOverlayInner(Axes.AxisX axis, double dValueFrom, double dValueTo, int iAxisOrientation, double dDepthCoordinate, int iDepthIndex)
		{
            if (m_rd == null) return;
            if (iAxisOrientation < 0 || iAxisOrientation > 1)
                return;

			// Retrieve line series of the Axis X.
			IList<PointLineSeriesBase> lineSeriesOfAxisX = m_viewXY.GetLineSeriesOfAxisX(axis);

			// List contains only line series that can be used to determine Y aggregation level.
			List<PointLineSeriesBase> lineSeriesOfAxisXCopyForSorting = new List<PointLineSeriesBase>();
			foreach (PointLineSeriesBase sseries in lineSeriesOfAxisX)
			{
				if(sseries.m_bVisible && sseries.IsActiveSeries() || IsSecondaryGrid(sseries))
				{
					lineSeriesOfAxisXCopyForSorting.Add(sseries);
				}
				
				if(sseries.PrimaryGrid == null || sseries.SecondaryGrid == null)
				{
					sseries.SetSubNodeOwners(m_viewXY);
				}
			}


			// Offscreen post-processing is used when the enhanced antialiasing option holds its
			// default enum value, or when it is IfNotSupportedByHardware and the device reports no
			// IsEns4Supported. Any other setting draws straight to the current target.
			bool bPostprocessAA = m_renderOptions.m_renderOptionsViewXY.m_enhancedAA==default(EnhancedAntiAliasing) ? true : (m_renderOptions.m_renderOptionsViewXY.m_enhancedAA==EnhancedAntiAliasing.IfNotSupportedByHardware && !m_rd.IsEns4Supported);
			if(!bPostprocessAA)
				DrawAxisOverlayInner(lineSeriesOfAxisXCopyForSorting, iAxisOrientation, axis, dValueFrom, dValueTo, false, iDepthIndex);
			else
			{
				// The current back buffer is saved so it can be made the render target again after
				// drawing into the texture. The finally block disposes it unless dialog box mode
				// or an auxiliary window is in use.
				Surface origbackbuffer = m_rd.GetBackbuffer();
				int iTempWidth = QM;
				int iTempHeight = PM;
				Surface targetSurface = null;

				try
				{
					// The cached target is disposed and recreated when its size differs from QM by
					// PM, or when it reports IsLost, so a size change yields a texture of matching
					// size.
					if (KN != null)
					{
						if (KN.Width != QM || KN.Height != PM)
						{
							KN.Dispose();
							KN = null;
						}
					}
					if (KN == null || KN.IsLost)
					{
						KN = m_rd.CreateImageMainBuffer(iTempWidth, iTempHeight);
					}
					// Level 0 of the texture becomes render target 0; this surface reference is
					// disposed in the finally block.
					targetSurface = KN.m_texture.GetSurfaceLevel(0);
					m_rd.m_device.SetRenderTarget(0, targetSurface);
					// Clear to transparent graph fill color, or to white.
					if(m_viewXY.m_fillGraph!=null)
						m_rd.m_device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, new SharpDX.ColorBGRA(Color.FromArgb(0, m_viewXY.m_fillGraph.m_color)), 0f, 0);
					else
						m_rd.m_device.Clear(ClearFlags.Target | ClearFlags.ZBuffer | ClearFlags.Stencil, new SharpDX.ColorBGRA(Color.White), 0f, 0);

					// Orientation 1 uses m_screenInnerRectangle2 and otherwise
					// m_screenInnerRectangle1, the same rectangle the drawing overload picks.
					if (iAxisOrientation == 1)
						m_rd.SetupViewPort(axis.m_screenInnerRectangle2);
					else
						m_rd.SetupViewPort(axis.m_screenInnerRectangle1);
				
					DrawAxisOverlayInner(lineSeriesOfAxisXCopyForSorting, iAxisOrientation, axis, dValueFrom, dValueTo, false, iDepthIndex);

					// The viewport in force after the series drawing is saved here and set again
					// at the end of the effect pass.
					RectangleF originalViewPort = m_rd.GetViewPort();
					if (iAxisOrientation == 1)
						m_rd.SetupViewPort(axis.m_screenInnerRectangle2);
					else
						m_rd.SetupViewPort(axis.m_screenInnerRectangle1);

					// The BlurLow effect is fetched with no size argument; the pass below uses its
					// CopyDepth technique.
					m_rd.m_effect = m_rd.GetEffect(DirectX.DirectXEngine.EffectType.BlurLow, null);
					// Returning inside the try still runs the finally block, so the surfaces are
					// disposed; the back buffer is restored as the target before returning.
					if(m_rd.m_effect == null)
					{
						m_rd.m_device.SetRenderTarget(0, origbackbuffer);
						return;
					}

					m_rd.m_device.SetRenderTarget(0, origbackbuffer);

					m_rd.m_effect.Technique = "CopyDepth";
					m_rd.m_effect.Begin();
					// Texel size is one over the size less one; for a width of 801 that gives
					// 1/800 = 0.00125 in UV units.
					m_rd.m_effect.SetValue("texelSizeUVX", 1.0f/(iTempWidth-1));
					m_rd.m_effect.SetValue("texelSizeUVY", 1.0f/(iTempHeight-1));
					m_rd.m_effect.CommitChanges();

					m_rd.m_effect.BeginPass(0);

					// The whole texture, 0 to width-1 by 0 to height-1, is drawn onto the restored
					// back buffer inside the effect pass.
					m_rd.BlitTextureToBackbuffer(KN,  0, 0, iTempWidth - 1, iTempHeight - 1);

					// End post process
					m_rd.m_effect.EndPass();
					m_rd.m_effect.End();
					m_rd.SetupViewPort(originalViewPort);
				}
				finally
				{
					if (targetSurface != null)
						targetSurface.Dispose();
                	if(!m_rd.m_bUseSetDialogBoxMode && !m_rd.m_bAuxWindow && origbackbuffer!=null)
                        origbackbuffer.Dispose();
				}
			}
			// Primitive antialiasing is switched off after either path, so later drawing starts
			// from that state.
			m_rd.SetupPrimitiveAntialiasing(false);
		}

		/// <summary>
		/// Writes each palette step into the effect's range array, then the step count. The caller
		/// must already have selected the effect, and ValueToCoord gives coordinates along the Y
		/// axis.
		/// </summary>
		private void DoAxisYPaletteStepsSetup(Axes.AxisY axis, ValueRangePalette range, bool bSegmentColor)
		{
			// Update steps.
			if(range.m_paletteSteps.Count != range.m_listSteps.Count)
				range.UpdateSteps();

			// For step 3 the names are range3.endValue and range3.colorRange. The end value is the
			// step's max value converted to a coordinate and truncated to int, so 214.8 becomes
			// 214.
			int iTotalSteps = range.m_paletteSteps.Count;
			for(int colorindex=0; colorindex<iTotalSteps; colorindex++)
			{				
				string sArrayIndex = "" + colorindex;

				float flCoordEnd = axis.ValueToCoord(range.m_paletteSteps[colorindex].m_dMaxValue);

				string sRangeEndValue = "range" + sArrayIndex + ".endValue";
                m_rd.m_effect.SetValue(sRangeEndValue, (int)flCoordEnd);
				
				Color clrColor = range.m_paletteSteps[colorindex].m_color;

				// Color and transparency are sent separately.
				if(bSegmentColor) clrColor = Color.FromArgb(clrColor.A / 2, clrColor.R, clrColor.G, clrColor.B);
				SharpDX.Color4 color4 = new SharpDX.Color4(clrColor);
				m_rd.m_effect.SetValue("range" + sArrayIndex + ".colorRange", color4);
			}

	
			// rangeCount tells the shader how many array entries are valid; with zero steps only
			// this value is written.
			m_rd.m_effect.SetValue("rangeCount", iTotalSteps);
		}

		/// <summary>
		/// Builds primitives for every series in the list by slicing it into ranges, one per
		/// worker. Each worker calls CreateSeriesPrimitives for its slice with the same depth,
		/// orientation and X range.
		/// </summary>
		private void DrawAxisOverlayInner(List<PointLineSeriesBase> listSeries, int iDepthIndex, double dDepthCoordinate, int iAxisOrientation, double dValueFrom, double dValueTo)
		{
			int iSeriesCount = listSeries.Count;
			if (iSeriesCount == 0)
				return;

			/* Try multi-threading. */
			int iProcessorCount = FindOutNumberOfProcessorCores();
			// With one core the whole list is processed on the calling thread, with no events or
			// extra threads.
			if (iProcessorCount == 1)
			{
				// One processor, no need to calculate anything in threads.
				ThreadParameters param = new ThreadParameters();
				param.m_aList = listSeries;
				param.m_iOffset = 0;
				param.m_iCount = listSeries.Count;
				param.m_iInitialRenderOrderIndex = iDepthIndex;
				param.m_dCoordZ = dDepthCoordinate;
				param.m_iAssignAxisOrientation = iAxisOrientation;
				param.m_dInitialValueX = dValueFrom;
				param.m_dFinalValueX = dValueTo;
				Thread_DrawOverlayWith2DSortedIfNeeded(param);
			}
			else
			{
				// Divide work.
				ArrayProcessThreadInfo[] ranges = ChartTools.DivideArrayForThreads(iSeriesCount, iProcessorCount);
				int iRanges = ranges.Length;
				ThreadParameters[] parameters = new ThreadParameters[iRanges];
				Thread[] pool = new Thread[iRanges];
				// If using thread pool.

				bool bUseThreadPool = m_renderOptions.m_bUseThreadPool;
				ManualResetEvent[] finishedWaitHandles = null;
				Thread waitFinishedThread = null;
				// Pool work items cannot be joined, so each gets a ManualResetEvent and one extra
				// thread waits on all of them; joining that thread is the wait.
				if(bUseThreadPool)
				{
					finishedWaitHandles = new ManualResetEvent[iRanges];
					for(int i=0; i<iRanges; i++)
						finishedWaitHandles[i] = new ManualResetEvent(false);
					// Designate one thread to wait for all to finish.
					waitFinishedThread = new Thread(new System.Threading.ParameterizedThreadStart(Thread_WaitingThread));
					waitFinishedThread.Name = "Line series analysis generates primitives";
					// WaitHandle.WaitAll over several handles is not supported on an STA thread,
					// so the waiting thread is set to MTA.
					waitFinishedThread.SetApartmentState(ApartmentState.MTA);
					waitFinishedThread.Start(finishedWaitHandles);
				}

				for (int i = 0; i < iRanges; i++)
				{
					// Assign numbers.
					ThreadParameters param = new ThreadParameters();
					param.m_aList = listSeries; // To calculate beginningIndex and amount to the jobs.
					param.m_iOffset = ranges[i].StartIndex;
					param.m_iCount = ranges[i].Count;
					param.m_iInitialRenderOrderIndex = iDepthIndex;
					param.m_dCoordZ = dDepthCoordinate;
					param.m_iAssignAxisOrientation = iAxisOrientation;
					param.m_dInitialValueX = dValueFrom;
					param.m_dFinalValueX = dValueTo;

					parameters[i] = param;

					if (bUseThreadPool)
					{
						param.m_eventThreadFinished = finishedWaitHandles[i];
						ThreadPool.QueueUserWorkItem(Thread_DrawOverlayWith2DSortedIfNeeded, param);
					}
					else
					{
						param.m_eventThreadFinished = null;
						ParameterizedThreadStart pooled = new ParameterizedThreadStart(Thread_DrawOverlayWith2DSortedIfNeeded);
						Thread threadCalcPoints = new Thread(pooled);
						threadCalcPoints.Name = "Line series analysis generates primitives";
						pool[i] = threadCalcPoints;
						threadCalcPoints.Start(param);
					}
				}

				// Wait for all threads to finish.
				if (bUseThreadPool)
				{
					// Both branches block until every slice has been processed, so the caller can
					// draw the buffers as soon as this returns.
					waitFinishedThread.Join();
				}
				else
				{
					for (int i = 0; i < iRanges; i++)
					{
						pool[i].Join();
					}
				}
			}
		}

		/// <summary>
		/// Draws high low line series.
		/// </summary>
		/// <param name="list">List of series to draw.</param>
		/// <param name="iDepthIndex">Z order index for correct rendering order of series.</param>
		/// <param name="dDepthCoordinate">Depth coordinate.</param>
		/// <param name="iAxisOrientation">Axis orientation.</param>
		/// <param name="dValueFrom">X-coordinate graph updated from.</param>
		/// <param name="dValueTo">X-coordinate graph updated to.</param>
		private void DrawAxisOverlayHighLowLines(IList<Arction.LightningChartUltimate.SeriesXY.HighLowSeriesBase> list, int iDepthIndex, double dDepthCoordinate, int iAxisOrientation, double dValueFrom, double dValueTo)
		{
			// Uses the same splitting as the line-series overload, but it always goes through
			// DivideArrayForThreads, even on one core. The workers run
			// Thread_DrawOverlayHighLowIfNeeded.
			int listCount = list.Count;
			if (listCount == 0)
				return;

			ArrayProcessThreadInfo[] ranges = ChartTools.DivideArrayForThreads(listCount, FindOutNumberOfProcessorCores());
			int iRanges = ranges.Length;
			HighLowThreadParameters[] parameters = new HighLowThreadParameters[iRanges];
			// If using thread pool.

			bool bUseThreadPool = m_renderOptions.m_bUseThreadPool;
			ManualResetEvent[] finishedWaitHandles = null;
			Thread waitFinishedThread = null;
			// The dedicated-thread array is allocated only when the thread pool is not used, and
			// the join loop below touches it only in that case.
			Thread[] pool = null;
			if(bUseThreadPool)
			{
				finishedWaitHandles = new ManualResetEvent[iRanges];
				for(int i=0; i<iRanges; i++)
					finishedWaitHandles[i] = new ManualResetEvent(false);
				// Designate one thread to wait for all to finish.
				waitFinishedThread = new Thread(new System.Threading.ParameterizedThreadStart(Thread_WaitingThread));
				waitFinishedThread.Name = "HighLow line series analysis generates primitives";
				waitFinishedThread.SetApartmentState(ApartmentState.MTA);
				waitFinishedThread.Start(finishedWaitHandles);
			}
			else
				pool = new Thread[iRanges];

			for (int i = 0; i < iRanges; i++)
			{
				// Assign numbers.
				HighLowThreadParameters param = new HighLowThreadParameters();
				param.m_aList = list;
				param.m_iOffset = ranges[i].StartIndex;
				param.m_iCount = ranges[i].Count;
				param.m_iInitialRenderOrderIndex = iDepthIndex;
				param.m_dCoordZ = dDepthCoordinate;
				param.m_iAssignAxisOrientation = iAxisOrientation;
				param.m_dInitialValueX = dValueFrom;
				param.m_dFinalValueX = dValueTo;


				parameters[i] = param;	// param is struct and not passed by reference to thread so let's copy it now.

				if (bUseThreadPool)
				{
					param.m_eventThreadFinished = finishedWaitHandles[i];
					ThreadPool.QueueUserWorkItem(Thread_DrawOverlayHighLowIfNeeded, param);
				}
				else
				{
					param.m_eventThreadFinished = null;
					ParameterizedThreadStart pooled = new ParameterizedThreadStart(Thread_DrawOverlayHighLowIfNeeded);
					Thread threadCalcPoints = new Thread(pooled);
					threadCalcPoints.Name = "HighLow line series analysis generates primitives";
					pool[i] = threadCalcPoints;
					threadCalcPoints.Start(param);
				}
			}
			// Wait for all threads to finish.
			if (bUseThreadPool)
			{
				waitFinishedThread.Join();
			}
			else
			{
				for (int i = 0; i < iRanges; i++)
				{
					pool[i].Join();
				}
			}
		}

		/// <summary>
		/// Draws stock line series.
		/// </summary>
		/// <param name="list">List of series to draw.</param>
		/// <param name="iDepthIndex">Z order index for correct rendering order of series.</param>
		/// <param name="dDepthCoordinate">Depth coordinate.</param>
		/// <param name="iAxisOrientation">Axis orientation.</param>
		/// <param name="axisX">Axis X where this series is assigned to.</param>
		/// <param name="dValueFrom">X-coordinate graph updated from.</param>
		/// <param name="dValueTo">X-coordinate graph updated to.</param>
		private void DrawAxisOverlayStockLines(IList<Arction.LightningChartUltimate.SeriesXY.StockSeries> list, int iDepthIndex, double dDepthCoordinate, int iAxisOrientation, Arction.LightningChartUltimate.Axes.AxisX axisX, double dValueFrom, double dValueTo)
		{
			int listCount = list.Count;
			if (listCount == 0)
				return;

			// Uses the same scheme as the high-low overload; each parameter set also carries the X
			// axis the series belong to.
			ArrayProcessThreadInfo[] ranges = ChartTools.DivideArrayForThreads(listCount, FindOutNumberOfProcessorCores());
			int iRanges = ranges.Length;
			StockThreadParameters[] parameters = new StockThreadParameters[iRanges];
			Thread[] pool = new Thread[iRanges];
			// If using thread pool.

			bool bUseThreadPool = m_renderOptions.m_bUseThreadPool;
			ManualResetEvent[] finishedWaitHandles = null;
			Thread waitFinishedThread = null;
			if(bUseThreadPool)
			{
				finishedWaitHandles = new ManualResetEvent[iRanges];
				for(int i=0; i<iRanges; i++)
					finishedWaitHandles[i] = new ManualResetEvent(false);
				// Designate one thread to wait for all to finish.
				waitFinishedThread = new Thread(new System.Threading.ParameterizedThreadStart(Thread_WaitingThread));
				waitFinishedThread.Name = "Stock line series analysis generates primitives";
				waitFinishedThread.SetApartmentState(ApartmentState.MTA);
				waitFinishedThread.Start(finishedWaitHandles);
			}

			for (int i = 0; i < iRanges; i++)
			{
				// Assign numbers.
				StockThreadParameters param = new StockThreadParameters();
				param.m_aList = list; // To calculate beginningIndex and amount to the jobs.
				param.m_iOffset = ranges[i].StartIndex;
				param.m_iCount = ranges[i].Count;
				param.m_iInitialRenderOrderIndex = iDepthIndex;
				param.m_dCoordZ = dDepthCoordinate;
				param.m_iAssignAxisOrientation = iAxisOrientation;
				param.m_axis = axisX;
				param.m_dInitialValueX = dValueFrom;
				param.m_dFinalValueX = dValueTo;

				parameters[i] = param;	// param is struct and not passed by reference to thread so let's copy it now.

				if (bUseThreadPool)
				{
					param.m_eventThreadFinished = finishedWaitHandles[i];
					ThreadPool.QueueUserWorkItem(Thread_DrawOverlayStockIfNeeded, param);
				}
				else
				{
					param.m_eventThreadFinished = null;
					ParameterizedThreadStart pooled = new ParameterizedThreadStart(Thread_DrawOverlayStockIfNeeded);
					Thread threadCalcPoints = new Thread(pooled);
					threadCalcPoints.Name = "Stock line series analysis generates primitives";
					pool[i] = threadCalcPoints;
					threadCalcPoints.Start(param);
				}
			}
			// Wait for all threads to finish.
			if (bUseThreadPool)
			{
				waitFinishedThread.Join();
			}
			else
			{
				for (int i = 0; i < iRanges; i++)
				{
					pool[i].Join();
				}
			}
		}

		/// <summary>
		/// Draws the already built buffers of each listed series into the current render target.
		/// bExamineDraw forces drawing of series whose m_bVisible is false.
		/// </summary>
		private void DrawAxisOverlayInner(List<PointLineSeriesBase> list, int iAxisOrientation, Axes.AxisX axis, double dValueFrom, double dValueTo, bool bExamineDraw, int iDepthIndex)
		{
			System.Drawing.RectangleF axisTarget;
			if(iAxisOrientation == 0)
				axisTarget = axis.m_screenInnerRectangle1;
			else
				axisTarget = axis.m_screenInnerRectangle2;

			// The first pass refreshes stale palette steps and finds the largest step count across
			// all series, which sizes the palette effect so the steps of any series fit. For
			// example, series with 3 and 5 steps give 5.
			int itotalpaletterooms = 0;
			bool bPaletteBeginsSet = false;
			foreach(PointLineSeriesBase serie in list)
			{
				if (serie.m_palette.m_paletteSteps == null || serie.m_palette.m_listSteps.Count != serie.m_palette.m_paletteSteps.Count)
					serie.m_palette.UpdateSteps();
				if(itotalpaletterooms < serie.m_palette.m_paletteSteps.Count)
					itotalpaletterooms = serie.m_palette.m_paletteSteps.Count;
				if(serie.m_bUsePalette && serie.m_palette!=null && 0 < serie.m_palette.m_listSteps.Count)
					bPaletteBeginsSet = true;
			}

			// The palette effect is created only when at least one series uses a palette that has
			// steps; if it cannot be created, nothing is drawn.
			if(bPaletteBeginsSet)
			{
				m_rd.m_effect = m_rd.GetEffect(DirectX.DirectXEngine.EffectType.PaletteColor, new int[] { itotalpaletterooms });
				if(m_rd.m_effect == null)
					return;

				m_rd.m_effect.Technique = "Solid3DAndineYPalette";

			}

			// Layered is assumed when the view has no axis layout object.
			YAxesLayout axesLayout = YAxesLayout.Layered;
			if(m_viewXY.m_axisLayout != null)
				axesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

			// Default antialiasing follows the font setting; each series then overrides it for its
			// lines and points.
			m_rd.SetupPrimitiveAntialiasing(!m_rd.m_bDisableAntialiasForFonts);
			// Iterate all line series.
			foreach (PointLineSeriesBase objSeries in list)
			{
				// Set series style.
				if(objSeries.m_iAssignXAxisIndex >= 0 && objSeries.m_iAssignYAxisIndex >= 0)
				{
					// Resolve y-axis.
					Axes.AxisY objYAxis = objSeries.m_axisY;
					// The series' own Y axis is preferred. Otherwise its index into the view's Y
					// axes is used, and an out-of-range index skips the series.
					if (objYAxis == null)
					{
						if (objSeries.m_iAssignYAxisIndex >= m_viewXY.m_listYAxes.Count)
							continue;
						objYAxis = m_viewXY.m_listYAxes[objSeries.m_iAssignYAxisIndex];
					}
					if (objSeries.m_renderData == null)
						continue;	// Not active series.

                    float flYAxisTop, flYAxisHeight;
					objYAxis.GetGraphSegmentTopAndHeight(out flYAxisTop, out flYAxisHeight);
					
					// Secondary grid series stay in the list, but none of their parts are drawn
					// here.
					if(!objSeries.m_bIsSecondaryGrid)
					{
						// The palette flag is recomputed per series, so Begin, BeginPass, EndPass
						// and End wrap only series with a non-empty palette. The effect is then
						// set up with that series' Y axis and palette.
						bPaletteBeginsSet = objSeries.m_bUsePalette && objSeries.m_palette != null && 0 < objSeries.m_palette.m_listSteps.Count;
						if(bPaletteBeginsSet)
						{
							m_rd.m_effect.Begin();
							DoAxisYValueRangePaletteSetup(objYAxis, objSeries.m_palette);
						}

						m_rd.SetupPrimitiveAntialiasing(objSeries.m_lineStyle.m_enumAntiAliasing==LineAntialias.Normal);

						// In stacked or segmented layouts, a series limited to its segment is
						// clipped to the segment band across the graph width, intersected with the
						// axis rectangle. For example, graph left 50 and width 700 with segment
						// top 100 and height 200 give (50,100)-(750,300) before the intersection.
						if (objSeries.m_bLimitYToStackSegment && (axesLayout == YAxesLayout.Stacked || axesLayout == YAxesLayout.Segmented))
						{
							RectangleF segmentTarget = new RectangleF(m_viewXY.m_graphRect.Left, flYAxisTop, m_viewXY.m_graphRect.Width, flYAxisHeight);
							segmentTarget.Intersect(axisTarget);
							m_rd.SetupViewPort(segmentTarget);
						}
						else 
						{
							m_rd.SetupViewPort(axisTarget);
						}
						if(objSeries.m_objAreaFill != null)
						{
							// The stencil buffer is cleared before the area fill is built and
							// applied. RestorePictureFromAlpha runs for the same series after its
							// points and markers.
							m_rd.m_device.Clear(ClearFlags.Stencil, YN, 1.0f, 0);
							m_rd.PrepareAreaFill(SP);
							DirectX.PrimitiveBuffer areaFill = DrawFilledArea(objSeries, dValueFrom, dValueTo, flYAxisTop, flYAxisHeight);
							m_rd.ApplyAreaFill(areaFill);
						}

						// Draw errors.
						bool bErrorDraw = false;
						// Only PointLineSeries and FreeformPointLineSeries carry error bar
						// settings, so no other series draws errors here.
						if(objSeries is PointLineSeries)
						{
							PointLineSeries lineSeries = objSeries as PointLineSeries;
							bErrorDraw = lineSeries.m_errorBarSettings.m_bShowXError || lineSeries.m_errorBarSettings.m_bShowYError;
						}
						else if(objSeries is FreeformPointLineSeries)
						{
							FreeformPointLineSeries lineSeries = objSeries as FreeformPointLineSeries;
							bErrorDraw = lineSeries.m_errorBarSettings.m_bShowXError || lineSeries.m_errorBarSettings.m_bShowYError;
						}

						if(bPaletteBeginsSet)
						{
							m_rd.m_effect.BeginPass(0);
						}
						// Draw the series.
						if(bErrorDraw)
							DrawErrorIfNeeded(objSeries, iAxisOrientation, 0f, false);

						if (objSeries.m_bVisible || bExamineDraw)
						{
							if(objSeries.m_bLineVisible)
							{
								// Orientation 0 draws the first line buffer list and 1 the second.
								// Only element 0 of each list is drawn, and an empty list draws
								// nothing.
								if(iAxisOrientation==0)
								{
									// In scrolling mode the buffer is drawn directly. In other
									// modes the cached buffer and its total length are drawn when
									// the series holds a cache.
									if(axis.m_enumScrollMode == XAxisScrollMode.Scrolling)
									{
										if(objSeries.m_arrayLineSegmentsVertexBuffer.Count > 0)
											m_rd.DrawPrimitives(objSeries.m_arrayLineSegmentsVertexBuffer[0]);
									}
									else
									{
										DirectX.PrimitiveBuffer vb = null;
										if(objSeries.m_arrayLineSegmentsVertexBuffer.Count > 0)
											vb = objSeries.m_arrayLineSegmentsVertexBuffer[0];
                                    
										if (vb != null)
										{
											
											if(objSeries.m_bufferCache != null)
												m_rd.DrawCachedPrimitives(objSeries.m_bufferCache, vb, objSeries.m_totalCacheLength);
											else
												m_rd.DrawPrimitives(vb);
										}
									}
								}
								else
								{
									if(objSeries.m_arrayLineSegmentsVertexBuffer2.Count > 0)
										m_rd.DrawPrimitives(objSeries.m_arrayLineSegmentsVertexBuffer2[0]);
								}
							}
						}

						if(bPaletteBeginsSet)
						{
							m_rd.m_effect.EndPass();
							m_rd.m_effect.End();
						}

						if (objSeries.m_bVisible || bExamineDraw)
						{
							if(objSeries.m_bPointsVisible)
							{
								// If a bitmap is used for the point style, do the drawing in a different way...
								if(objSeries.m_picPointSettings != null)
								{
                                    PointFloat positionFrom = new PointFloat(0.0f, 0.0f);
									System.Drawing.Rectangle allowedClippingArea;
									if (iAxisOrientation == 0)
										allowedClippingArea = Rectangle.Intersect(axis.m_screenInnerRectangle1, m_viewXY.m_graphRect);
									else
										allowedClippingArea = Rectangle.Intersect(axis.m_screenInnerRectangle2, m_viewXY.m_graphRect);
									objSeries.m_drawCoordBitmapStart = new PointFloat(allowedClippingArea.X, allowedClippingArea.Y);
									m_rd.DrawBitmap(positionFrom, new PointFloat(allowedClippingArea.X, allowedClippingArea.Y), new SizeFloat(allowedClippingArea.Width, allowedClippingArea.Height), objSeries.m_picPointSettings, BitmapFillLayout.Center, allowedClippingArea.Width, allowedClippingArea.Height, Color.White, 0.0, 0.0f);
								}
								else
								{
									// Point antialiasing follows the point style, independent of
									// the line setting above.
									m_rd.SetupPrimitiveAntialiasing(objSeries.m_pointStyle.m_bAntialiasing);
									if(iAxisOrientation==0)
									{
										if(objSeries.m_arrayPointsVertexBuffer.Count > 0)
											m_rd.DrawPrimitives(objSeries.m_arrayPointsVertexBuffer[0]);
									}
									else
									{
										if(objSeries.m_arrayPointsVertexBuffer2.Count > 0)
											m_rd.DrawPrimitives(objSeries.m_arrayPointsVertexBuffer2[0]);
									}
								}
							}
						}

					   // Point markers are examined for every non-secondary series, even when its
					   // line and points are hidden.
					   ExaminePointMarkers(dValueFrom, dValueTo, objSeries, iAxisOrientation, iDepthIndex);
					   
					   if(objSeries.m_objAreaFill != null)
					   {
						   m_rd.RestorePictureFromAlpha();
					   }
					}
				}
			}
		}

		/// <summary>
		/// Chooses the shader's palette direction from the axis scale and palette type, then writes
		/// the steps, the direction and the coordinate span. A linear axis gets linear gradients
		/// and any other scale logarithmic ones; step palettes are the same for both.
		/// </summary>
		private void DoAxisYValueRangePaletteSetup(Axes.AxisY axis, ValueRangePalette range)
		{
			PaletteDirection dir = PaletteDirection.LinearGradient;
			if(axis.m_scaleType == AxisScaleType.Linear)
			{
				if(range.m_type == PaletteType.Gradient)
                    dir = axis.m_bReversed ? PaletteDirection.LinearGradientReversed : PaletteDirection.LinearGradient;
                else
                    dir = axis.m_bReversed ? PaletteDirection.StepsReversed : PaletteDirection.Steps;
			}
			else
			{
				if(range.m_type == PaletteType.Gradient)
					dir = axis.m_bReversed ? PaletteDirection.LogGradientReversed : PaletteDirection.LogGradient;
				else
					dir = axis.m_bReversed ? PaletteDirection.StepsReversed : PaletteDirection.Steps;
			}
			// A palette with no steps writes nothing, leaving the effect parameters as they were.
			if (range.m_paletteSteps.Count < 1)
				return;

			// Do steps setup.
			DoAxisYPaletteStepsSetup(axis, range, false);
			m_rd.m_effect.SetValue("paletteDir", (int)dir);
            // minCoord is the palette's minimum value and maxCoord the last step's max value, both
            // converted to Y coordinates. CommitChanges pushes them before the pass begins.
            m_rd.m_effect.SetValue("minCoord", axis.ValueToCoord(range.m_dMinValue));
            m_rd.m_effect.SetValue("maxCoord", axis.ValueToCoord(range.m_paletteSteps[range.m_paletteSteps.Count - 1].m_dMaxValue));
			m_rd.m_effect.CommitChanges();

		}



		/// <summary>
		/// Waits until all the given events are set.
		/// </summary>
		/// <param name="obj">Array of events to wait for.</param>
		private void Thread_WaitingThread(object obj)
		{
			// Blocks until all events are set; joining this thread is how the caller waits for
			// pool work items.
			ManualResetEvent[] waitHandles = obj as ManualResetEvent[];
			WaitHandle.WaitAll(waitHandles);
		}

		/// <summary>
		/// Creates the primitives of a range of line series. Run in a worker thread or directly.
		/// </summary>
		/// <param name="obj">Thread parameters.</param>
		private void Thread_DrawOverlayWith2DSortedIfNeeded(object obj)
		{
			// Processes series m_iOffset through m_iOffset + m_iCount - 1 of the shared list; with
			// offset 4 and count 3, that is series 4, 5 and 6.
			ThreadParameters param = (ThreadParameters)obj;
			int iAxisOrientation = param.m_iAssignAxisOrientation;
			for (int i = param.m_iOffset; i < param.m_iOffset + param.m_iCount; i++)
			{
				PointLineSeriesBase series = param.m_aList[i];
				CreateSeriesPrimitives(series, iAxisOrientation, param.m_dInitialValueX, param.m_dFinalValueX, param.m_dCoordZ, param.m_iInitialRenderOrderIndex);
			}
			if (m_rd != null)
				m_rd.SetupPrimitiveAntialiasing(false);
			// The event is set last, after the slice is done, so the waiting thread's WaitAll
			// completes only when every slice has finished. On the dedicated-thread path the event
			// is null and Join is used instead.
			if (param.m_eventThreadFinished != null)
				param.m_eventThreadFinished.Set();
		}
	}
}
