/*
 * Builds and draws the GPU buffers of high-low series for the XY view. EOC rebuilds one series'
 * buffers on plane aiPlane when its points changed or the X axis scrolled, appending new buffers
 * to the series' per-plane lists and storing the scroll offset in IR, JR and KR. DOC walks a list
 * of series and, for each, reduces each of those lists to one buffer, then draws fills, lines and
 * points in that order, reading the IR and JR/KR values EOC left. DOC also clears
 * m_aHasPointsChangedSinceLastDrawdataUpdate[aiPlane], which EOC reads to decide on a rebuild. FOC
 * passes a persistent layer to GOC or HOC by its runtime type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using SD = System.Drawing;
using SW = System.Windows;
using SDX = SharpDX;
using SDX9 = SharpDX.Direct3D9;

using A;



namespace Arction.WPF.LightningChartUltimate
{
	public sealed partial class LightningChartUltimate : ContentControl, IChartNode
	{
		#region protected render methods

		/// <summary>
		/// Draws every series in aListSeries on plane aiPlane, clipped to axisX.CS for plane 0 and
		/// axisX.DS otherwise; the antialiasing setting and clip rectangle are restored at the end
		/// unless the method returns early.
		/// </summary>
		private void DOC(IList<Arction.WPF.LightningChartUltimate.SeriesXY.HighLowSeriesBase> aListSeries, int aiPlane, Arction.WPF.LightningChartUltimate.Axes.AxisX axisX, double xToRender, double xLimitMax, bool clearZBuffer, int d3dCurrentScrollFrameLocal)
		{
			// Per-series m_rd.DG calls overwrite this setting, so it is kept for the restore at
			// the end.
			bool aCachedAntialiasing = m_rd.FC;

			System.Drawing.RectangleF chartRectangle;
			if (aiPlane == 0)
				chartRectangle = axisX.CS;
			else
				chartRectangle = axisX.DS;
			// epCount ends as the largest BJB count over all series and sizes the CG call; for
			// example, counts 3 and 5 give 5.
			int epCount = 0;
			bool isAnyUsePalette = false;
			foreach (Arction.WPF.LightningChartUltimate.SeriesXY.HighLowSeriesBase a in aListSeries)
			{
				// SHD runs when BJB is missing or its count no longer matches m_listSteps, so BJB
				// is read only after that check.
				if (a.m_palette.BJB == null || a.m_palette.m_listSteps.Count != a.m_palette.BJB.Count)
					a.m_palette.SHD();
				if (epCount < a.m_palette.BJB.Count)
					epCount = a.m_palette.BJB.Count;
				// True if at least one series has its palette enabled with one or more steps.
				isAnyUsePalette |= a.m_bUsePalette && a.m_palette != null && 0 < a.m_palette.m_listSteps.Count;
			}
			if (isAnyUsePalette)
			{
				// A null result from CG ends the method before any series is drawn, with clip and
				// antialiasing left unchanged.
				m_rd.HC = m_rd.CG(JJ.h.N2, epCount);
				if (m_rd.HC == null)
					return;
				m_rd.HC.Technique = global::A.DK.B(20788);
			}
			// Without an axis layout the Layered rules apply.
			YAxesLayout yAxesLayout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
				yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

			foreach (Arction.WPF.LightningChartUltimate.SeriesXY.HighLowSeriesBase a in aListSeries)
			{
				if (a.A == null || a.B == null)
					a.SetSubNodeOwners(m_viewXY);
				// clearZBuffer sends hidden series through the drawing path as well.
				if (a.m_bVisible || clearZBuffer)
				{
					if (a.JB != null)
					{
						if (!a.LF)
						{
							int iGraphInstance;
							iGraphInstance = m_viewXY.m_listYAxes.IndexOf(a.JB);

							// Layered layout maps every series to instance 0, so a Y axis missing
							// from m_listYAxes (IndexOf gives -1) skips the series only in other
							// layouts.
							if (yAxesLayout == YAxesLayout.Layered)
								iGraphInstance = 0;

							if (0 <= iGraphInstance)
							{
								bool useAAorig;
								useAAorig = a.m_bAntialias;
								bool useAA = a.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal;
								bool useAALow = false;
								if (a.m_lineStyleLow != null)
								{
									useAALow = a.m_lineStyleLow.m_enumAntiAliasing == LineAntialias.Normal;
								}

								// Cleared for this plane after drawing starts; EOC reads it to
								// choose whether to rebuild.
								a.m_aHasPointsChangedSinceLastDrawdataUpdate[aiPlane] = false;

								bool isScrolling = a.IR;

								float graphTop;
								float graphHeight;
								a.JB.GetGraphSegmentTopAndHeight(out graphTop, out graphHeight);
								System.Drawing.RectangleF a_m_CS = chartRectangle;
								// With Stacked or Segmented layout the clip is cut to the Y axis
								// segment; a chart top of 0 and height of 400 with a segment top
								// of 200 and height of 300 intersect to top 200, height 200.
								if (a.m_bLimitYToStackSegment)
								{
									if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
									{
										a_m_CS = new System.Drawing.RectangleF(chartRectangle.Left, graphTop, chartRectangle.Width, graphHeight);
										a_m_CS.Intersect(chartRectangle);
									}
								}

								m_rd.SG(a_m_CS);

								// HC is begun before both fill passes and ended after them, so the
								// palette applies only to the fills, not to lines or points.
								if (a.m_bUsePalette && a.m_palette != null && 0 < a.m_palette.m_listSteps.Count)
								{
									m_rd.HC.Begin();
									XNC(a.JB, a.m_palette);
									m_rd.HC.BeginPass(0);
								}

								if (aiPlane == 0)
								{
									XI mainBuffer = null;
									// In Scrolling mode, m_rd.VI is used when EOC set IR;
									// otherwise a single buffer is reused as it is, and more go
									// through m_rd.UI with the JR offset. In other modes UI runs
									// only on a non-empty list.
									if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
									{
										if (isScrolling)
											mainBuffer = m_rd.VI(a.UQ, a.JR);
										else if (a.UQ.Count == 1)
											mainBuffer = a.UQ[0];
										else
											mainBuffer = m_rd.UI(a.UQ, a.JR);
									}
									else
									{
										if (a.UQ.Count > 0)
											mainBuffer = m_rd.UI(a.UQ);
									}
									// UQ is cleared and gets back only the reduced buffer, so
									// after this pass it holds at most one entry.
									a.UQ.Clear();
									XI bLow = null;
									// HLC is called only when UE is set; its result is passed to
									// m_rd.VG after each m_rd.UG of this series.
									if (a.UE != null)
										bLow = HLC(a, xToRender, xLimitMax, graphTop, graphHeight);
									if (mainBuffer != null)
									{
										a.UQ.Add(mainBuffer);
										m_rd.DG(useAAorig);

										SDX9.Surface zbufFrame = null;
										// With clearZBuffer and m_rd.Q, the current depth stencil
										// surface is saved before OF and put back after AQC, so
										// the change lasts only for this draw.
										if (clearZBuffer)
										{
											if (m_rd.Q)
											{
												zbufFrame = m_rd.TD.DepthStencilSurface;
												m_rd.OF();
											}
										}
										// The stencil is reset to 0 before each UG call so no
										// earlier pass affects this one.
										m_rd.TD.Clear(SDX9.ClearFlags.Stencil, DBB, 1.0f, 0);

										m_rd.UG(mainBuffer);
										if (bLow != null)
											m_rd.VG(bLow);
										// AQC gets false for the UQ buffer and true for the WQ
										// buffer, which EOC fills from the second output of the
										// same BL call.
										AQC(a, false);
										if (clearZBuffer)
										{
											if (m_rd.Q)
												m_rd.TD.DepthStencilSurface = zbufFrame;
										}
									}
									// Stencil testing is turned off between the two fill passes.
									m_rd.TD.SetRenderState(SDX9.RenderState.StencilEnable, false);
									mainBuffer = null;
									//Second
									if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
									{
										// Unlike the other modes, Scrolling mode calls UI on WQ
										// even when it is empty.
										mainBuffer = m_rd.UI(a.WQ, a.JR);
									}
									else
									{
										if (a.WQ.Count > 0)
											mainBuffer = m_rd.UI(a.WQ);
									}
									a.WQ.Clear();
									if (mainBuffer != null)
									{
										a.WQ.Add(mainBuffer);
										m_rd.DG(useAAorig);

										SDX9.Surface zbufFrame = null;
										if (clearZBuffer)
										{
											if (m_rd.Q)
											{
												zbufFrame = m_rd.TD.DepthStencilSurface;
												m_rd.OF();
											}
										}
										m_rd.TD.Clear(SDX9.ClearFlags.Stencil, DBB, 1.0f, 0);

										m_rd.UG(mainBuffer);
										if (bLow != null)
											m_rd.VG(bLow);
										AQC(a, true);
										if (clearZBuffer)
										{
											if (m_rd.Q)
												m_rd.TD.DepthStencilSurface = zbufFrame;
										}
									}
									if (a.m_bUsePalette && a.m_palette != null && 0 < a.m_palette.m_listSteps.Count)
									{
										m_rd.HC.EndPass();
										m_rd.HC.End();
									}

									m_rd.TD.SetRenderState(SDX9.RenderState.StencilEnable, false);

									// Lines are drawn when the high line is visible with SQ
									// entries or the low line with QQ entries; QQ is drawn first
									// with the low style's antialiasing, then SQ with the high
									// style's.
									if (((a.m_bLineVisible && 0 < a.SQ.Count) || (a.m_bLineVisibleLow && 0 < a.QQ.Count)))
									{
										if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
										{
											if (isScrolling)
											{
												mainBuffer = m_rd.VI(a.QQ, a.JR);
											}
											else
											{
												mainBuffer = m_rd.UI(a.QQ, a.JR);
											}
											a.QQ.Clear();
											// With a bLow buffer, the stencil is prepared from KW
											// and bLow before the lines and WG runs after them,
											// bracketing both line draws.
											if (bLow != null)
											{
												m_rd.TD.Clear(SDX9.ClearFlags.Stencil, DBB, 1.0f, 0);
												m_rd.UG(KW);
												m_rd.VG(bLow);
											}
											if (mainBuffer != null)
											{
												a.QQ.Add(mainBuffer);
												m_rd.DG(useAALow);
												m_rd.WI(mainBuffer);
											}



											if (isScrolling)
											{
												mainBuffer = m_rd.VI(a.SQ, a.JR);
											}
											else
											{
												mainBuffer = m_rd.UI(a.SQ, a.JR);
											}
											a.SQ.Clear();
											if (mainBuffer != null)
											{
												a.SQ.Add(mainBuffer);
												m_rd.DG(useAA);
												m_rd.WI(mainBuffer);
											}

											if (bLow != null)
												m_rd.WG();
										}
										else
										{
											// The cached vertex buffer path is used only for a
											// solid high-line pattern in Sweeping mode after the
											// first scroll frame.
											bool useVB = (a.m_lineStyle.m_enumPattern == LinePattern.Solid) //If only solid
														&& (axisX.m_enumScrollMode == XAxisScrollMode.Sweeping)
														&& (d3dCurrentScrollFrameLocal > 1);
											XI vb;
											vb = null;

											// More than one QQ entry is reduced with UI into a
											// single entry; a single entry is reused as it is.
											if (1 < a.QQ.Count)
											{
												mainBuffer = m_rd.UI(a.QQ);
												a.QQ.Clear();
												if (mainBuffer != null)
													a.QQ.Add(mainBuffer);
											}
											if (0 < a.QQ.Count)
												vb = a.QQ[0];
											if (useVB && vb != null)
											{
												// When IK reports vb, the cached YQ is disposed and
												// the plain WI path is used; JK still runs
												// afterwards whenever QQ has an entry and writes
												// a.DG.
												if (m_rd.IK(vb))
												{
													useVB = false;
													if (a.YQ != null)
													{
														a.YQ.Dispose();
														a.YQ = null;
													}
												}
												
    											if (0 < a.QQ.Count)
    												a.YQ = m_rd.JK(a.YQ, vb, true, out a.DG);
											}

											if (bLow != null)
											{
												m_rd.TD.Clear(SDX9.ClearFlags.Stencil, DBB, 1.0f, 0);
												m_rd.UG(KW);
												m_rd.VG(bLow);
											}

											if (vb != null)
											{
												m_rd.DG(useAALow);
												// With useVB, KK draws from the cached YQ and a.DG;
												// otherwise WI draws vb directly.
												if (useVB)
												{
													m_rd.KK((SDX9.VertexBuffer)a.YQ, vb, a.DG);
												}
												else
												{
													m_rd.WI(vb);
												}
											}

											vb = null;
											if (1 < a.SQ.Count)
											{
												mainBuffer = m_rd.UI(a.SQ);
												a.SQ.Clear();
												if (mainBuffer != null)
													a.SQ.Add(mainBuffer);
											}
											if (0 < a.SQ.Count)
												vb = a.SQ[0];

											// The SQ list follows the same steps as QQ, caching in
											// ZQ instead of YQ.
											if (useVB)
											{
												if (m_rd.IK(vb))
												{
													useVB = false;
													if (a.ZQ != null)
													{
														a.ZQ.Dispose();
														a.ZQ = null;
													}
												}
												
    											if (0 < a.SQ.Count)
    												a.ZQ = m_rd.JK(a.ZQ, vb, true, out a.DG);
											}

											if (vb != null)
											{
												m_rd.DG(useAA);
												if (useVB)
												{
													m_rd.KK((SDX9.VertexBuffer)a.ZQ, vb, a.DG);
												}
												else
												{
													m_rd.WI(vb);
												}
											}

											if (bLow != null)
												m_rd.WG();
										}
									}

									// Points use CR for the low buffer and ER for the high one,
									// with KR as the scroll offset in Scrolling mode and no offset
									// in the other modes.
									if (a.m_bPointsVisibleLow || a.m_bPointsVisibleHigh)
									{
										XI bufferLow;
										XI borderLow;

										if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
										{
											if (isScrolling)
											{
												bufferLow = m_rd.VI(a.CR, a.KR);
												borderLow = m_rd.VI(a.ER, a.KR);
											}
											else
											{
												bufferLow = m_rd.UI(a.CR, a.KR);
												borderLow = m_rd.UI(a.ER, a.KR);
											}
										}
										else
										{
											bufferLow = m_rd.UI(a.CR);
											borderLow = m_rd.UI(a.ER);
										}

										a.CR.Clear();
										// The low antialiasing is set only when a low point style
										// exists; otherwise the previous setting stays for CR.
										if (a.m_pointStyleLow != null)
											m_rd.DG(a.m_pointStyleLow.m_bAntialiasing);

										if (bLow != null)
										{
											m_rd.TD.Clear(SDX9.ClearFlags.Stencil, DBB, 1.0f, 0);
											m_rd.UG(KW);
											m_rd.VG(bLow);
										}

										if (bufferLow != null)
										{
											a.CR.Add(bufferLow);
											m_rd.WI(bufferLow);
										}

										a.ER.Clear();
										m_rd.DG(a.m_pointStyleHigh.m_bAntialiasing);
										if (borderLow != null)
										{
											a.ER.Add(borderLow);
											m_rd.WI(borderLow);
										}

										if (bLow != null)
											m_rd.WG();
									}
								}
								else
								{
									//Second plane
									XI bufferLow = null;
									// Plane 1 has no scroll handling; each list is reduced by UI
									// with no offset, then fills, lines and points are drawn in
									// the same order as on plane 0.
									if (a.UE != null)
										bufferLow = HLC(a, xToRender, xLimitMax, graphTop, graphHeight);

									XI b = null;

									// VQ and XQ are the fill pair for this plane, drawn with AQC
									// false and true as on plane 0.
									b = m_rd.UI(a.VQ);
									a.VQ.Clear();

									if (b != null)
									{
										a.VQ.Add(b);
										m_rd.DG(useAAorig);
										m_rd.TD.Clear(SDX9.ClearFlags.Stencil, DBB, 1.0f, 0);
										m_rd.UG(b);
										if (bufferLow != null)
											m_rd.VG(bufferLow);
										AQC(a, false);
									}

									b = m_rd.UI(a.XQ);
									a.XQ.Clear();
									if (b != null)
									{
										a.XQ.Add(b);
										m_rd.DG(useAAorig);
										m_rd.TD.Clear(SDX9.ClearFlags.Stencil, DBB, 1.0f, 0);
										m_rd.UG(b);
										if (bufferLow != null)
											m_rd.VG(bufferLow);
										AQC(a, true);
									}

									if (a.m_bUsePalette && a.m_palette != null && 0 < a.m_palette.m_listSteps.Count)
									{
										m_rd.HC.EndPass();
										m_rd.HC.End();
									}

									m_rd.TD.SetRenderState(SDX9.RenderState.StencilEnable, false);
									// RQ holds the low line and TQ the high line, matching where
									// EOC stores the two ZG results for this plane.
									if (a.m_bLineVisible && 0 < a.TQ.Count || a.m_bLineVisibleLow && 0 < a.RQ.Count)
									{
										b = m_rd.UI(a.RQ);
										a.RQ.Clear();

										if (bufferLow != null)
										{
											m_rd.TD.Clear(SDX9.ClearFlags.Stencil, DBB, 1.0f, 0);
											m_rd.UG(KW);
											m_rd.VG(bufferLow);
										}

										if (b != null)
										{
											a.RQ.Add(b);
											m_rd.DG(useAALow);
											m_rd.WI(b);
										}
										b = m_rd.UI(a.TQ);
										a.TQ.Clear();
										if (b != null)
										{
											a.TQ.Add(b);
											m_rd.DG(useAA);
											m_rd.WI(b);
										}
										if (bufferLow != null)
											m_rd.WG();
									}

									if (a.m_bPointsVisibleLow || a.m_bPointsVisibleHigh)
									{
										if (bufferLow != null)
										{
											m_rd.TD.Clear(SDX9.ClearFlags.Stencil, DBB, 1.0f, 0);
											m_rd.UG(KW);
											m_rd.VG(bufferLow);
										}

										// DR holds low points and FR high points for this plane.
										b = m_rd.UI(a.DR);
										a.DR.Clear();
										if (b != null)
										{
											a.DR.Add(b);
											m_rd.DG(a.m_pointStyleLow.m_bAntialiasing);
											m_rd.WI(b);
										}

										XI bufferHigh = m_rd.UI(a.FR);
										a.FR.Clear();
										if (bufferHigh != null)
										{
											a.FR.Add(bufferHigh);
											m_rd.DG(a.m_pointStyleHigh.m_bAntialiasing);
											m_rd.WI(bufferHigh);
										}

										if (bufferLow != null)
											m_rd.WG();
									}
								}

								// MPC runs once for each series that reached drawing, on both
								// planes.
								MPC(xToRender, xLimitMax, a, aiPlane, d3dCurrentScrollFrameLocal);
							}
						}
					}
				}
			}

			// Restores the antialiasing saved at the start and the full chart clip, undoing any
			// segment clip.
			m_rd.DG(aCachedAntialiasing);
			m_rd.SG(chartRectangle);
		}

		/// <summary>
		/// Rebuilds the fill, line and point buffers of one series when its points changed or the X
		/// axis moved, and records the scroll offset DOC applies.
		/// </summary>
		private void EOC(Arction.WPF.LightningChartUltimate.SeriesXY.HighLowSeriesBase graph, int aiPlane, double xToRender, double xLimitMax, double xLimitMin, int d3dCurrentScrollFrameLocal)
		{
			//lines & point have to be calc even if not visible- for auto-scaling valid even though not visible data
			graph.LF = false;
			// SVB can set LF; when LF is set or JB is missing, no buffer work happens and DOC
			// skips the series as well.
			graph.SVB(ref graph.LF);
			if (graph.JB == null)
				return;
			if (graph.LF)
				return;

			// A ChartException is thrown when RED or SED returns false.
			if (!m_viewXY.RED(graph))
				throw new ChartException(ErrorType.InvalidAxisIndexForSeries, global::A.DK.B(21976), DateTime.Now);
			if (!m_viewXY.SED(graph))
				throw new ChartException(ErrorType.InvalidAxisIndexForSeries, global::A.DK.B(22108), DateTime.Now);

			//Determine graph instance to use.
			int iGraphInstance;
			iGraphInstance = m_viewXY.m_listYAxes.IndexOf(graph.JB);

			YAxesLayout yAxesLayout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
				yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

			if (yAxesLayout == YAxesLayout.Layered)
				iGraphInstance = 0;

			// A negative index is possible only outside Layered layout, where the Y axis is absent
			// from m_listYAxes.
			if (iGraphInstance < 0)
				return;

			//Assign X Axis.
			Arction.WPF.LightningChartUltimate.Axes.AxisX axisX = graph.IB;
			if (axisX == null || graph.JB == null)
				return;

			bool bCoordsChanged = false; //Have X or Y coordinates changed.
			bool bRegenerateWholeBuffer = false;
			bool bCoordsChangedHoriz = false;

			bool reversedXAxis = graph.IB.m_bReversed;
			// Changed points mark only coordinates on plane 0 but force a whole-buffer rebuild on
			// the other plane.
			if (graph.m_aHasPointsChangedSinceLastDrawdataUpdate[aiPlane])
			{
				if (aiPlane == 0)
				{
					bCoordsChanged = true;
				}
				else
				{
					bRegenerateWholeBuffer = true;
				}
			}
			// With axisX.ES set, a BF below XE - 1 also forces a rebuild; BF 3 and XE 10 give 3 <
			// 9.
			if (graph.BF < (graph.XE - 1) && axisX.ES)
			{
				bCoordsChanged = true;
				bCoordsChangedHoriz = true;
			}

			float xScrollOffsetInPixels = 0;
			int flags = 0;
			// Passed to ZG as 1 once BF is positive.
			if (0 < graph.BF)
				flags = 1;



			bool isNewMainBuffer = false;

			float graphWidth = graph.ZF;
			bool scrollOffsetApplied = false;

			if (bCoordsChanged || bRegenerateWholeBuffer)
			{
				// aiMode is 2 only on plane 1 with an empty VQ; every other case stays 1.
				int aiMode = 1;
				if (0 == aiPlane && graph.UQ.Count == 0)
				{
					aiMode = 1;
				}
				else if (1 == aiPlane && graph.VQ.Count == 0)
				{
					aiMode = 2;
				}
				//Scrolling
				double xCoordOffset = graph.VF;
				float graphLimitMin = graph.WF;
				int autoScrollFrameBeforeScroll = graph.BF;

				//Create point envelope data structure for LINE and Point
				bool isChanged = false;
				global::A.JH[] Col = graph.CFC(xToRender, xLimitMax, SZ, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, aiPlane, xLimitMin, aiMode, graphWidth);
				isChanged = !(graph.BF == autoScrollFrameBeforeScroll);

				// New buffers are built only when BF moved or the change was horizontal;
				// otherwise, with ES set, WF is reset to its captured value.
				if (isChanged || bCoordsChangedHoriz)
				{
					//Get the shifting amount when scrolling
					if (axisX.ES && xCoordOffset != double.MinValue)
					{
						// The shift is the pixel position of VF minus the captured WF; a
						// coordinate of 250 with WF 240 gives 10 pixels, and OOC then adjusts it
						// when rounding is enabled.
						float fNewValue = axisX.ValueToCoord(xCoordOffset) - graphLimitMin;
						xScrollOffsetInPixels = fNewValue;
						if (graph.m_bScrollModeShiftPixelRounding)
						{
							xScrollOffsetInPixels = OOC((Arction.WPF.LightningChartUltimate.SeriesXY.PointLineSeriesBase)graph, xScrollOffsetInPixels);
						}
						scrollOffsetApplied = true;
					}

					if (Col != null)
					{
						XI newVertexBufferReversed = new XI();
						XI newVertexBuffer;
						// BL yields a pair of buffers; plane 0 stores them in UQ and WQ, the other
						// plane in VQ and XQ.
						newVertexBuffer = m_rd.BL(Col, graph.HR, graph.GR, reversedXAxis, out newVertexBufferReversed);

						if (aiPlane == 0)
						{
							graph.UQ.Add(newVertexBuffer);
							graph.WQ.Add(newVertexBufferReversed);
						}
						else
						{
							graph.VQ.Add(newVertexBuffer);
							graph.XQ.Add(newVertexBufferReversed);
						}

						//lines

						if (graph.m_bLineVisible || graph.m_bLineVisibleLow)
						{
							bool b1 = graph.m_bLineVisible;
							bool b2 = graph.m_bLineVisibleLow;

							// The test reads as (K non-zero and highlight non-zero) or SE;
							// highlighted lines are 2 pixels wider, with colors blended halfway
							// toward BZ when blinking (QZ counts each blink build) or toward
							// DefaultColors.I otherwise.
							if (0 != graph.K && 0 != graph.m_mouseHighlight || graph.SE)
							{
								graph.RE = true;
								LineStyle lineStyle = new LineStyle(null);
								lineStyle.m_fWidth = graph.m_lineStyle.m_fWidth + 2;
								lineStyle.m_enumPattern = graph.m_lineStyle.m_enumPattern;
								lineStyle.m_iPatternScale = graph.m_lineStyle.m_iPatternScale;
								lineStyle.m_enumJointMitering = graph.m_lineStyle.m_enumJointMitering;
								lineStyle.m_enumAntiAliasing = graph.m_lineStyle.m_enumAntiAliasing;
								LineStyle lineStyleLow = null;
								if (graph.m_lineStyleLow != null)
								{
									lineStyleLow = new LineStyle(null);
									lineStyleLow.m_fWidth = graph.m_lineStyleLow.m_fWidth + 2;
									lineStyleLow.m_enumPattern = graph.m_lineStyleLow.m_enumPattern;
									lineStyleLow.m_iPatternScale = graph.m_lineStyleLow.m_iPatternScale;
									lineStyleLow.m_enumJointMitering = graph.m_lineStyleLow.m_enumJointMitering;
									lineStyleLow.m_enumAntiAliasing = graph.m_lineStyleLow.m_enumAntiAliasing;
								}

								if (graph.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									QZ++;
									lineStyle.m_color = ChartTools.CalcGradient(graph.m_lineStyle.m_color, BZ, 50);
									if (lineStyleLow != null)
										lineStyleLow.m_color = ChartTools.CalcGradient(graph.m_lineStyleLow.m_color, BZ, 50);
								}
								else
								{
									lineStyle.m_color = ChartTools.CalcGradient(graph.m_lineStyle.m_color, DefaultColors.I, 50);
									if (lineStyleLow != null)
										lineStyleLow.m_color = ChartTools.CalcGradient(graph.m_lineStyleLow.m_color, DefaultColors.I, 50);
								}
								// ZG's first result goes to QQ or RQ and its second to SQ or TQ; a
								// null result leaves that list unchanged.
								List<XI> newLineBuffers = m_rd.ZG(Col, b2, b1, lineStyleLow, lineStyle, flags);

								if (aiPlane == 0)
								{
									if (newLineBuffers[0] != null)
										graph.QQ.Add(newLineBuffers[0]);
									if (newLineBuffers[1] != null)
										graph.SQ.Add(newLineBuffers[1]);
								}
								else
								{
									if (newLineBuffers[0] != null)
										graph.RQ.Add(newLineBuffers[0]);
									if (newLineBuffers[1] != null)
										graph.TQ.Add(newLineBuffers[1]);
								}
							}
							else
							{
								graph.RE = false;
								List<XI> newLineBuffers = m_rd.ZG(Col, b2, b1, graph.m_lineStyleLow, graph.m_lineStyle, flags);
								if (aiPlane == 0)
								{
									if (newLineBuffers[0] != null)
										graph.QQ.Add(newLineBuffers[0]);
									if (newLineBuffers[1] != null)
										graph.SQ.Add(newLineBuffers[1]);
								}
								else
								{
									if (newLineBuffers[0] != null)
										graph.RQ.Add(newLineBuffers[0]);
									if (newLineBuffers[1] != null)
										graph.TQ.Add(newLineBuffers[1]);
								}
							}
						}
					}
				}
				else if (axisX.ES)
				{
					graph.WF = graphLimitMin;
				}

				//Point line
				if ((graph.m_bPointsVisibleHigh || graph.m_bPointsVisibleLow) && (graph.m_pointStyleHigh != null || graph.m_pointStyleLow != null))
				{
					double graphScrollOffsetLimitMin = graph.AF;
					float graphScaleFactor = graph.XF;

					int autoScrollFrameBeforeScrollLocal = graph.EF;

					// aiMode2 is 1 only on plane 1 with an empty TF; every other case stays 0.
					int aiMode2 = 0;
					if (0 == aiPlane)
					{
						if (graph.SF.Count == 0)
						{
							aiMode2 = 0;
						}
					}
					else
					{
						if (graph.TF.Count == 0)
						{
							aiMode2 = 1;
						}
					}
					PointFloat[] pfFlipped = null;
					// calcHeights feeds the high point buffers and pfFlipped, returned through the
					// out parameter, feeds the low ones.
					PointFloat[] calcHeights = graph.CPB(xToRender, xLimitMax, SZ, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, aiPlane, xLimitMin, aiMode2, out pfFlipped, graphWidth);
					bool isPointsChanged = !(graph.EF == autoScrollFrameBeforeScrollLocal);
					if (isPointsChanged)
					{
						// The point shift is computed here only in Scrolling mode and only when
						// the line stage did not already set it, using AF and XF.
						if (axisX.ES && xCoordOffset != double.MinValue && !scrollOffsetApplied && axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
						{
							//Get the shifting amount when scrolling
							float fNewValue = axisX.ValueToCoord(graphScrollOffsetLimitMin) - graphScaleFactor;
							xScrollOffsetInPixels = fNewValue;
							if (graph.m_bScrollModeShiftPixelRounding)
							{
								xScrollOffsetInPixels = OOC((Arction.WPF.LightningChartUltimate.SeriesXY.PointLineSeriesBase)graph, xScrollOffsetInPixels);
							}
						}
						if (calcHeights != null)
						{
							if (graph.m_bPointsVisibleHigh && null != graph.m_pointStyleHigh && Shape.Bitmap == graph.m_pointStyleHigh.m_enumShape)
							{
								// A bitmap texture is created with JH when the style has none or
								// QH reports the existing one.
								if (graph.m_pointStyleHigh.TT == null || m_rd.QH(graph.m_pointStyleHigh.TT))
								{
									graph.m_pointStyleHigh.TT = m_rd.JH(graph.m_pointStyleHigh.m_bitmapImage, graph.m_pointStyleHigh.m_btBitmapAlphaLevel, false);
								}
							}
							if (graph.m_bPointsVisibleLow && null != graph.m_pointStyleLow && Shape.Bitmap == graph.m_pointStyleLow.m_enumShape)
							{
								if (graph.m_pointStyleLow.TT == null || m_rd.QH(graph.m_pointStyleLow.TT))
								{
									graph.m_pointStyleLow.TT = m_rd.JH(graph.m_pointStyleLow.m_bitmapImage, graph.m_pointStyleLow.m_btBitmapAlphaLevel, false);
								}
							}

							// AreaSeries never gets low point buffers, even when low points are
							// visible.
							PointShapeStyle usedPointShapeStyleLow = graph.m_bPointsVisibleLow ? (graph is Arction.WPF.LightningChartUltimate.SeriesXY.AreaSeries ? null : graph.m_pointStyleLow) : null;
							PointShapeStyle usedPointShapeStyleHigh = graph.m_bPointsVisibleHigh ? graph.m_pointStyleHigh : null;


							if (0 != graph.K && 0 != graph.m_mouseHighlight || graph.SE)
							{
								graph.RE = true;
								SD.Color tColor = DefaultColors.I;

								if (graph.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									QZ++;
									tColor = BZ;
								}
								// The highlighted copies are 2 pixels larger with fill colors and
								// tint blended halfway; the border color is kept, and an existing
								// texture and bitmap clone are reused. Each copy is made only
								// when its style is in use.
								PointShapeStyle pointShapeStyleHigh2 = null;
								if (usedPointShapeStyleHigh != null)
								{
									pointShapeStyleHigh2 = new PointShapeStyle(null, usedPointShapeStyleHigh.m_enumShape, ChartTools.CalcGradient(usedPointShapeStyleHigh.m_color1, tColor, 50), ChartTools.CalcGradient(usedPointShapeStyleHigh.m_color2, tColor, 50), ChartTools.CalcGradient(usedPointShapeStyleHigh.m_color3, tColor, 50), usedPointShapeStyleHigh.m_colorBorder, usedPointShapeStyleHigh.m_fWidth + 2, usedPointShapeStyleHigh.m_fHeight + 2, usedPointShapeStyleHigh.m_fBorderWidth, usedPointShapeStyleHigh.m_fAngle, usedPointShapeStyleHigh.m_enumGradientFill, usedPointShapeStyleHigh.m_enumLinearGradientDirection, null);
									pointShapeStyleHigh2.ST = false;
									if (usedPointShapeStyleHigh.m_bitmapImage != null) pointShapeStyleHigh2.m_bitmapImage = (SD.Image)usedPointShapeStyleHigh.m_bitmapImage.Clone();
									pointShapeStyleHigh2.PT = usedPointShapeStyleHigh.PT;
									pointShapeStyleHigh2.QT = usedPointShapeStyleHigh.QT;
									pointShapeStyleHigh2.TT = usedPointShapeStyleHigh.TT;
									pointShapeStyleHigh2.m_colorBitmapImageTint = ChartTools.CalcGradient(usedPointShapeStyleHigh.m_colorBitmapImageTint, tColor, 50);
								}
								PointShapeStyle pointShapeStyleLow2 = null;
								if (usedPointShapeStyleLow != null)
								{
									pointShapeStyleLow2 = new PointShapeStyle(null, usedPointShapeStyleLow.m_enumShape, ChartTools.CalcGradient(usedPointShapeStyleLow.m_color1, tColor, 50), ChartTools.CalcGradient(usedPointShapeStyleLow.m_color2, tColor, 50), ChartTools.CalcGradient(usedPointShapeStyleLow.m_color3, tColor, 50), usedPointShapeStyleLow.m_colorBorder, usedPointShapeStyleLow.m_fWidth + 2, usedPointShapeStyleLow.m_fHeight + 2, usedPointShapeStyleLow.m_fBorderWidth, usedPointShapeStyleLow.m_fAngle, usedPointShapeStyleLow.m_enumGradientFill, usedPointShapeStyleLow.m_enumLinearGradientDirection, null);
									pointShapeStyleLow2.ST = false;
									if (usedPointShapeStyleLow.m_bitmapImage != null) pointShapeStyleLow2.m_bitmapImage = (SD.Image)usedPointShapeStyleLow.m_bitmapImage.Clone();
									pointShapeStyleLow2.PT = usedPointShapeStyleLow.PT; 
									pointShapeStyleLow2.QT = usedPointShapeStyleLow.QT; 
									pointShapeStyleLow2.TT = usedPointShapeStyleLow.TT;
									pointShapeStyleLow2.m_colorBitmapImageTint = ChartTools.CalcGradient(usedPointShapeStyleLow.m_colorBitmapImageTint, tColor, 50);
								}
								if (aiPlane == 0)
								{
									if (pointShapeStyleLow2 != null)
										graph.CR.Add(m_rd.AI(pfFlipped, pointShapeStyleLow2, !graph.m_bMouseInteraction, false));
									if (pointShapeStyleHigh2 != null)
										graph.ER.Add(m_rd.AI(calcHeights, pointShapeStyleHigh2, !graph.m_bMouseInteraction, false));
								}
								else
								{
									if (pointShapeStyleLow2 != null)
										graph.DR.Add(m_rd.AI(pfFlipped, pointShapeStyleLow2, !graph.m_bMouseInteraction, false));
									if (pointShapeStyleHigh2 != null)
										graph.FR.Add(m_rd.AI(calcHeights, pointShapeStyleHigh2, !graph.m_bMouseInteraction, false));
								}
							}
							else
							{
								// RE is set here as in the highlighted branch, so after a point
								// rebuild RE is true even if the line stage set it false.
								graph.RE = true;
								if (aiPlane == 0)
								{
									if (usedPointShapeStyleLow != null)
										graph.CR.Add(m_rd.AI(pfFlipped, usedPointShapeStyleLow, !graph.m_bMouseInteraction, false));
									if (usedPointShapeStyleHigh != null)
										graph.ER.Add(m_rd.AI(calcHeights, usedPointShapeStyleHigh, !graph.m_bMouseInteraction, false));
								}
								else
								{
									if (usedPointShapeStyleLow != null)
										graph.DR.Add(m_rd.AI(pfFlipped, usedPointShapeStyleLow, !graph.m_bMouseInteraction, false));
									if (usedPointShapeStyleHigh != null)
										graph.FR.Add(m_rd.AI(calcHeights, usedPointShapeStyleHigh, !graph.m_bMouseInteraction, false));
								}
							}
						}
					}
					else if (axisX.ES)
					{
						// Without a point scroll, XF is reset to its captured value.
						graph.XF = graphScaleFactor;
					}
				}
			}//bCoordsChanged
			else
			{
				if (axisX.ES)
				{
					// Without a rebuild, the shift is the pixel distance from the last rendered X
					// to xToRender and is added to WF before rounding; coordinates 100 and 90 give
					// 10, moving WF from 240 to 250.
					if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
					{
						//Get the shifting amount when scrolling
						float fNewValue = axisX.ValueToCoord(graph.m_stat.VisibleXMin) - axisX.ValueToCoord(xToRender);
						xScrollOffsetInPixels = fNewValue;
						graph.WF += xScrollOffsetInPixels;
						if (graph.m_bScrollModeShiftPixelRounding)
						{
							xScrollOffsetInPixels = OOC((Arction.WPF.LightningChartUltimate.SeriesXY.PointLineSeriesBase)graph, xScrollOffsetInPixels);
						}
					}
					// Any ES frame without a rebuild sets IR, sending DOC down the VI path in
					// Scrolling mode.
					isNewMainBuffer = true;
				}
			}

			// VisibleXMin becomes the base for the next call's shift; JR and KR get the same
			// offset, read by DOC for fills and lines, and for points.
			graph.m_stat.VisibleXMin = xToRender;
			graph.IR = isNewMainBuffer;
			graph.JR = xScrollOffsetInPixels;
			graph.KR = xScrollOffsetInPixels;
		}



		/// <summary>
		/// Does nothing unless m_rd exists and the chart is Rendering; a layer of any type other
		/// than the two checked ones is ignored.
		/// </summary>
		internal void FOC(Arction.WPF.LightningChartUltimate.Views.ViewXY.PersistentSeriesRenderingLayerBase persistentLayer)
		{
			if (m_rd != null && BBB == LightningChartUltimateState.Rendering)
			{
				if (persistentLayer is Arction.WPF.LightningChartUltimate.Views.ViewXY.PersistentSeriesRenderingLayer)
				{
					GOC((Arction.WPF.LightningChartUltimate.Views.ViewXY.PersistentSeriesRenderingLayer)persistentLayer);
				}
				else if (persistentLayer is Arction.WPF.LightningChartUltimate.Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
				{
					HOC((Arction.WPF.LightningChartUltimate.Views.ViewXY.PersistentSeriesRenderingIntensityLayer)persistentLayer);
				}
			}
		}

		#endregion
	}
}
