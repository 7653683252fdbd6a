/*
 * Renders every X axis and the vertical line cursors tied to an X axis, drawing straight to the
 * renderer held in wtenx. dmxal walks the axes in wtenb. A sweeping axis is split into two clipped
 * regions, one drawn over the axis range and one over the range shifted by its span. A
 * non-sweeping axis is drawn once, or once per scale-break segment. Each pass goes through dmxbn,
 * and text items are gathered in lists that are painted as batches. dmxam draws the cursors
 * assigned to one axis, tracks series values under them, and keeps hit rectangles for the tracked
 * points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.RenderingDefinitions;
using Image = System.Windows.Controls.Image;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
	{
		#region Renderer

		private void dmxal()
		{
			//Draw XAxis's linked cursors
			bool bCopyCoords = true;
			// These flags go unchanged into every dmxbn call below, so all axes and both scroll
			// modes share them.
			bool bDrawCoords = false;
			bool bCache = true; //cursor arrows are copied to custom cache

			// Shared by all axes and drained only after the loop, so crosshair coordinate texts
			// are painted after every axis.
			List<BatchTextDrawItem> listBreakDrawItems_PointCrosshairCoords = new List<BatchTextDrawItem>();

			//Store X ruler coords to paint later as batch. Ruler coords are painted after axes and series to paint them over series and axes.
			//Axis coordinates should use same rendering mode with axis.
			List<BatchTextDrawItem> listXAxisRulerCoords = new List<BatchTextDrawItem>();

			//Some axis title coordinates use multiline coord objects that must be stored and rendered separately over the rest of coordinates.
			//Coords may overlap because scale breaks may split coordinates to many axes.
			List<BatchTextDrawItem> listMultilineCoords = new List<BatchTextDrawItem>();

			// Rebuilt on each run; it receives the contents of listMultilineCoords after an axis
			// is finished.
			m_viewXY.cjkrg.Clear();

			// The rectangle qpnie returns now is handed back to qpnif at the very end, so the
			// state the caller set is restored after all axes.
			RectangleRD rcBeforeXAxes = wtenx.qpnie();
			for (int i = 0; i < wtenj; i++)
			{
				AxisX xAxis = wtenb[i];
				// wtenb and wtenk are read with the same index, so both must hold at least wtenj
				// entries.
				float cursorImageHeight = wtenk[i];
				if (xAxis != null)
					xAxis.yvwgk(m_viewXY);

				// Computed once per axis and passed to every dmxbn call made for that axis.
				bool DrawBreaks = xAxis.bcmmj(m_viewXY);
				if (xAxis.m_enumScrollMode == XAxisScrollMode.Sweeping)
				{
					int iSweepingId = 1;
					{
						double dXRange = xAxis.m_dMaximum - xAxis.m_dMinimum;
						// The gap is a percentage of the axis span in axis values. Example: min 0,
						// max 10, gap 5 gives 0.5, so a scroll position of 9.6 exceeds 9.5 and
						// selects case 2.
						double dSweepingGapPixels = xAxis.m_dSweepingGapPercents * dXRange / 100.0;
						if (xAxis.m_dScrollPos > xAxis.m_dMaximum - dSweepingGapPixels)
							iSweepingId = 2;
					}

					if (iSweepingId == 1)
					{
						// Case 1 draws the whole plot in a single pass over [minimum, maximum],
						// clipped with wteob.
						wtenx.qpnif(this.wteob);

						List<BatchTextDrawItem> listBreakDrawItems_XAxisMultilineCoords = new List<BatchTextDrawItem>();
						dmxbn(xAxis, 0, iSweepingId, cursorImageHeight, m_viewXY.cjkro.Height, 0,
							xAxis.m_dMinimum, xAxis.m_dMaximum,
							bCopyCoords, DrawBreaks, bCache, bDrawCoords, true,
							ref listBreakDrawItems_XAxisMultilineCoords, ref listBreakDrawItems_PointCrosshairCoords, ref listMultilineCoords);

						// The per-pass items are painted at once, and the list is then handed to
						// ExtensionsClass.qiqug.
						if (listBreakDrawItems_XAxisMultilineCoords.Count > 0)
							wtenx.qpnid(listBreakDrawItems_XAxisMultilineCoords);
						if (listMultilineCoords.Count > 0)
							m_viewXY.cjkrg.AddRange(listMultilineCoords);
						ExtensionsClass.qiqug(listBreakDrawItems_XAxisMultilineCoords);
					}
					else
					{
						double dXRange = xAxis.m_dMaximum - xAxis.m_dMinimum;
						double dSweepingGapPixels = xAxis.m_dSweepingGapPercents * dXRange / 100.0;
						// Start of the first region in axis values. Example: min 0, max 10, gap 5
						// %, scroll 12 gives 12 - 10 + 0.5 = 2.5.
						double dRenderStart1 = xAxis.m_dScrollPos - dXRange + dSweepingGapPixels;
						// The same gap in pixels over the plot width. Example: wtefr 800 with
						// margins 50 and 50 gives 700 * 5 / 100 = 35.
						int iSweepingXGapInPixels = MathRoutines.RoundToInt((this.wtefr - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * xAxis.m_dSweepingGapPercents / 100d);
						RectangleRD rdAxisRect = m_viewXY.cjkro;

						// cjlzm spans from the start pixel to the plot edge. When reversed it runs
						// from the axis rectangle's left minus one up to that pixel, otherwise
						// from that pixel to the right margin plus one.
						if (xAxis.m_bReversed)
						{
							xAxis.cjlzm.X = rdAxisRect.X - 1;
							xAxis.cjlzm.Width = MathRoutines.RoundToInt(xAxis.cuike(dRenderStart1, false, null) - m_viewXY.m_iMarginLeft);
						}
						else
						{
							xAxis.cjlzm.X = MathRoutines.RoundToInt(xAxis.cuike(dRenderStart1, false, null));
							xAxis.cjlzm.Width = this.wtefr - m_viewXY.m_iMarginRight - xAxis.cjlzm.X + 1;
						}

						// Zero or negative width skips this region entirely, for example when the
						// start pixel lies at or beyond the right edge.
						if (xAxis.cjlzm.Width > 0)
						{
							xAxis.cjlzm.Y = 0;
							xAxis.cjlzm.Height = this.wtefq;
							List<BatchTextDrawItem> listBreakDrawItems_XAxisMultilineCoords1 = new List<BatchTextDrawItem>();

							// Set before dmxbn so that its drawing is limited to this region.
							wtenx.qpnif(xAxis.cjlzm);
							// Section 0 over [minimum, maximum]. Unlike the other passes, this one
							// gathers multiline coords into listXAxisRulerCoords.
							dmxbn(xAxis, 0, iSweepingId, cursorImageHeight, m_viewXY.cjkro.Height, 0,
								xAxis.m_dMinimum, xAxis.m_dMaximum,
								bCopyCoords, DrawBreaks, bCache, bDrawCoords, true,
								ref listBreakDrawItems_XAxisMultilineCoords1, ref listBreakDrawItems_PointCrosshairCoords, ref listXAxisRulerCoords);

							// The region is temporarily widened to reach the chart edge, so the
							// ruler texts that lie outside the plot are not cut off.
							if (listBreakDrawItems_XAxisMultilineCoords1.Count > 0)
							{
								//Paint again ruler coords outside sweeping render area
								int tmpInt2 = (int)xAxis.cjlzm.Width;
								int tmpInt1 = (int)xAxis.cjlzm.X;
								if (xAxis.m_bReversed)
								{
									// Reversed: the region runs from x = 0 across the left margin
									// up to the old width.
									xAxis.cjlzm.Width = (m_viewXY.m_iMarginLeft + tmpInt2);
									xAxis.cjlzm.X = 0;
								}
								else
								{
									// Non-reversed: X is kept and the width reaches wtefr.
									xAxis.cjlzm.Width = (this.wtefr - tmpInt1);
								}
								wtenx.qpnif(xAxis.cjlzm);
								wtenx.qpnid(listBreakDrawItems_XAxisMultilineCoords1);
								// X and Width are put back so later code reads the original
								// region.
								xAxis.cjlzm.X = tmpInt1;
								xAxis.cjlzm.Width = tmpInt2;
							}
							// Reset to Empty so the next region starts without this one's limit.
							wtenx.qpnif(RectangleRD.Empty);
							ExtensionsClass.qiqug(listBreakDrawItems_XAxisMultilineCoords1);
						}

						//But normal rendering of main chart area
						//First get rendering dimensions
						bool bSweepingFlag = false;
						// cjlzn covers the part drawn with the range shifted by one span. When the
						// gap would push past the plot edge, the region is shortened by the gap
						// and bSweepingFlag records it.
						if (xAxis.m_bReversed)
						{
							int iX1 = MathRoutines.RoundToInt(xAxis.cuike(xAxis.m_dScrollPos - dXRange, false, null));
							xAxis.cjlzn.X = iX1;
							// Reversed: if the start pixel minus the gap falls left of the axis
							// rectangle, the width becomes the rectangle width less the gap.
							if (iX1 - iSweepingXGapInPixels < rdAxisRect.Left)
							{
								xAxis.cjlzn.Width = (rdAxisRect.Right - rdAxisRect.Left) - iSweepingXGapInPixels;
								bSweepingFlag = true;
							}
							else
							{
								xAxis.cjlzn.Width = rdAxisRect.Right - iX1;
							}
						}
						else
						{
							int iX2 = MathRoutines.RoundToInt(xAxis.cuike(xAxis.m_dScrollPos - dXRange, false, null));
							// Non-reversed: if the pixel plus the gap passes the right margin,
							// only the width is set, and X keeps its previous value. Example: iX2
							// 400, gap 35, wtefr 900, right margin 50 gives 435 <= 850, so X
							// becomes rdAxisRect.X - 1 and the width becomes 400 - X.
							if (iX2 + iSweepingXGapInPixels > this.wtefr - m_viewXY.m_iMarginRight)
							{
								xAxis.cjlzn.Width = this.wtefr - iSweepingXGapInPixels - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
								bSweepingFlag = true;
							}
							else
							{
								xAxis.cjlzn.X = rdAxisRect.X - 1;
								xAxis.cjlzn.Width = iX2 - xAxis.cjlzn.X;
							}
						}

						// A zero or negative width skips this region.
						if (xAxis.cjlzn.Width > 0)
						{
							List<BatchTextDrawItem> listBreakDrawItems_XAxisMultilineCoords = new List<BatchTextDrawItem>();

							xAxis.cjlzn.Y = 0;
							xAxis.cjlzn.Height = this.wtefq;
							wtenx.qpnif(xAxis.cjlzn);
							// Section 1 uses [minimum + span, maximum + span], so values one sweep
							// ahead land on the same pixels.
							dmxbn(xAxis, 1, iSweepingId, cursorImageHeight, m_viewXY.cjkro.Height, 0,
								xAxis.m_dMinimum + dXRange, xAxis.m_dMaximum + dXRange,
								bCopyCoords, DrawBreaks, bCache, bDrawCoords, true,
								ref listBreakDrawItems_XAxisMultilineCoords, ref listBreakDrawItems_PointCrosshairCoords, ref listMultilineCoords);

							if (listBreakDrawItems_XAxisMultilineCoords.Count > 0)
							{
								//Paint again ruler coords outside sweeping render area
								int tmpInt2 = (int)xAxis.cjlzn.Width;
								int tmpInt1 = (int)xAxis.cjlzn.X;
								// Widened to the chart edge only when the region was not shortened
								// by the gap. A shortened region keeps its size for the repaint.
								if (xAxis.m_bReversed)
								{
									if (!bSweepingFlag)
										xAxis.cjlzn.Width = this.wtefr - tmpInt1;
								}
								else
								{
									if (!bSweepingFlag)
									{
										xAxis.cjlzn.X = 0;
										xAxis.cjlzn.Width = (m_viewXY.m_iMarginLeft + tmpInt2);
									}
								}
								wtenx.qpnif(xAxis.cjlzn);
								wtenx.qpnid(listBreakDrawItems_XAxisMultilineCoords);
								// Restored, as in the first region.
								xAxis.cjlzn.X = tmpInt1;
								xAxis.cjlzn.Width = tmpInt2;
							}
							wtenx.qpnif(RectangleRD.Empty);
							ExtensionsClass.qiqug(listBreakDrawItems_XAxisMultilineCoords);
						}
					}
				}
				else
				{
					//Non sweeping

					xAxis.cjlzm = m_viewXY.cjkrp;
					// Non-sweeping: the region cjlzm comes from the view's cjkrp, and clipping is
					// reset to Empty.
					List<BatchTextDrawItem> listBreakDrawItems_XAxisMultilineCoords = new List<BatchTextDrawItem>();
					wtenx.qpnif(RectangleRD.Empty);

					//Scale breaks
					if (xAxis.cjlzr.nwegk != null && 0 < xAxis.cjlzr.nwegk.Count)
					{
						// One pass per scale-break segment. cjlzo is set to the segment index
						// before the call, so it holds that index while dmxbn runs.
						for (int i2 = 0; i2 < xAxis.cjlzr.nwegk.Count; i2++)
						{
							fxplx sb = xAxis.cjlzr.nwegk[i2]; //List index starts from top viewport
							xAxis.cjlzo = i2;

							// Each pass uses the segment's own bounds, jrdug and jrduh, and also
							// receives the segment object.
							dmxbn(xAxis, 0, 1, cursorImageHeight, m_viewXY.cjkro.Height, 0,
										sb.jrdug, sb.jrduh, //axis min and max

									  bCopyCoords, DrawBreaks, bCache, bDrawCoords, true,
								ref listBreakDrawItems_XAxisMultilineCoords, ref listBreakDrawItems_PointCrosshairCoords, ref listMultilineCoords,
								sb);
						}

						float dMinimum = 0;
						float dMaximum = 0;
						ScaleBreak brekMin = null;
						ScaleBreak brekMax = null;
						// cuila fills the two breaks and two floats by ref. Only brekMin is used
						// here, and it is drawn with dmxbo unless its style is None.
						xAxis.cuila(ref brekMin, ref brekMax, ref dMinimum, ref dMaximum);
						if (brekMin != null && brekMin.m_style != AxisRangeGapStyle.None)
							this.dmxbo(xAxis, null, brekMin);
					}
					else
					{
						// Without breaks the axis is drawn in one pass over its full range.
						this.dmxbn(xAxis, 0, 1, cursorImageHeight, m_viewXY.cjkro.Height, 0,
							xAxis.m_dMinimum, xAxis.m_dMaximum,
							bCopyCoords, DrawBreaks, bCache, bDrawCoords, true,
							ref listBreakDrawItems_XAxisMultilineCoords, ref listBreakDrawItems_PointCrosshairCoords, ref listMultilineCoords);
					}

					wtenx.qpnif(RectangleRD.Empty);

					if (listBreakDrawItems_XAxisMultilineCoords.Count > 0)
						wtenx.qpnid(listBreakDrawItems_XAxisMultilineCoords);
					if (listMultilineCoords.Count > 0)
						m_viewXY.cjkrg.AddRange(listMultilineCoords);
					ExtensionsClass.qiqug(listBreakDrawItems_XAxisMultilineCoords);
				}

				//Alignments might have been changed manually during drawXAxes. That is why states must be restored back to original values in the end of redraw.
				if (this.wtenl)
				{
					// Title, units and tick alignments are restored only when their saved list is
					// non-empty and the target object exists.
					if (this.wtene.Count != 0 && xAxis.m_title != null)
						xAxis.m_title.m_enumVertAlign = this.wtene[i];
					if (this.wtenf.Count != 0 && xAxis.m_units != null)
						xAxis.m_units.m_enumVertAlign = this.wtenf[i];
					// These two are indexed without a Count check, so wtend and wteng need an
					// entry for every axis whenever wtenl is set.
					xAxis.m_enumLabelsPos = this.wtend[i];
					xAxis.m_enumAlignment = this.wteng[i];
					if (this.wtenh.Count != 0 && xAxis.m_majorTickStyle != null)
						xAxis.m_majorTickStyle.m_enumAlignment = this.wtenh[i];
					if (this.wteni.Count != 0 && xAxis.m_minorTickStyle != null)
						xAxis.m_minorTickStyle.m_enumAlignment = this.wteni[i];
				}

				//Free draw data
				xAxis.FreeDrawData();
			}
			// Set to wteob so the crosshair coords below are drawn with the view clip.
			wtenx.qpnif(this.wteob);

			//Crosshair coords render last
			if (listBreakDrawItems_PointCrosshairCoords.Count > 0)
				wtenx.qpnid(listBreakDrawItems_PointCrosshairCoords);
			// Painted after all axes, so crosshair texts appear above every axis coordinate.
			ExtensionsClass.qiqug(listBreakDrawItems_PointCrosshairCoords);


			wtenx.qpnif(rcBeforeXAxes);
		}

		///<summary>Draws cursors. All cursors of this type are drawn to optimize batch rendering.</summary>
		private void dmxam(AxisX xAxis, double dMinimum, double dMaximum, bool bBehind, int iAxisPos)
		{
			// A null or empty cursor list returns at once.
			int iCount = m_viewXY.m_listCursors != null ? m_viewXY.m_listCursors.Count : 0;
			if (iCount < 1)
				return;

			//Render in descending order
			for (int i = iCount - 1; (i >= 0); i--)
			{
				LineSeriesCursor ls = m_viewXY.m_listCursors[i];
				// A cursor is drawn only in the call whose bBehind matches its own flag. The loop
				// counts down, so index 0 is drawn last and ends up on top.
				if (ls.m_bBehind == bBehind) //Order matters
				{
					if (ls != null)
						ls.yvwgk(m_viewXY);

					if (ls.cjklr == null && ls.m_iAssignXAxisIndex >= 0)
					{
						// The axis is looked up lazily by index. If m_listXAxes is null, the
						// lifted comparison is false and no axis is assigned.
						if (ls.m_iAssignXAxisIndex < m_viewXY.m_listXAxes?.Count)
							ls.cjklr = m_viewXY.m_listXAxes[ls.m_iAssignXAxisIndex];
					}

					// Collects pixel points of tracked series values. They are used for point
					// markers and for the hit rectangles built at the end.
					List<PointInt> listRegions = new List<PointInt>();
					if (ls.Visible && ls.cjklr == xAxis)
					{
						float x = 0f;
						float pos = 0;

						//Calculate position for current x-axis
						if (ls.cjklq) //link to closest axis
							pos = ls.cjklr.cuikg(ls.m_dXValue, dMinimum, dMaximum);
						else
							pos = xAxis.cuikg(ls.m_dXValue, dMinimum, dMaximum);

						// x keeps the position before any break snapping, and series solving uses
						// this x.
						x = pos;
						// When jjqhq flags pos, a value inside a scale break is moved to the
						// nearer break edge. Example: break 10 to 20 and value 13 give 3 < 7, so
						// pos becomes the pixel of 10. A tie goes to the end edge.
						if (ChartTools.jjqhq(pos))
						{
							if (ls.cjklr.cuikb(iAxisPos))
							{
								//Check if inside break
								ScaleBreak brek = ls.cjklr.cuilc(ls.m_dXValue);
								if (brek != null)
								{
									//Move to closest position
									if (Math.Abs(brek.m_dBegin - ls.m_dXValue) < Math.Abs(brek.m_dEnd - ls.m_dXValue))
									{
										pos = ls.cjklr.cuike(brek.m_dBegin, false, null);
									}
									else
									{
										pos = ls.cjklr.cuike(brek.m_dEnd, false, null);
									}
								}
							}
						}
						// If pos is still flagged after snapping, this cursor is skipped for this
						// axis.
						if (ChartTools.jjqhq(pos))
							continue;

						// Series tracking runs for the two tracking styles, or whenever snapping
						// to points is on.
						if (ls.m_enumStyle == CursorStyle.HairCrossTracking || ls.m_enumStyle == CursorStyle.PointTracking || ls.m_bSnapToPoints)
						{
							#region Find closest X point for each dataset

							var allLineSeries = m_viewXY.GetAllLineSeries();
							// Drawing during tracking is clipped to cjkro. The saved rectangle is
							// set back at the end of this region.
							RectangleRD rdClipBackup = this.wtenx.qpnie();
							this.wtenx.qpnif(m_viewXY.cjkro);

							bool newPointFound = false;
							double closestXDist = 0;
							double reqX = ls.m_dXValue;
							double closestY = 0;
							// closestXDist, closestY and bSkip are shared by ref across every
							// series that is tracked for this cursor.
							bool bSkip = false;

							foreach (Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase ie in allLineSeries)
							{
								if (ie.m_bVisible && ie.m_bEnableCursorTracking && ie.cjklr == xAxis)
								{
									// A null TrackLineSeries delegate includes every series. Only
									// an explicit false excludes one.
									if (ls.TrackLineSeries?.Invoke(ie as ITrackable) == false)
										continue;

									float nearestCoordX = pos;
									LineSeriesCoordinateSolveResult solveRes = new LineSeriesCoordinateSolveResult { SolveStatus = LineSeriesSolveStatus.NoPointsFound };

									// An external SolveYValue result takes priority. When it is
									// SolvedSingle, its NearestX replaces the cursor position.
									var solveResExternal = ls.SolveYValue?.Invoke(ie as ITrackable);

									if (solveResExternal.HasValue)
									{
										solveRes = solveResExternal.Value;
										if (solveRes.SolveStatus == LineSeriesSolveStatus.SolvedSingle)
											nearestCoordX = solveRes.NearestX;
									}
									else if (!(ie is FreeformPointLineSeries))
									{
										// Built-in solving is used only for high-low and
										// progressive single-line series. Other types keep
										// NoPointsFound with the cursor position.
										if (ie is HighLowSeriesBase)
										{
											solveRes = ((ISingleLineSeriesSolveResultReturningSeries)(ie as HighLowSeriesBase)).SolveYCoordAtXCoord(x, false);
										}
										else if (ie is ProgressiveSingleLineSeriesBase)
										{
											solveRes = ((ISingleLineSeriesSolveResultReturningSeries)(ie as ProgressiveSingleLineSeriesBase)).SolveYCoordAtXCoord(x, false);
										}
									}

									//Find closest Y point
									if (!dmwzi(nearestCoordX))
									{
										newPointFound = true;

										//2D - digital lines
										DigitalLineSeriesCoordinateSolveResult solveRes2 = new DigitalLineSeriesCoordinateSolveResult { SolveStatus = LineSeriesSolveStatus.NoPointsFound };
										// dmwzl gets the solve result and the shared closest-point
										// state by ref, and may update nearestCoordX.
										dmwzl(xAxis, dMinimum, dMaximum, ls, listRegions, ref bSkip, ref closestY, reqX, ref closestXDist, ie, ie.m_lineStyle.cjkkl, ref nearestCoordX, ref solveRes, ref solveRes2, true);
									}
								}
							}

							{
								#region Labels

								//Lite Lines
								fxpkt series = new fxpkt(m_viewXY.m_listSampleDataBlockSeries);
								// Sample-data, lite-line and digital-line series are merged into
								// one collection, so dmwzk sees all of them with the same shared
								// state.
								series.anbrq(m_viewXY.m_listLiteLineSeries);
								series.anbrq(m_viewXY.m_listDigitalLineSeries);
								foreach (BlockSeriesBase ie in series) //All BlockSeriesBase
								{
									this.dmwzk(xAxis, dMinimum, dMaximum, ls, listRegions, pos, ref bSkip, ref closestY, reqX, ref closestXDist, ie, false);
								}

								#endregion

								#region Band

								//Band
								foreach (Arction.Wpf.Charting.SeriesXY.HighLowSeriesBase ie in m_viewXY.GetAllHighLowSeries())
								{
									if (ie.m_bVisible && ie.m_bEnableCursorTracking && ie.cjklr == xAxis)
									{
										float iPos = pos;
										ISingleLineSeriesSolveResultReturningSeries bis = ie;
										LineSeriesCoordinateSolveResult res = new LineSeriesCoordinateSolveResult { SolveStatus = LineSeriesSolveStatus.NoPointsFound };
										// The external solver overrides the built-in one. Without
										// it, SolveYCoordAtXCoord is used at the unsnapped x.
										var solveResExternal = ls.SolveYValue?.Invoke(ie);
										if (solveResExternal.HasValue)
										{
											res = solveResExternal.Value;
											if (res.SolveStatus == LineSeriesSolveStatus.SolvedSingle)
												iPos = res.NearestX;
										}
										else
										{
											res = bis.SolveYCoordAtXCoord(x, false);
										}
										if (res.SolveStatus == LineSeriesSolveStatus.SolvedSingle)
										{
											bool bDotMode = false;
											// Snapping moves iPos to the nearest point. A single
											// point cannot form a band, so it is drawn as a dot or
											// line.
											if (ls.m_bSnapToPoints)
												iPos = res.NearestX;
											else if (res.PointCount == 1) //Render as dot or line always, because single line cannot be rendered as bands.
												bDotMode = true;

											//New point found
											if (!dmwzi(iPos))
											{
												newPointFound = true;

												Arction.Wpf.Charting.Axes.AxisY fastLine = ie.cjkls;
												float xPixel1 = 0;
												float xPixel2 = 0;
												// xayso may move iPos by ref and fills xPixel1 and
												// xPixel2, which dot mode uses instead of CoordTop
												// and CoordBottom.
												ie.xayso(ref iPos, res, bDotMode,
													ref xPixel1, ref xPixel2, dMinimum, dMaximum);

												if (ls.m_enumStyle == CursorStyle.HairCrossTracking)
												{
													float lineThickness = 1;
													float yPos = 0;
													// A thin hair cross is always 1 pixel, otherwise the
													// cursor line width is used. Colour mixing blends 40
													// toward the series colour.
													if (ls.m_bThinHairCross)
														lineThickness = 1;
													else
														lineThickness = (float)ls.m_lineStyle.m_dWidth;
													ColorRD color;
													if (ls.m_bHairCrossColorMixing)
														color = ls.m_lineStyle.cjkkl.CalculateGradient(ie.m_lineStyle.cjkkl, 40d);
													else
														color = ls.m_lineStyle.cjkkl;

													// Area series get one horizontal line at the top
													// coordinate, shifted so the line is centred there.
													// Example: CoordTop 120, width 3 gives 120 - 0.5 -
													// 1.5 = 118.
													if (ie is AreaSeries)
													{
														//***HairCross for AreaSeries***
														if (ls.m_bThinHairCross)
															yPos = res.CoordTop - 0.5f;
														else
															yPos = res.CoordTop - 0.5F - lineThickness / 2f;
														if (bDotMode)
															yPos = xPixel1 - 0.5f;

														// The line spans the plot width from the left margin
														// to wtefr minus the right margin.
														RectangleRD rd = new RectangleRD(m_viewXY.m_iMarginLeft, yPos, this.wtefr - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, lineThickness);
														this.wtenx.qpnig(rd, color);
													}
													else
													{
														//***HairCross for Other Series***
														if (bDotMode)
														{
															if (ls.m_bThinHairCross)
																yPos = xPixel2;
															else
																yPos = xPixel2 - lineThickness / 2f;
														}
														else if (ls.m_bThinHairCross)
														{
															yPos = res.CoordTop;
														}
														else
														{
															yPos = res.CoordTop - lineThickness / 2f;
														}
														// Other series get two lines, at top and bottom, or
														// at xPixel2 and xPixel1 in dot mode. Each is
														// centred by half the thickness unless thin.
														RectangleRD rd1 = new RectangleRD(m_viewXY.m_iMarginLeft, yPos, this.wtefr - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, lineThickness);
														this.wtenx.qpnig(rd1, color);

														if (bDotMode)
														{
															if (ls.m_bThinHairCross)
																yPos = xPixel1;
															else
																yPos = xPixel1 - lineThickness / 2f;
														}
														else if (ls.m_bThinHairCross)
														{
															yPos = res.CoordBottom;
														}
														else
														{
															yPos = res.CoordBottom - lineThickness / 2f;
														}
														// rd1 is reused with only Y changed for the second
														// line.
														rd1.Y = yPos;
														this.wtenx.qpnig(rd1, color);
													}
												}
												else if (ls.m_enumStyle == CursorStyle.PointTracking)
												{
													float yPos = 0;
													yPos = res.CoordBottom;
													// High-low series add a bottom point first, then
													// every tracked series adds its top point.
													// Coordinates are truncated to int.
													if (ie is HighLowSeries)
													{
														if (bDotMode)
															yPos = xPixel1;
														listRegions.Add(new PointInt((int)iPos, (int)yPos));
													}

													if (bDotMode)
														yPos = xPixel2;
													else
														yPos = res.CoordTop;
													listRegions.Add(new PointInt((int)iPos, (int)yPos));
												}
											}
										}
									}
								}

								#endregion
							}
							// If no series gave a point and dmwzi flags pos, the cursor line is
							// not drawn.
							if (!newPointFound && dmwzi(pos))
								continue;
							this.wtenx.qpnif(rdClipBackup);

							#endregion
						}

						int iMarginTop = 0;
						int iBottom = this.wtefq;
						// A full-height cursor uses 0 to wtefq. Otherwise it uses the top margin
						// and the cjkro height, and iBottom goes in as the rectangle's fourth
						// argument.
						if (!ls.m_bFullHeight)
						{
							iMarginTop = m_viewXY.m_iMarginTop;
							iBottom = (int)m_viewXY.cjkro.Height;
						}

						// Left edge of the cursor rectangle. Example: pos 100.3, width 3 gives
						// 100.3 - 1.5 + 0.5 = 99.3, rounded to 99.
						float drawPos = MathRoutines.RoundToInt(pos - ls.m_lineStyle.m_dWidth / 2.0 + 0.5);
						ls.cjkpv = new RectangleRD(drawPos, iMarginTop, (float)ls.m_lineStyle.m_dWidth, iBottom);
						if (ls.IsHighlighted())
						{
							ColorRD colorAlpha = ColorRD.FromArgb(255, ls.m_lineStyle.cjkkl.R, ls.m_lineStyle.cjkkl.G, ls.m_lineStyle.cjkkl.B);
							ColorRD color = ls.m_lineStyle.cjkkl;
							// Simple highlight blends the colour 50 toward white at the same
							// alpha. Blink advances the counter wtefo and blends toward wteew.
							if (ls.m_mouseHighlight == MouseOverHighlight.Simple)
								color = ls.m_lineStyle.cjkkl.CalculateGradient(ColorRD.FromArgb(ls.m_lineStyle.cjkkl.A, ColorRD.White), 50d);
							else if (ls.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								this.wtefo++;
								color = ls.m_lineStyle.cjkkl.CalculateGradient(this.wteew, 50d);
							}
							// A temporary copy of the cursor style with the highlight colour. It
							// is disposed once the line item has been queued with qpnhr.
							LineStyle lineStyle = new LineStyle(null);
							lineStyle.cjkkl = color;
							lineStyle.m_enumAntiAliasing = ls.m_lineStyle.m_enumAntiAliasing;
							lineStyle.cjkkw = ls.m_lineStyle.cjkkw;
							lineStyle.m_enumPattern = ls.m_lineStyle.m_enumPattern;
							lineStyle.m_dWidth = ls.m_lineStyle.m_dWidth;
							lineStyle.m_iPatternScale = ls.m_lineStyle.m_iPatternScale;
							// The line runs through the centre of the rectangle. Example: left 99,
							// width 3 gives x = 100.5.
							drawPos = (float)(ls.cjkpv.Left + ls.m_lineStyle.m_dWidth / 2.0);
							fxpqn lineDrawItem = this.wtenx.qpnhv(new Arction.RenderingDefinitions.PointFloat[]
							{
							new PointFloat(drawPos, ls.cjkpv.Top),
							new PointFloat(drawPos, ls.cjkpv.Bottom)}, true, lineStyle, false);
							this.wtenx.qpnhr(lineDrawItem, true);
							lineStyle.Dispose();
							if (ls.m_enumStyle == CursorStyle.PointTracking)
							{
								RectangleRD rectangle = new RectangleRD(0, 0, 0, 0);
								rectangle = this.wtenx.qpnie();
								this.wtenx.qpnif(m_viewXY.cjkro);
								/* solve fill gradient color */
								ColorRD colorF1 = ls.m_pointStyle.cjkkf;
								ColorRD colorF2 = ls.m_pointStyle.cjkkg;
								ColorRD colorL1 = ls.m_pointStyle.cjklx;
								ColorRD colorL2 = ls.m_pointStyle.cjklw;
								ColorRD colorF3 = ls.m_pointStyle.cjkly;
								ls.m_pointStyle.cjkkf = ls.m_pointStyle.cjkkf.CalculateGradient(ColorRD.FromArgb(ls.m_pointStyle.cjkkf.A, ColorRD.White), 50d);
								ls.m_pointStyle.cjkkg = ls.m_pointStyle.cjkkg.CalculateGradient(ColorRD.FromArgb(ls.m_pointStyle.cjkkg.A, ColorRD.White), 50d);
								ls.m_pointStyle.cjklx = ls.m_pointStyle.cjklx.CalculateGradient(ColorRD.FromArgb(ls.m_pointStyle.cjklx.A, ColorRD.White), 50d);
								ls.m_pointStyle.cjklw = ls.m_pointStyle.cjklw.CalculateGradient(ColorRD.FromArgb(ls.m_pointStyle.cjklw.A, ColorRD.White), 50d);
								ls.m_pointStyle.cjkly = ColorRD.Gray;
								//Draw point
								foreach (var pt in listRegions)
								{
									// Each tracked point is drawn with the lightened style,
									// clipped to cjkro.
									this.wtenx.qpnis(ls.m_pointStyle.qiqwc(), pt.X, pt.Y);
								}
								ls.m_pointStyle.cjkkf = colorF1;
								ls.m_pointStyle.cjkkg = colorF2;
								ls.m_pointStyle.cjklx = colorL1;
								ls.m_pointStyle.cjklw = colorL2;
								ls.m_pointStyle.cjkly = colorF3;
								this.wtenx.qpnif(rectangle);
							}

						}
						else
						{
							drawPos = (float)(ls.cjkpv.Left + ls.m_lineStyle.m_dWidth / 2d);
							fxpqn lineDrawItem2 = this.wtenx.qpnhv(new Arction.RenderingDefinitions.PointFloat[]
							{
							new PointFloat(drawPos, ls.cjkpv.Top),
							new PointFloat(drawPos, ls.cjkpv.Bottom)}, true, ls.m_lineStyle, false);
							this.wtenx.qpnhr(lineDrawItem2, true);
							// Non-highlighted cursors draw their tracked points with the cursor's
							// own unchanged point style.
							if (ls.m_enumStyle == CursorStyle.PointTracking)
							{
								RectangleRD rd = new RectangleRD(0, 0, 0, 0);
								rd = this.wtenx.qpnie();
								this.wtenx.qpnif(m_viewXY.cjkro);
								foreach (var ie in listRegions)
								{
									this.wtenx.qpnis(ls.m_pointStyle.qiqwc(), ie.X, ie.Y);
								}
								this.wtenx.qpnif(rd);
							}
						}
					}
					// Rebuilt for every matching cursor. It stays empty when nothing was tracked
					// or the cursor is not visible on this axis.
					ls.cjkpw.Clear();
					float HaloWidth = (float)ls.m_pointStyle.m_dBorderWidth;
					foreach (var ie in listRegions)
					{
						RectangleRD previewHighlightRectangle;
						// Each rectangle encloses the point marker plus the border width on every
						// side. Flag shapes are shifted right by half the width plus half the body
						// thickness, and up by half the height.
						if (ls.m_pointStyle.m_enumShape == Shape.Flag || ls.m_pointStyle.m_enumShape == Shape.FlagLightning)
						{
							float yOffset = (float)(-(ls.m_pointStyle.m_dHeight / 2d));
							float xOffset = (float)(ls.m_pointStyle.m_dWidth / 2d + ls.m_pointStyle.m_dBodyThickness / 2d);
							previewHighlightRectangle = new RectangleRD(
								(float)(ie.X - ls.m_pointStyle.m_dWidth / 2d - HaloWidth + xOffset),
								(float)(ie.Y - ls.m_pointStyle.m_dHeight / 2d - HaloWidth + yOffset),
								(float)(ls.m_pointStyle.m_dWidth + 2d * HaloWidth), (float)(ls.m_pointStyle.m_dHeight + 2d * HaloWidth));
						}
						else
						{
							// Example: width 10, height 10, border 2 at (100, 50) gives the
							// rectangle (93, 43, 14, 14).
							previewHighlightRectangle = new RectangleRD(
								(float)(ie.X - ls.m_pointStyle.m_dWidth / 2d - HaloWidth),
								(float)(ie.Y - ls.m_pointStyle.m_dHeight / 2d - HaloWidth),
								(float)(ls.m_pointStyle.m_dWidth + 2d * HaloWidth), (float)(ls.m_pointStyle.m_dHeight + 2d * HaloWidth));
						}
						ls.cjkpw.Add(previewHighlightRectangle);
					}
				}
			}
		}

		#endregion
	}
}
