/*
 * Builds and draws the GPU geometry for high-low series. ZHC runs per series and per buffer index
 * (0 is the main buffer, other values use another one). It regenerates fill, line and point-marker
 * buffers into the series' lists only when points changed or a rebuild is forced, and it records a
 * scroll shift. YHC later walks a series list, merges each list into a single buffer, and puts the
 * merged buffer back in that list. It then sets clip, stencil and antialiasing and draws fills,
 * then lines, then points. ZHC's MEB, NEB and OEB values steer YHC's merge, so ZHC must run before
 * YHC for the same frame. AIC hands a persistent rendering layer to a renderer chosen by its type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Annotations;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.Views.ViewXY;

namespace Arction.LightningChartUltimate
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : UserControl, IChartNode
	{
		/// <summary>
		/// Draws every visible series, or every series when forceAll is set, for one buffer index.
		/// Each buffer list is collapsed to at most one entry, so the next frame's merge starts
		/// from the previous result plus whatever ZHC appended since.
		/// </summary>
		private void YHC(IList<SeriesXY.HighLowSeriesBase> seriesList, int bufferIndex, AxisX axisX,
			double minX, double maxX, bool forceAll, int sweepPageCount)
		{
			// Saved so the antialias setting, which is changed per fill, line and point draw, can
			// be restored after all series are drawn.
			bool oldAntialias = m_rd.EC;

			RectangleF clipRect;
			// Buffer 0 clips to the X axis's RI rectangle and any other buffer index clips to SI.
			if (bufferIndex == 0)
			{
				clipRect = axisX.RI;
			}
			else
			{
				clipRect = axisX.SI;
			}

			// This first pass rebuilds a palette's PJB with UYC when it is null or its count
			// differs from the step list. It also tracks the largest PJB size so one shared effect
			// can serve every series.
			int maxPaletteSize = 0;
			bool anyPalette = false;
			foreach (SeriesXY.HighLowSeriesBase series in seriesList)
			{
				if (series.m_palette.PJB == null || series.m_palette.m_listSteps.Count != series.m_palette.PJB.Count)
				{
					series.m_palette.UYC();
				}
				if (maxPaletteSize < series.m_palette.PJB.Count)
				{
					maxPaletteSize = series.m_palette.PJB.Count;
				}
				// A palette counts only when the series enables it and it has at least one step; a
				// zero-step palette never colors anything.
				anyPalette |= series.m_bUsePalette && series.m_palette != null && 0 < series.m_palette.m_listSteps.Count;
			}
			if (anyPalette)
			{
				// The shared effect is sized by the largest palette. If creation yields null the
				// method returns before any clip, stencil or antialias change, so nothing is drawn
				// this call.
				m_rd.GC = m_rd.EF((A.KB.JB)16, new int[] { maxPaletteSize });
				if (m_rd.GC == null)
					return;
				m_rd.GC.Technique = global::A.TI.B(22030);
			}

			// Layered is the default when the view has no axis layout object.
			YAxesLayout layout = YAxesLayout.Layered;
			if(m_viewXY.m_axisLayout != null)
			{
				layout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}

			foreach (SeriesXY.HighLowSeriesBase series in seriesList)
			{
				// Series lacking their A or B owner nodes get them assigned to the view before
				// drawing.
				if(series.A == null || series.B == null)
				{
					series.SetSubNodeOwners(m_viewXY);
				}

				if (series.m_bVisible || forceAll)
				{
					// Series without a Y axis, or with WCB set (the same condition makes ZHC build
					// nothing), are skipped.
					if (series.DB != null && !series.WCB)
					{
						int axisIndex = m_viewXY.m_listYAxes.IndexOf(series.DB);
						// In Layered layout every series is treated as index 0, so a Y axis
						// missing from the list (IndexOf returning -1) only skips the series in
						// Stacked or Segmented layouts.
						if(layout == YAxesLayout.Layered)
						{
							axisIndex = 0;
						}
						if(axisIndex >= 0)
						{
							bool fillAntialias = series.m_bAntialias;
							bool highLineAntialias = series.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal;
							bool lowLineAntialias = false;
							if(series.m_lineStyleLow != null)
							{
								lowLineAntialias = series.m_lineStyleLow.m_enumAntiAliasing == LineAntialias.Normal;
							}
							// Clearing the change flag here means ZHC will not rebuild this buffer
							// again until the points change or a forced rebuild occurs.
							series.m_aHasPointsChangedSinceLastDrawdataUpdate[bufferIndex] = false;

							// MEB is true when ZHC only shifted without rebuilding; in Scrolling
							// mode it selects XH instead of WH for merging the fill-low and line
							// lists.
							bool shifted = series.MEB;

							float segmentTop;
							float segmentHeight;
							series.DB.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

							RectangleF seriesClip = clipRect;
							// Limit y to segment...
							if(series.m_bLimitYToStackSegment)
							{
								if(layout == YAxesLayout.Stacked || layout == YAxesLayout.Segmented)
								{
									seriesClip = new RectangleF(clipRect.Left, segmentTop, clipRect.Width, segmentHeight);
									seriesClip.Intersect(clipRect);
								}
							}

							m_rd.UF(seriesClip);

							// Begin and BeginPass here pair with the EndPass and End after the
							// fills, in both the buffer 0 and other-buffer branches.
							if(series.m_bUsePalette)
							{
								if(series.m_palette != null && 0 < series.m_palette.m_listSteps.Count)
								{
									m_rd.GC.Begin();
									SHC(series.DB, series.m_palette);
									m_rd.GC.BeginPass(0);
								}
							}

							if (bufferIndex == 0)
							{
								A.U buffer = null;
								// In Scrolling mode the merge always receives the shift NEB, and a
								// single unshifted buffer is reused as is. Outside Scrolling mode
								// a merge happens only when the list is non-empty.
								if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
								{
									if(shifted)
										buffer = m_rd.XH(series.YDB, series.NEB);
									else if(series.YDB.Count == 1)
										buffer = series.YDB[0];
									else
										buffer = m_rd.WH(series.YDB, series.NEB);
								}
								else if (series.YDB.Count > 0)
								{
									buffer = m_rd.WH(series.YDB);
								}
								// After clearing, the list gets back only the merged buffer (if
								// non-null), so it never holds more than one entry after drawing.
								series.YDB.Clear();

								// A transform exists only when HCB is set. It is built by AFC from
								// the X range and the Y segment and applied after each WF call.
								A.U transform = null;
								if(series.HCB != null)
								{
									transform = AFC(series, minX, maxX, segmentTop, segmentHeight);
								}

								if(buffer != null)
								{
									series.YDB.Add(buffer);

									m_rd.FF(fillAntialias);

									// With forceAll and m_rd.P both set, the current depth-stencil
									// surface is saved, SE is called, and the saved surface is
									// reassigned after the fill is drawn.
									SharpDX.Direct3D9.Surface depthSurface = null;
									if(forceAll && m_rd.P)
									{
										depthSurface = m_rd.SD.DepthStencilSurface;
										m_rd.SE();
									}

									m_rd.SD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1f, 0);
									m_rd.WF(buffer);
									if(transform != null)
										m_rd.XF(transform);
									// YDB carries the first fill result of CK and AEB the out
									// result, and WJC is told which one with false and true
									// respectively.
									WJC(series, false);
									if(forceAll && m_rd.P)
									{
										m_rd.SD.DepthStencilSurface = depthSurface;
									}
								}

								// Stencil testing is switched off between the two fill halves and
								// again before lines, so later draws are not affected by the
								// fill's stencil state.
								m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilEnable, false);

								buffer = null;
								if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
								{
									buffer = m_rd.WH(series.AEB, series.NEB);
								}
								else if (series.AEB.Count > 0)
								{
									buffer = m_rd.WH(series.AEB);
								}
								series.AEB.Clear();

								if(buffer != null)
								{
									series.AEB.Add(buffer);

									m_rd.FF(fillAntialias);

									SharpDX.Direct3D9.Surface depthSurface = null;
									if(forceAll && m_rd.P)
									{
										depthSurface = m_rd.SD.DepthStencilSurface;
										m_rd.SE();
									}

									m_rd.SD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1f, 0);
									m_rd.WF(buffer);
									if(transform != null)
										m_rd.XF(transform);
									WJC(series, true);
									if(forceAll && m_rd.P)
									{
										m_rd.SD.DepthStencilSurface = depthSurface;
									}
								}

								if(series.m_bUsePalette)
								{
									if(series.m_palette != null && 0 < series.m_palette.m_listSteps.Count)
									{
										m_rd.GC.EndPass();
										m_rd.GC.End();
									}
								}

								// From here on lines and points draw without stencil testing,
								// except where a transform re-clears the stencil.
								m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilEnable, false);

								// Line.
								if (0 < series.WDB.Count && series.m_bLineVisible ||
									0 < series.UDB.Count && series.m_bLineVisibleLow)
								{
									if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
									{
										if(shifted)
											buffer = m_rd.XH(series.UDB, series.NEB);
										else
											buffer = m_rd.WH(series.UDB, series.NEB);
										series.UDB.Clear();

										// With a transform, the stencil is cleared, SP is set and
										// the transform applied once for both lines; YF after the
										// high line closes it.
										if(transform != null)
										{
											m_rd.SD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1f, 0);
											m_rd.WF(SP);
											m_rd.XF(transform);
										}

										if(buffer != null)
										{
											series.UDB.Add(buffer);
											m_rd.FF(lowLineAntialias);
											m_rd.YH(buffer);
										}

										if(shifted)
											buffer = m_rd.XH(series.WDB, series.NEB);
										else
											buffer = m_rd.WH(series.WDB, series.NEB);

										series.WDB.Clear();

										if(buffer != null)
										{
											series.WDB.Add(buffer);
											m_rd.FF(highLineAntialias);
											m_rd.YH(buffer);
										}

										if(transform != null)
										{
											m_rd.YF();
										}
									}
									else
									{
										// Caching is used only for a solid high-line pattern in
										// Sweeping mode with more than one page. It then keeps
										// per-series vertex buffers, CEB for the low line and DEB
										// for the high line, built by LJ and drawn by MJ.
										bool useCache = series.m_lineStyle.m_enumPattern == LinePattern.Solid &&
											(axisX.m_enumScrollMode == XAxisScrollMode.Sweeping && sweepPageCount > 1);

										A.U lineBuffer = null;

										// Outside Scrolling mode only a list with more than one
										// buffer is merged; a single buffer is drawn directly from
										// the list.
										if(series.UDB.Count > 1)
										{
											buffer = m_rd.WH(series.UDB);
											series.UDB.Clear();
											if(buffer != null)
												series.UDB.Add(buffer);
										}
										if (series.UDB.Count > 0)
											lineBuffer = series.UDB[0];

										if (useCache && lineBuffer != null)
										{
											// When KJ reports true for the line buffer, caching is
											// dropped for the rest of this series' lines and the
											// old cached vertex buffer is disposed and nulled.
											if(m_rd.KJ(lineBuffer))
											{
												useCache = false;
												if(series.CEB != null)
												{
													((SharpDX.DisposeBase)series.CEB).Dispose();
													series.CEB = null;
												}
											}
											// LJ receives the existing cache and writes MDB. The
											// high-line call reuses the same MDB field, so the
											// value left afterwards belongs to the high line.
											if(series.UDB.Count > 0)
												series.CEB = m_rd.LJ(series.CEB, lineBuffer, true, out series.MDB);
										}

										if(transform != null)
										{
											m_rd.SD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1f, 0);
											m_rd.WF(SP);
											m_rd.XF(transform);
										}

										if (lineBuffer != null)
										{
											// Low line.
											m_rd.FF(lowLineAntialias);
											if(useCache)
											{
												m_rd.MJ((SharpDX.Direct3D9.VertexBuffer)series.CEB, lineBuffer, series.MDB);
											}
											else
											{
												m_rd.YH(lineBuffer);
											}
										}

										buffer = null;
										lineBuffer = null;

										if(series.WDB.Count > 1)
										{
											buffer = m_rd.WH(series.WDB);
											series.WDB.Clear();
											if(buffer != null)
												series.WDB.Add(buffer);
										}
										if (series.WDB.Count > 0)
											lineBuffer = series.WDB[0];

										// The high line follows the same cache path. If the low
										// line already turned caching off, the high line draws
										// uncached too.
										if (useCache)
										{
											if(m_rd.KJ(lineBuffer))
											{
												useCache = false;
												if(series.DEB != null)
												{
													((SharpDX.DisposeBase)series.DEB).Dispose();
													series.DEB = null;
												}
											}

											if(series.WDB.Count > 0)
												series.DEB = m_rd.LJ(series.DEB, lineBuffer, true, out series.MDB);
										}

										if(lineBuffer != null)
										{
											// High line.
											m_rd.FF(highLineAntialias);
											if(useCache)
											{
												m_rd.MJ((SharpDX.Direct3D9.VertexBuffer)series.DEB, lineBuffer, series.MDB);
											}
											else
											{
												m_rd.YH(lineBuffer);
											}
										}

										if(transform != null)
										{
											m_rd.YF();
										}
									}
								}

								// Point markers are merged from GEB (low) and IEB (high) using OEB
								// as the shift in Scrolling mode. Both lists are merged whenever
								// either side is visible.
								if (series.m_bPointsVisibleLow || series.m_bPointsVisibleHigh)
								{
									A.U lowPoints = null;
									A.U highPoints = null;

									if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
									{
										if(shifted)
										{
											lowPoints = m_rd.XH(series.GEB, series.OEB);
											highPoints = m_rd.XH(series.IEB, series.OEB);
										}
										else
										{
											lowPoints = m_rd.WH(series.GEB, series.OEB);
											highPoints = m_rd.WH(series.IEB, series.OEB);
										}
									}
									else
									{
										lowPoints = m_rd.WH(series.GEB);
										highPoints = m_rd.WH(series.IEB);
									}

									series.GEB.Clear();

									// Low point antialiasing is applied only if a low point style
									// exists; otherwise the previous antialias setting carries
									// over to the low points.
									if(series.m_pointStyleLow != null)
									{
										m_rd.FF(series.m_pointStyleLow.m_bAntialiasing);
									}

									if(transform != null)
									{
										m_rd.SD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1f, 0);
										m_rd.WF(SP);
										m_rd.XF(transform);
									}

									if(lowPoints != null)
									{
										series.GEB.Add(lowPoints);
										m_rd.YH(lowPoints);
									}

									series.IEB.Clear();
									m_rd.FF(series.m_pointStyleHigh.m_bAntialiasing);
									if(highPoints != null)
									{
										series.IEB.Add(highPoints);
										m_rd.YH(highPoints);
									}

									if(transform != null)
									{
										m_rd.YF();
									}
								}
							}
							else
							{
								// Fill...
								A.U transform = null;
								if(series.HCB != null)
								{
									transform = AFC(series, minX, maxX, segmentTop, segmentHeight);
								}

								A.U buffer = null;

								buffer = m_rd.WH(series.ZDB);
								series.ZDB.Clear();
								if(buffer != null)
								{
									series.ZDB.Add(buffer);
									m_rd.FF(fillAntialias);
									m_rd.SD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1f, 0);
									m_rd.WF(buffer);
									if(transform != null)
										m_rd.XF(transform);
									WJC(series, false);
								}

								buffer = m_rd.WH(series.BEB);
								series.BEB.Clear();
								if(buffer != null)
								{
									series.BEB.Add(buffer);
									m_rd.FF(fillAntialias);
									m_rd.SD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1f, 0);
									m_rd.WF(buffer);
									if(transform != null)
										m_rd.XF(transform);
									WJC(series, true);
								}

								if(series.m_bUsePalette)
								{
									if(series.m_palette != null && 0 < series.m_palette.m_listSteps.Count)
									{
										m_rd.GC.EndPass();
										m_rd.GC.End();
									}
								}

								m_rd.SD.SetRenderState(SharpDX.Direct3D9.RenderState.StencilEnable, false);

								// Line.
								if (0 < series.XDB.Count && series.m_bLineVisible ||
									0 < series.VDB.Count && series.m_bLineVisibleLow)
								{
									// Low line.
									buffer = m_rd.WH(series.VDB);
									series.VDB.Clear();

									if(transform != null)
									{
										m_rd.SD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1f, 0);
										m_rd.WF(SP);
										m_rd.XF(transform);
									}

									if(buffer != null)
									{
										series.VDB.Add(buffer);
										m_rd.FF(lowLineAntialias);
										m_rd.YH(buffer);
									}
									// High line.
									buffer = m_rd.WH(series.XDB);
									series.XDB.Clear();

									if(buffer != null)
									{
										series.XDB.Add(buffer);
										m_rd.FF(highLineAntialias);
										m_rd.YH(buffer);
									}

									if(transform != null)
									{
										m_rd.YF();
									}
								}

								if (series.m_bPointsVisibleLow || series.m_bPointsVisibleHigh)
								{
									if(transform != null)
									{
										m_rd.SD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1f, 0);
										m_rd.WF(SP);
										m_rd.XF(transform);
									}

									// Low points.
									buffer = m_rd.WH(series.HEB);
									series.HEB.Clear();
									if(buffer != null)
									{
										series.HEB.Add(buffer);
										m_rd.FF(series.m_pointStyleLow.m_bAntialiasing);
										m_rd.YH(buffer);
									}
									// High points.
									buffer = m_rd.WH(series.JEB);
									series.JEB.Clear();
									if(buffer != null)
									{
										series.JEB.Add(buffer);
										m_rd.FF(series.m_pointStyleHigh.m_bAntialiasing);
										m_rd.YH(buffer);
									}

									if(transform != null)
									{
										m_rd.YF();
									}
								}
							}

							// HJC runs after each drawn series with the same X range, buffer index
							// and page count.
							HJC(minX, maxX, series, bufferIndex, sweepPageCount);
						}
					}
				}
			}

			m_rd.FF(oldAntialias);

			// The clip is reset to the full axis rectangle so a series' narrowed segment clip does
			// not leak into later drawing.
			m_rd.UF(clipRect);
		}

		/// <summary>
		/// Rebuilds one series' geometry for one buffer index. It appends new buffers to the
		/// series' lists for YHC to merge and draw, and it sets MEB (shift only), NEB (line shift)
		/// and OEB (point shift).
		/// </summary>
		private void ZHC(SeriesXY.HighLowSeriesBase series, int bufferIndex, double minX, double maxX, double extent, int pageCount)
		{
			// WCB is reset and recomputed by AVC; when it comes back set, or the series has no Y
			// axis, nothing is built.
			series.WCB = false;
			series.AVC(ref series.WCB);
			if (series.DB == null || series.WCB)
			{
				return;
			}
			// Failing either the BJD or the CJD check on the view throws a ChartException of type
			// InvalidAxisIndexForSeries.
			if (!m_viewXY.BJD(series))
			{
				throw new ChartException(ErrorType.InvalidAxisIndexForSeries, global::A.TI.B(23006), DateTime.Now);
			}
			if (!m_viewXY.CJD(series))
			{
				throw new ChartException(ErrorType.InvalidAxisIndexForSeries, global::A.TI.B(23138), DateTime.Now);
			}

			int axisIndex = m_viewXY.m_listYAxes.IndexOf(series.DB);
			YAxesLayout layout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
			{
				layout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}
			// The same Layered rule as in YHC: index 0 is used, so only the other layouts can exit
			// on a missing axis.
			if (layout == YAxesLayout.Layered)
			{
				axisIndex = 0;
			}
			if (axisIndex < 0)
			{
				return;
			}

			AxisX axisX = series.CB;
			if (axisX == null || series.DB == null)
			{
				return;
			}

			bool rebuildMain = false;
			bool rebuildOther = false;
			bool forceRebuild = false;
			bool xReversed = series.CB.m_bReversed;

			// A pending change for this buffer requests a rebuild of the main buffer (index 0) or
			// of the other buffer.
			if (series.m_aHasPointsChangedSinceLastDrawdataUpdate[bufferIndex])
			{
				if (bufferIndex == 0)
				{
					rebuildMain = true;
				}
				else
				{
					rebuildOther = true;
				}
			}
			// When MCB is below UBB minus one and the X axis's TI flag is set, the main geometry
			// is rebuilt and the count check is bypassed.
			if (series.MCB < series.UBB - 1 && axisX.TI)
			{
				rebuildMain = true;
				forceRebuild = true;
			}

			float shift = 0f;
			// firstIndex becomes 1 once MCB is positive and is passed to BG when lines are built.
			int firstIndex = 0;
			if (series.MCB > 0)
			{
				firstIndex = 1;
			}
			bool shiftOnly = false;
			float pointOffset = series.IDB;
			bool shiftCalculated = false;

			if (rebuildMain || rebuildOther)
			{
				// buildMode is 2 only for buffer 1 with an empty ZDB; every other case uses 1.
				int buildMode = 1;
				if (bufferIndex == 0 && series.YDB.Count == 0)
				{
					buildMode = 1;
				}
				else if (bufferIndex == 1 && series.ZDB.Count == 0)
				{
					buildMode = 2;
				}

				// The previous EDB, FDB and MCB are captured before HVC, which updates MCB, so a
				// changed point count can be detected.
				double lastX = series.EDB;
				float lastCoord = series.FDB;
				int oldCount = series.MCB;
				A.IH[] points = series.HVC(minX, maxX, QM, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, bufferIndex, extent, buildMode, pointOffset);
				bool countChanged = oldCount != series.MCB;

				// Geometry is regenerated only when the count changed or a rebuild is forced.
				// Otherwise, with TI set, FDB is put back to the captured coordinate.
				if (countChanged || forceRebuild)
				{
					// Shift is the last X's current pixel position minus its stored position; for
					// example, stored 300 and now 290 gives -10. double.MinValue marks that no
					// last X exists yet, so no shift is computed.
					if (axisX.TI && lastX != double.MinValue)
					{
						shift = axisX.ValueToCoord(lastX) - lastCoord;
						if (series.m_bScrollModeShiftPixelRounding)
						{
							shift = JIC((SeriesXY.PointLineSeriesBase)series, shift);
						}
						shiftCalculated = true;
					}

					if (points != null)
					{
						A.U highFill = new A.U();
						// CK splits the fill in two. The returned buffer goes to YDB or ZDB and
						// the out buffer to AEB or BEB; the highFill created beforehand is
						// replaced by the out value.
						A.U lowFill = m_rd.CK(points, series.LEB, series.KEB, xReversed, out highFill);
						if (bufferIndex == 0)
						{
							series.YDB.Add(lowFill);
							series.AEB.Add(highFill);
						}
						else
						{
							series.ZDB.Add(lowFill);
							series.BEB.Add(highFill);
						}

						if (series.m_bLineVisible || series.m_bLineVisibleLow)
						{
							bool highLineVisible = series.m_bLineVisible;
							bool lowLineVisible = series.m_bLineVisibleLow;

							// Highlighted lines (C non-zero with a highlight mode, or ZZ) use
							// copies of the line styles 2 pixels wider. Their colors are blended
							// 50 toward ZL for Blink, which also increments OM, or toward
							// SimpleHighlightGradient otherwise.
							if (series.C != 0 && series.m_mouseHighlight != MouseOverHighlight.None || series.ZZ)
							{
								series.WZ = true;

								LineStyle highStyle = new LineStyle((IChartNode)null);
								highStyle.m_fWidth = series.m_lineStyle.m_fWidth + 2f;
								highStyle.m_enumPattern = series.m_lineStyle.m_enumPattern;
								highStyle.m_iPatternScale = series.m_lineStyle.m_iPatternScale;
								highStyle.m_enumJointMitering = series.m_lineStyle.m_enumJointMitering;
								highStyle.m_enumAntiAliasing = series.m_lineStyle.m_enumAntiAliasing;

								LineStyle lowStyle = null;
								if (series.m_lineStyleLow != null)
								{
									lowStyle = new LineStyle((IChartNode)null);
									lowStyle.m_fWidth = series.m_lineStyleLow.m_fWidth + 2f;
									lowStyle.m_enumPattern = series.m_lineStyleLow.m_enumPattern;
									lowStyle.m_iPatternScale = series.m_lineStyleLow.m_iPatternScale;
									lowStyle.m_enumJointMitering = series.m_lineStyleLow.m_enumJointMitering;
									lowStyle.m_enumAntiAliasing = series.m_lineStyleLow.m_enumAntiAliasing;
								}

								if (series.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									OM++;
									highStyle.m_color = ChartTools.CalcGradient(series.m_lineStyle.m_color, ZL, 50d);
									if (lowStyle != null)
									{
										lowStyle.m_color = ChartTools.CalcGradient(series.m_lineStyleLow.m_color, ZL, 50d);
									}
								}
								else
								{
									highStyle.m_color = ChartTools.CalcGradient(series.m_lineStyle.m_color, DefaultColors.SimpleHighlightGradient, 50d);
									if (lowStyle != null)
									{
										lowStyle.m_color = ChartTools.CalcGradient(series.m_lineStyleLow.m_color, DefaultColors.SimpleHighlightGradient, 50d);
									}
								}

								// BG returns a list whose entry 0 goes to the low-line list (UDB
								// or VDB) and entry 1 to the high-line list (WDB or XDB); null
								// entries are skipped.
								List<A.U> lines = m_rd.BG(points, lowLineVisible, highLineVisible, lowStyle, highStyle, firstIndex);
								if (bufferIndex == 0)
								{
									if (lines[0] != null)
									{
										series.UDB.Add(lines[0]);
									}
									if (lines[1] != null)
									{
										series.WDB.Add(lines[1]);
									}
								}
								else
								{
									if (lines[0] != null)
									{
										series.VDB.Add(lines[0]);
									}
									if (lines[1] != null)
									{
										series.XDB.Add(lines[1]);
									}
								}
							}
							else
							{
								series.WZ = false;

								List<A.U> lines = m_rd.BG(points, lowLineVisible, highLineVisible, series.m_lineStyleLow, series.m_lineStyle, firstIndex);
								if (bufferIndex == 0)
								{
									if (lines[0] != null)
									{
										series.UDB.Add(lines[0]);
									}
									if (lines[1] != null)
									{
										series.WDB.Add(lines[1]);
									}
								}
								else
								{
									if (lines[0] != null)
									{
										series.VDB.Add(lines[0]);
									}
									if (lines[1] != null)
									{
										series.XDB.Add(lines[1]);
									}
								}
							}
						}
					}
				}
				else if (axisX.TI)
				{
					series.FDB = lastCoord;
				}

				// Point markers track their own count (PCB) and last coordinate (GDB), so they
				// rebuild independently of the line and fill count check.
				if ((series.m_bPointsVisibleHigh || series.m_bPointsVisibleLow) && (series.m_pointStyleHigh != null || series.m_pointStyleLow != null))
				{
					double lastPointX = series.LCB;
					float lastPointCoord = series.GDB;
					int oldPointCount = series.PCB;

					// pointBuildMode is 1 only for a non-zero buffer index whose DDB list is
					// empty; otherwise it is 0.
					int pointBuildMode = 0;
					if (bufferIndex == 0)
					{
						if (series.CDB.Count == 0)
						{
							pointBuildMode = 0;
						}
					}
					else if (series.DDB.Count == 0)
					{
						pointBuildMode = 1;
					}

					PointFloat[] lowPoints = null;
					PointFloat[] highPoints = series.GRB(minX, maxX, QM, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, bufferIndex, extent, pointBuildMode, out lowPoints, pointOffset);
					bool pointCountChanged = series.PCB != oldPointCount;

					if (pointCountChanged)
					{
						// The point shift is computed only in Scrolling mode and only when the
						// line pass produced no shift, using the saved point X (LCB) and
						// coordinate (GDB).
						if (axisX.TI && lastX != double.MinValue && !shiftCalculated && axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
						{
							shift = axisX.ValueToCoord(lastPointX) - lastPointCoord;
							if (series.m_bScrollModeShiftPixelRounding)
							{
								shift = JIC((SeriesXY.PointLineSeriesBase)series, shift);
							}
						}

						if (highPoints != null)
						{
							if (series.m_bPointsVisibleHigh && series.m_pointStyleHigh != null && series.m_pointStyleHigh.m_enumShape == Shape.Bitmap)
							{
								// For bitmap shapes a texture is created by LG from the bitmap and
								// alpha level when YJ is null or SG returns true for it.
								if (series.m_pointStyleHigh.YJ == null || m_rd.SG(series.m_pointStyleHigh.YJ))
								{
									series.m_pointStyleHigh.YJ = m_rd.LG(series.m_pointStyleHigh.m_bitmapImage, series.m_pointStyleHigh.m_btBitmapAlphaLevel, false);
								}
							}
							if (series.m_bPointsVisibleLow && series.m_pointStyleLow != null && series.m_pointStyleLow.m_enumShape == Shape.Bitmap)
							{
								if (series.m_pointStyleLow.YJ == null || m_rd.SG(series.m_pointStyleLow.YJ))
								{
									series.m_pointStyleLow.YJ = m_rd.LG(series.m_pointStyleLow.m_bitmapImage, series.m_pointStyleLow.m_btBitmapAlphaLevel, false);
								}
							}

							// AreaSeries never gets low point markers, even with low points
							// visible.
							PointShapeStyle lowStyle = series.m_bPointsVisibleLow ? (series is SeriesXY.AreaSeries ? null : series.m_pointStyleLow) : null;
							PointShapeStyle highStyle = series.m_bPointsVisibleHigh ? series.m_pointStyleHigh : null;

							// Highlighted markers copy each style with its three fill colors and
							// tint blended 50 toward the highlight color and width and height 2
							// larger. They also clone the bitmap and share the existing texture
							// YJ, BZ and CZ.
							if (series.C != 0 && series.m_mouseHighlight != MouseOverHighlight.None || series.ZZ)
							{
								series.WZ = true;

								Color highlightColor = DefaultColors.SimpleHighlightGradient;
								if (series.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									OM++;
									highlightColor = ZL;
								}

								PointShapeStyle highlightHigh = null;
								if (highStyle != null)
								{
									highlightHigh = new PointShapeStyle((IChartNode)null, highStyle.m_enumShape,
										ChartTools.CalcGradient(highStyle.m_color1, highlightColor, 50d),
										ChartTools.CalcGradient(highStyle.m_color2, highlightColor, 50d),
										ChartTools.CalcGradient(highStyle.m_color3, highlightColor, 50d),
										highStyle.m_colorBorder, highStyle.m_fWidth + 2f, highStyle.m_fHeight + 2f, highStyle.m_fBorderWidth,
										highStyle.m_fAngle, highStyle.m_enumGradientFill, highStyle.m_enumLinearGradientDirection, (Image)null);
									highlightHigh.DZ = false;
									if (highStyle.m_bitmapImage != null)
									{
										highlightHigh.m_bitmapImage = (Image)highStyle.m_bitmapImage.Clone();
									}
									highlightHigh.BZ = highStyle.BZ;
									highlightHigh.CZ = highStyle.CZ;
									highlightHigh.YJ = highStyle.YJ;
									highlightHigh.m_colorBitmapImageTint = ChartTools.CalcGradient(highStyle.m_colorBitmapImageTint, highlightColor, 50d);
								}

								PointShapeStyle highlightLow = null;
								if (lowStyle != null)
								{
									highlightLow = new PointShapeStyle((IChartNode)null, lowStyle.m_enumShape,
										ChartTools.CalcGradient(lowStyle.m_color1, highlightColor, 50d),
										ChartTools.CalcGradient(lowStyle.m_color2, highlightColor, 50d),
										ChartTools.CalcGradient(lowStyle.m_color3, highlightColor, 50d),
										lowStyle.m_colorBorder, lowStyle.m_fWidth + 2f, lowStyle.m_fHeight + 2f, lowStyle.m_fBorderWidth,
										lowStyle.m_fAngle, lowStyle.m_enumGradientFill, lowStyle.m_enumLinearGradientDirection, (Image)null);
									highlightLow.DZ = false;
									if (lowStyle.m_bitmapImage != null)
									{
										highlightLow.m_bitmapImage = (Image)lowStyle.m_bitmapImage.Clone();
									}
									highlightLow.BZ = lowStyle.BZ;
									highlightLow.CZ = lowStyle.CZ;
									highlightLow.YJ = lowStyle.YJ;
									highlightLow.m_colorBitmapImageTint = ChartTools.CalcGradient(lowStyle.m_colorBitmapImageTint, highlightColor, 50d);
								}

								if (bufferIndex == 0)
								{
									if (highlightLow != null)
									{
										series.GEB.Add(m_rd.CH(lowPoints, highlightLow, !series.m_bMouseInteraction, false));
									}
									if (highlightHigh != null)
									{
										series.IEB.Add(m_rd.CH(highPoints, highlightHigh, !series.m_bMouseInteraction, false));
									}
								}
								else
								{
									if (highlightLow != null)
									{
										series.HEB.Add(m_rd.CH(lowPoints, highlightLow, !series.m_bMouseInteraction, false));
									}
									if (highlightHigh != null)
									{
										series.JEB.Add(m_rd.CH(highPoints, highlightHigh, !series.m_bMouseInteraction, false));
									}
								}
							}
							else
							{
								series.WZ = true;

								if (bufferIndex == 0)
								{
									if (lowStyle != null)
									{
										series.GEB.Add(m_rd.CH(lowPoints, lowStyle, !series.m_bMouseInteraction, false));
									}
									if (highStyle != null)
									{
										series.IEB.Add(m_rd.CH(highPoints, highStyle, !series.m_bMouseInteraction, false));
									}
								}
								else
								{
									if (lowStyle != null)
									{
										series.HEB.Add(m_rd.CH(lowPoints, lowStyle, !series.m_bMouseInteraction, false));
									}
									if (highStyle != null)
									{
										series.JEB.Add(m_rd.CH(highPoints, highStyle, !series.m_bMouseInteraction, false));
									}
								}
							}
						}
					}
					else if (axisX.TI)
					{
						series.GDB = lastPointCoord;
					}
				}
			}
			else if (axisX.TI)
			{
				if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
				{
					// Without a rebuild in Scrolling mode the shift is the pixel distance between
					// the old visible minimum and the new minimum. For example, old min at 50 px
					// and new min at 40 px gives 10, which is added to FDB before optional JIC. In
					// other modes the shift stays 0 but shiftOnly is still set.
					shift = axisX.ValueToCoord(series.m_stat.VisibleXMin) - axisX.ValueToCoord(minX);
					series.FDB += shift;
					if (series.m_bScrollModeShiftPixelRounding)
					{
						shift = JIC((SeriesXY.PointLineSeriesBase)series, shift);
					}
				}
				shiftOnly = true;
			}

			// The new minimum is kept for the next call's shift. MEB, NEB and OEB are read by
			// YHC's merge, and both line and point shifts receive the same final value here.
			series.m_stat.VisibleXMin = minX;
			series.MEB = shiftOnly;
			series.NEB = shift;
			series.OEB = shift;
		}

		/// <summary>
		/// Acts only when a renderer exists and WN equals XE.B. It dispatches to BIC or CIC by the
		/// concrete layer type; any other layer type is ignored.
		/// </summary>
		internal void AIC(PersistentSeriesRenderingLayerBase layer)
		{
			if(m_rd != null && (WN == XE.B))
			{
				if(layer is PersistentSeriesRenderingLayer)
				{
					BIC((PersistentSeriesRenderingLayer)layer);
				}
				else if(layer is PersistentSeriesRenderingIntensityLayer)
				{
					CIC((PersistentSeriesRenderingIntensityLayer)layer);
				}
			}
		}
	}
}
