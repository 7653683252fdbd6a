/*
 * Builds render data for high-low series and prepares the textures that persistent series layers
 * draw into. CalculateHighLowSeriesData checks the series' axis references and decides whether
 * draw data must be rebuilt. Intensity index 0 rebuilds the current buffer slot; other indexes
 * append a layer. It asks the series for column and point positions, turns them into area stencil,
 * line and point-shape draw data through m_rd, and finally stores the horizontal scroll shift on
 * the series. BeginSeriesLayerRendering redirects m_rd to a layer texture through
 * BeginPersistentLayerRendering or BeginIntensityLayerRendering. These restore lost textures,
 * remember the current render target, and clear or redraw old content.
 */
namespace Arction.Wpf.Charting
{
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using System.Windows.Media.Imaging;
	using Arction.Wpf.Charting.Axes;
	using Arction.Wpf.Charting.SeriesXY;
	using Arction.Wpf.Charting.Views.ViewXY;
	using Arction.RenderingEngine;
	using Arction.RenderingDefinitions;

	public sealed partial class LightningChart
	{
		// ***********************************************************
		//
		//
		//   CHARTING
		//
		//
		// ***********************************************************

		#region XY-series calculations - HighLow

		/// <summary>
		/// Process HighLow series data (for charting).
		/// </summary>
		private void CalculateHighLowSeriesData(HighLowSeriesBase series, Int32 intensityIndex, double visibleXMin, double visibleXMax, double visibleYMin, Int32 rdTopEdge)
		{
			//Verify XYSeries YAxis reference
			if (false == series.ompaj(m_viewXY))
				series.yvwgk(m_viewXY);

			// Both axis checks throw instead of returning, so a series whose X or Y reference
			// m_viewXY rejects aborts the whole calculation with a ChartException, after the Y
			// reference has had one repair attempt through yvwgk.
			if (false == m_viewXY.tfaei(series))
			{
				throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "invalid x axis reference", false);
			}
			if (false == m_viewXY.tfaej(series))
			{
				throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "invalid y axis reference", false);
			}

			// IndexOf gives -1 when cjkls is not in m_listYAxes, and the index is also -1 when
			// there is no list. Layered layout is the default when m_axisLayout is null, and it
			// forces the index to 0. So the "not found" return below can only happen in other
			// layouts.
			int yAxisIndex = (m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.IndexOf(series.cjkls) : -1);
			YAxesLayout yAxesLayout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
				yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

			if (yAxesLayout == YAxesLayout.Layered)
				yAxisIndex = 0;

			//Y axis is not found
			if (yAxisIndex < 0)
				return;

			//----------------------------------
			//Verify series x axis reference
			AxisX xAxis = series.cjklr;
			// A series without an X axis falls back to the axis at m_iAssignXAxisIndex when that
			// index is below the axis count, and the result is cached back into series.cjklr.
			if (null == xAxis)
			{
				if (series.m_iAssignXAxisIndex < ((m_viewXY.m_listXAxes != null) ? m_viewXY.m_listXAxes.Count : 0))
					xAxis = series.cjklr = m_viewXY.m_listXAxes[series.m_iAssignXAxisIndex];
			}

			// Without both axes nothing can be transformed, so the series silently gets no new
			// draw data this pass.
			if ((null == xAxis) ||
			    (null == series.cjkls))
				return;

			// The flag is reset before ompas gets it by reference; if ompas sets it to true, the
			// rest of the calculation is skipped.
			series.cjlib = false;
			series.ompas(ref series.cjlib);
			if (series.cjlib)
				return;

			//Determine whether to re-calculate series drawdata
			bool bNewData = false;
			bool bNewDataAppended = false;
			bool bTransformationModificationDetected = false;

			// series.cjklr is the same object as xAxis here, because the fallback above writes
			// into it.
			bool reverseX = series.cjklr.m_bReversed;

			// Marks the base intensity as changed when cuikb holds for this index, cjmad has
			// entries and cjlzo is non-negative, so the full rebuild below runs even if no points
			// were added.
			if (xAxis.cuikb(intensityIndex) && xAxis.cjmad != null && 0 < xAxis.cjmad.Count && 0 == intensityIndex && 0 <= xAxis.cjlzo)
			{
				series.m_aHasPointsChangedSinceLastDrawdataUpdate[intensityIndex] = true;
			}

			// Changed points on index 0 mean a full rebuild; on any other index they mean
			// appending a new layer.
			if (series.m_aHasPointsChangedSinceLastDrawdataUpdate[intensityIndex])
			{
				if (0 == intensityIndex)
					bNewData = true;
				else
					bNewDataAppended = true;
			}

			// With cjlzq set, a rebuild is also forced when cjlce is below cjkws - 1 or when cjlhs
			// differs from visibleXMax. This also marks a transformation change, which makes every
			// column set below be turned into draw data, even when the layer layout stayed the
			// same.
			if ((series.cjlce < series.cjkws - 1 && xAxis.cjlzq) ||
			    (series.cjlhs != visibleXMax && xAxis.cjlzq))
			{
				bNewData = true;
				bTransformationModificationDetected = true;
			}

			//Calculate data
			float fXshifter = 0;
			bool fXshifterOverrideReset = false;

			// The same Y offset is handed to both the column builder (xayss) and the point builder
			// (xaysu), so area, lines and points stay aligned vertically.
			float newYOffset = series.cjlim;

			bool bXShiftCalculated = false;

			if (bNewData || bNewDataAppended)
			{
				// bufferIndex picks the slot in the per-buffer arrays (cjldp, cjldr, cjldl, cjldn,
				// cjldx, cjldz) that receives base-layer data through hxvel.
				Int32 bufferIndex = series.xayte();

				// The count is 1 in every case except intensity index 1 with an empty cjldq, where
				// it becomes 2.
				var layerDataCount = 1;
				if (0 == intensityIndex && series.cjldp[bufferIndex].bwbgt.Count == 0 && !series.m_bContinuousOverScaleBreak)
				{
					layerDataCount = 1;
				}
				else if (1 == intensityIndex && series.cjldq.Count == 0)
				{
					layerDataCount = 2;
				}

				// These are read before xayss runs; cjlce is compared afterwards to detect whether
				// the layer layout changed during the call.
				double previousFirstX = series.cjlik;
				float previousFirstXCoord = series.cjlcm;
				Int32 currentBuildIndex = series.cjlce;

				List<HighLowSeriesBase.eqqrm> newPositions = series.xayss(visibleXMin,
						visibleXMax, wtefr, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, intensityIndex, visibleYMin, layerDataCount, newYOffset);

				bool bNewDataLayerLayout = (currentBuildIndex != series.cjlce);
				bool bMakeAreaData = series.wcwls();

				// The shift is how far, in pixels, the previous first X value has moved: its
				// coordinate now minus the coordinate stored last time. For example, stored at 120
				// and now mapped to 95 gives -25. double.MinValue means no earlier first X is
				// known, and then no shift is computed.
				if (xAxis.cjlzq && previousFirstX != double.MinValue)
				{
					fXshifter = xAxis.cuike(previousFirstX, false, null) - previousFirstXCoord;
					if (series.m_bScrollModeShiftPixelRounding)
						fXshifter = dmwxz(series, fXshifter);
					bXShiftCalculated = true;
				}

				if (newPositions != null && 0 < newPositions.Count)
				{
					for (Int32 r = 0; r < newPositions.Count; r++)
					{
						// A line offset of 0 is used when fkfuc is set on the column set; it is 1
						// when the series has already built columns (cjlce > 0) and cuikb is false
						// for this intensity. MakeLineDrawData receives this offset.
						DrawColumnForArea[] columns = newPositions[r].fkfub;
						Int32 lineOffset = 0;
						if (newPositions[r].fkfuc)
						{
							lineOffset = 0;
						}
						else if (series.cjlce > 0 && !xAxis.cuikb(intensityIndex))
						{
							lineOffset = 1;
						}

						// Draw data is only regenerated when the layout changed, a transformation
						// change was found, or area data is wanted and cjliy is set. Otherwise, in
						// cjlzq mode, the stored first coordinate is put back to its value from
						// before xayss.
						if (bNewDataLayerLayout || bTransformationModificationDetected || (bMakeAreaData && series.cjliy))
						{
							if (columns != null)
							{
								// cjlec and cjleb are filled by reference. The line flags combine
								// cjlej or cjlek, and both the normal and reverse fill colors are
								// passed so one call covers both sides of the high-low band.
								m_rd.MakeHighLowAreaStencilDrawData(
									ref series.cjlec,
									columns,
									series.cjlee,
									series.cjled,
									reverseX,
									series.cjlej || series.cjlek,
									series.m_fill.cjkkl,
									series.m_fillReverse.cjkkl,
									ref series.cjleb);

								// The base layer replaces the contents of its buffer slot; other
								// intensities append to the cjldq and cjlds lists, skipping null
								// results.
								if (0 == intensityIndex)
								{
									series.cjldp[bufferIndex].hxvel(series.cjlec);
									series.cjldr[bufferIndex].hxvel(series.cjleb);
								}
								else
								{
									if (series.cjlec != null)
										series.cjldq.Add(series.cjlec);
									if (series.cjleb != null)
										series.cjlds.Add(series.cjleb);
								}
								// Clearing the fields makes the next column set's call start from
								// null instead of receiving the draw data objects just stored.
								series.cjlec = null;
								series.cjleb = null;

								// b0 controls the high line and b1 the low line; the area fill
								// above is built even if both lines are hidden.
								if (series.m_bLineVisible || series.m_bLineVisibleLow)
								{
									bool b0 = series.m_bLineVisible;
									bool b1 = series.m_bLineVisibleLow;

									if (series.IsHighlighted())
									{
										series.cjkks = true;

										LineStyle ls = new LineStyle(null);
										ls.m_dWidth = series.m_lineStyle.m_dWidth + 2;
										ls.m_enumPattern = series.m_lineStyle.m_enumPattern;
										ls.m_iPatternScale = series.m_lineStyle.m_iPatternScale;
										ls.cjkkw = series.m_lineStyle.cjkkw;
										ls.m_enumAntiAliasing = series.m_lineStyle.m_enumAntiAliasing;

										LineStyle lsLower = null;
										if (series.m_lineStyleLow != null)
										{
											lsLower = new LineStyle(null);
											lsLower.m_dWidth = series.m_lineStyleLow.m_dWidth + 2;
											lsLower.m_enumPattern = series.m_lineStyleLow.m_enumPattern;
											lsLower.m_iPatternScale = series.m_lineStyleLow.m_iPatternScale;
											lsLower.cjkkw = series.m_lineStyleLow.cjkkw;
											lsLower.m_enumAntiAliasing = series.m_lineStyleLow.m_enumAntiAliasing;
										}

										// Blink color
										if (series.m_mouseHighlight == MouseOverHighlight.Blink)
										{
											wtefo++;

											ls.cjkkl = series.m_lineStyle.cjkkl.CalculateGradient(wteew, 50);

											if (lsLower != null)
											{
												lsLower.cjkkl = series.m_lineStyleLow.cjkkl.CalculateGradient(wteew, 50);
											}
										}
										else
										{
											ls.cjkkl = series.m_lineStyle.cjkkl.CalculateGradient(
												ExtensionsClass.qiqsc(DefaultColors.gwssh), 50);

											if (lsLower != null)
											{
												lsLower.cjkkl = series.m_lineStyleLow.cjkkl.CalculateGradient(
													ExtensionsClass.qiqsc(DefaultColors.gwssh), 50);
											}
										}

										// Build both layered line and highlight lines.
										List<DrawData> lineList = null;

										// MakeLineDrawData takes the low-line style first and the
										// high-line style second. Its result index 0 goes to
										// cjldl/cjldm and index 1 to cjldn/cjldo.
										if (lsLower != null)
										{
											lineList = m_rd.MakeLineDrawData(
												columns,
												b1, b0,
												bMakeAreaData,
												(float)lsLower.m_dWidth,
												lsLower.m_enumPattern,
												lsLower.m_iPatternScale,
												lsLower.m_enumAntiAliasing,
												lsLower.cjkkw,
												lsLower.cjkkl.ToArgb(),

												(float)ls.m_dWidth,
												ls.m_enumPattern,
												ls.m_iPatternScale,
												ls.m_enumAntiAliasing,
												ls.cjkkw,
												ls.cjkkl.ToArgb(),

												lineOffset);
										}
										else
										{
											//Build top part of highlighted lines
											lineList = m_rd.MakeLineDrawData(
												columns,
												false, b0,
												bMakeAreaData,
												1f,
												LinePattern.Solid,
												1,
												default(LineAntialias),
												LineJointMitering.Miter,
												0,

												(float)ls.m_dWidth,
												ls.m_enumPattern,
												ls.m_iPatternScale,
												ls.m_enumAntiAliasing,
												ls.cjkkw,
												ls.cjkkl.ToArgb(),

												lineOffset);
										}

										// The temporary highlight styles only supply values to
										// MakeLineDrawData, so they are disposed as soon as the
										// draw data exists.
										ls.Dispose();
										if (lsLower != null)
										{
											lsLower.Dispose();
										}

										if (0 == intensityIndex)
										{
											if (lineList[0] != null)
												series.cjldl[bufferIndex].hxvel(lineList[0]);
											if (lineList[1] != null)
												series.cjldn[bufferIndex].hxvel(lineList[1]);
										}
										else
										{
											if (lineList[0] != null)
												series.cjldm.Add(lineList[0]);
											if (lineList[1] != null)
												series.cjldo.Add(lineList[1]);
										}
									}
									else
									{
										series.cjkks = false;

										//Build top part of lines
										List<DrawData> lineList = null;

										// Non-highlighted lines use the series styles as they are.
										// The same low-style-missing fallback applies as in the
										// highlight branch.
										if (series.m_lineStyleLow != null)
										{
											lineList = m_rd.MakeLineDrawData(
												columns,
												b1, b0,
												bMakeAreaData,
												(float)series.m_lineStyleLow.m_dWidth,
												series.m_lineStyleLow.m_enumPattern,
												series.m_lineStyleLow.m_iPatternScale,
												series.m_lineStyleLow.m_enumAntiAliasing,
												series.m_lineStyleLow.cjkkw,
												series.m_lineStyleLow.cjkkl.ToArgb(),
												(float)series.m_lineStyle.m_dWidth,
												series.m_lineStyle.m_enumPattern,
												series.m_lineStyle.m_iPatternScale,
												series.m_lineStyle.m_enumAntiAliasing,
												series.m_lineStyle.cjkkw,
												series.m_lineStyle.cjkkl.ToArgb(),
												lineOffset);
										}
										else
										{
											lineList = m_rd.MakeLineDrawData(
												columns,
												false, b0,
												bMakeAreaData,
												1f,
												LinePattern.Solid,
												1,
												default(LineAntialias),
												LineJointMitering.Miter,
												0,
												(float)series.m_lineStyle.m_dWidth,
												series.m_lineStyle.m_enumPattern,
												series.m_lineStyle.m_iPatternScale,
												series.m_lineStyle.m_enumAntiAliasing,
												series.m_lineStyle.cjkkw,
												series.m_lineStyle.cjkkl.ToArgb(),
												lineOffset);
										}

										if (0 == intensityIndex)
										{
											if (lineList[0] != null)
												series.cjldl[bufferIndex].hxvel(lineList[0]);
											if (lineList[1] != null)
												series.cjldn[bufferIndex].hxvel(lineList[1]);
										}
										else
										{
											if (lineList[0] != null)
												series.cjldm.Add(lineList[0]);
											if (lineList[1] != null)
												series.cjldo.Add(lineList[1]);
										}
									}
								}
							}
						}
						else if (xAxis.cjlzq)
						{
							series.cjlcm = previousFirstXCoord;
						}
					}

					#region Point data

					// Point draw data is built only when at least one side is visible and at least
					// one point style exists.
					if ((series.m_bPointsVisibleHigh || series.m_bPointsVisibleLow) &&
					    (series.m_pointStyleHigh != null || series.m_pointStyleLow != null))
					{
						double previousPointsFirstX = series.cjlhr;
						float previousPointsFirstXCoord = series.cjlil;
						Int32 currentPointsBuildIndex = series.cjlhu;

						// The value stays 0 for the base intensity, and the inner assignment keeps
						// it at 0; it becomes 1 only for a non-base intensity while cjlih is
						// empty.
						Int32 pointsLayerDataCount = 0;
						if (0 == intensityIndex)
						{
							if (0 < series.cjlig.Count && series.cjlig[bufferIndex].bwbgt.Count == 0)
								pointsLayerDataCount = 0;
						}
						else if (series.cjlih.Count == 0)
						{
							pointsLayerDataCount = 1;
						}

						Arction.RenderingDefinitions.PointFloat[] lowPoints = null;
						int[] pointColors;
						// xaysu returns the high points and gives the low points and per-point
						// colors through out parameters; lowPoints is initialised to null first.
						Arction.RenderingDefinitions.PointFloat[] highPoints = series.xaysu(visibleXMin, visibleXMax, wtefr, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight,
							intensityIndex, visibleYMin, pointsLayerDataCount, out lowPoints, newYOffset, out pointColors);

						// The points keep their own build index (cjlhu), separate from the column
						// build index, so point draw data can be rebuilt independently of the area
						// and lines.
						bool bPointsLayoutChanged = (currentPointsBuildIndex != series.cjlhu);

						if (bPointsLayoutChanged || series.cjliy)
						{
							// The shift is recomputed from the point positions only when the
							// column pass did not already produce one, and only in Scrolling mode.
							if (xAxis.cjlzq && previousFirstX != double.MinValue && !bXShiftCalculated && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
							{
								fXshifter = xAxis.cuike(previousPointsFirstX, false, null) - previousPointsFirstXCoord;
								if (series.m_bScrollModeShiftPixelRounding)
									fXshifter = dmwxz(series, fXshifter);
							}

							if (highPoints != null)
							{
								// Bitmap-shaped points need a texture; it is recreated from cjkke
								// with the alpha level whenever the handle is negative or m_rd
								// reports it disposed.
								if (series.m_bPointsVisibleHigh && null != series.m_pointStyleHigh && series.m_pointStyleHigh.m_enumShape == Shape.Bitmap)
								{
									if (series.m_pointStyleHigh.cjkkd < 0 || m_rd.IsTextureDisposed(series.m_pointStyleHigh.cjkkd))
										series.m_pointStyleHigh.cjkkd = m_rd.CreateTexture(series.m_pointStyleHigh.cjkke, series.m_pointStyleHigh.m_iBitmapAlphaLevel);
								}
								if (series.m_bPointsVisibleLow && null != series.m_pointStyleLow && series.m_pointStyleLow.m_enumShape == Shape.Bitmap)
								{
									if (series.m_pointStyleLow.cjkkd < 0 || m_rd.IsTextureDisposed(series.m_pointStyleLow.cjkkd))
										series.m_pointStyleLow.cjkkd = m_rd.CreateTexture(series.m_pointStyleLow.cjkke, series.m_pointStyleLow.m_iBitmapAlphaLevel);
								}

								// Point coloring target of the series
								PointColoringTarget taget = default(PointColoringTarget);
								if (null != series)
									taget = ((IPerPointColoredSeries)series).PointColoringTaget;

								// Low points are never drawn for an AreaSeries, even when low
								// points are enabled.
								PointShapeStyle stylelower = (series.m_bPointsVisibleLow ? (!(series is AreaSeries) ? series.m_pointStyleLow : null) : null);
								PointShapeStyle stylehigher = (series.m_bPointsVisibleHigh ? series.m_pointStyleHigh : null);

								if (series.IsHighlighted())
								{
									series.cjkks = true;

									// Highlight points use a default color, or wteew while
									// blinking (also stepping wtefo). Sizes grow by 2 and every
									// style color is blended 50 toward it.
									Int32 argb = ExtensionsClass.qiqse(DefaultColors.gwssh);
									if (series.m_mouseHighlight == MouseOverHighlight.Blink)
									{
										wtefo++;
										argb = wteew.ToArgb();
									}

									PointShapeStyle pssHigh = null;
									int[] indicesHi = null;

									if (stylehigher != null)
									{
										pssHigh = new PointShapeStyle(
                                            null,
											stylehigher.m_enumShape,
											ExtensionsClass.qiqsd(stylehigher.cjkkf.CalculateGradient((ColorRD)argb, 50)),
											ExtensionsClass.qiqsd(stylehigher.cjkkg.CalculateGradient((ColorRD)argb, 50)),
											ExtensionsClass.qiqsd(stylehigher.cjklx.CalculateGradient((ColorRD)argb, 50)),
											stylehigher.BorderColor,
											stylehigher.m_dWidth + 2, stylehigher.m_dHeight + 2,
											stylehigher.m_dBorderWidth, stylehigher.m_dAngle, stylehigher.m_dBodyThickness,
											stylehigher.m_enumGradientFill, stylehigher.m_enumLinearGradientDirection, null);

										// indicesHi and indicesLo refer to the pointColors array
										// itself; each takes its own copy before it is blended, so
										// pointColors stays unchanged.
										indicesHi = pointColors;
										// Blending runs over a copy. Above 100000 colors it is
										// spread over Parallel.For with the options in
										// fxpmj.akidr; otherwise it runs in a simple loop. Each
										// entry is mixed 50 toward argb.
										if (taget != default(PointColoringTarget))
										{
											indicesHi = (int[])pointColors.Clone();
											if (100000 < pointColors.Length)
											{
												Parallel.For(0, pointColors.Length, fxpmj.akidr,
													(q) =>
													{
														indicesHi[q] = ExtensionsClass.qiqrw(indicesHi[q], argb, 50);
													});
											}
											else
											{
												for (int q = 0; q < pointColors.Length; q++)
												{
													indicesHi[q] = ExtensionsClass.qiqrw(indicesHi[q], argb, 50);
												}
											}
										}

										// Bitmap and texture settings are copied from the source
										// style, so a bitmap shape reuses the texture created
										// above instead of making a new one.
										pssHigh.cjkmb = false;
										pssHigh.m_bitmapImage = stylehigher.m_bitmapImage;
										pssHigh.cjklz = stylehigher.cjklz;
										pssHigh.cjkma = stylehigher.cjkma;
										pssHigh.cjkkd = stylehigher.cjkkd;
										pssHigh.cjkly = stylehigher.cjkly.CalculateGradient((ColorRD)argb, 50);
									}

									int[] indicesLo = pointColors;

									PointShapeStyle pssLow = null;
									if (stylelower != null)
									{
										pssLow = new PointShapeStyle(
                                            null,
											stylelower.m_enumShape,
											ExtensionsClass.qiqsd(stylelower.cjkkf.CalculateGradient((ColorRD)argb, 50)),
											ExtensionsClass.qiqsd(stylelower.cjkkg.CalculateGradient((ColorRD)argb, 50)),
											ExtensionsClass.qiqsd(stylelower.cjklx.CalculateGradient((ColorRD)argb, 50)),
											stylelower.BorderColor,
											(float)(stylelower.m_dWidth + 2), (float)(stylelower.m_dHeight + 2),
											(float)stylelower.m_dBorderWidth, (float)stylelower.m_dAngle, (float)stylelower.m_dBodyThickness,
											stylelower.m_enumGradientFill, stylelower.m_enumLinearGradientDirection, (BitmapFrame)null);

										if (taget != default(PointColoringTarget))
										{
											indicesLo = (int[])pointColors.Clone();
											if (100000 < pointColors.Length)
											{
												Parallel.For(0, pointColors.Length, fxpmj.akidr,
													(w) =>
													{
														indicesLo[w] = ExtensionsClass.qiqrw(indicesLo[w], argb, 50);
													});
											}
											else
											{
												for (Int32 w = 0; w < pointColors.Length; w++)
												{
													indicesLo[w] = ExtensionsClass.qiqrw(indicesLo[w], argb, 50);
												}
											}
										}

										pssLow.cjkmb = false;
										pssLow.m_bitmapImage = stylelower.m_bitmapImage;
										pssLow.cjklz = stylelower.cjklz;
										pssLow.cjkma = stylelower.cjkma;
										pssLow.cjkkd = stylelower.cjkkd;
										pssLow.cjkly = stylelower.cjkly.CalculateGradient((ColorRD)argb, 50);
									}

									// Base-intensity point shapes replace the cjldx and cjldz
									// slots; other intensities append to cjldy and cjlea.
									if (intensityIndex == 0)
									{
										if (pssLow != null)
										{
											DrawData shapelistLL = null;
											m_rd.MakeShapeListDrawData(ref shapelistLL,
												lowPoints,
												ExtensionsClass.qiqwl(pssLow),
												!series.m_bUserInteraction,
												false,
												indicesHi,
												taget);
											series.cjldx[bufferIndex].hxvel(shapelistLL);
										}
										if (pssHigh != null)
										{
											DrawData shapelistHL = null;
											m_rd.MakeShapeListDrawData(ref shapelistHL,
												highPoints,
												ExtensionsClass.qiqwl(pssHigh),
												!series.m_bUserInteraction,
												false,
												indicesLo,
												taget);
											series.cjldz[bufferIndex].hxvel(shapelistHL);
										}
									}
									else
									{
										if (pssLow != null)
										{
											DrawData shapelistLL = null;
											m_rd.MakeShapeListDrawData(ref shapelistLL,
												lowPoints,
												ExtensionsClass.qiqwl(pssLow),
												!series.m_bUserInteraction,
												false,
												indicesHi,
												taget);
											series.cjldy.Add(shapelistLL);
										}
										if (pssHigh != null)
										{
											DrawData shapelistHL = null;
											m_rd.MakeShapeListDrawData(ref shapelistHL,
												highPoints,
												ExtensionsClass.qiqwl(pssHigh),
												!series.m_bUserInteraction,
												false,
												indicesLo,
												taget);
											series.cjlea.Add(shapelistHL);
										}
									}

									// The highlight point styles are temporary copies and are
									// disposed once their shape lists have been built.
									if (pssLow != null)
									{
										pssLow.Dispose();
									}

									if (pssHigh != null)
									{
										pssHigh.Dispose();
									}
								}
								else
								{
									// Without highlighting, the series' own styles and the
									// unmodified pointColors array are passed straight to
									// MakeShapeListDrawData.
									series.cjkks = false;

									if (intensityIndex == 0)
									{
										if (stylelower != null)
										{
											DrawData shapelistLL = null;
											m_rd.MakeShapeListDrawData(ref shapelistLL,
												lowPoints,
												ExtensionsClass.qiqwl(stylelower),
												!series.m_bUserInteraction,
												false,
												pointColors,
												taget);
											series.cjldx[bufferIndex].hxvel(shapelistLL);
										}
										if (stylehigher != null)
										{
											DrawData shapelistHL = null;
											m_rd.MakeShapeListDrawData(ref shapelistHL,
												highPoints,
												ExtensionsClass.qiqwl(stylehigher),
												!series.m_bUserInteraction,
												false,
												pointColors,
												taget);
											series.cjldz[bufferIndex].hxvel(shapelistHL);
										}
									}
									else
									{
										if (stylelower != null)
										{
											DrawData shapelistLL = null;
											m_rd.MakeShapeListDrawData(ref shapelistLL,
												lowPoints,
												ExtensionsClass.qiqwl(stylelower),
												!series.m_bUserInteraction,
												false,
												pointColors,
												taget);
											series.cjldy.Add(shapelistLL);
										}
										if (stylehigher != null)
										{
											DrawData shapelistHL = null;
											m_rd.MakeShapeListDrawData(ref shapelistHL,
												highPoints,
												ExtensionsClass.qiqwl(stylehigher),
												!series.m_bUserInteraction,
												false,
												pointColors,
												taget);
											series.cjlea.Add(shapelistHL);
										}
									}
								}
							}
						}
						else if (xAxis.cjlzq)
						{
							series.cjlil = previousPointsFirstXCoord;
						}
					}

					#endregion
				}
			}
			else if (xAxis.cjlzq)
			{
				// With no new data, scrolling only moves the existing layer. The shift is the old
				// visible minimum's coordinate minus the new one's: 40 and 10 give 30. It is added
				// to cjlcm before pixel rounding, so the stored coordinate keeps any fraction.
				if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
				{
					fXshifter = xAxis.cuike(series.m_stat.VisibleXMin, false, null) -
							xAxis.cuike(visibleXMin, false, null);
					series.cjlcm += fXshifter;
					if (series.m_bScrollModeShiftPixelRounding)
						fXshifter = dmwxz(series, fXshifter);
				}
				// The override-reset flag is set only on this no-new-data path, in any scroll
				// mode; in modes other than Scrolling the shift stays 0.
				fXshifterOverrideReset = true;
			}

			// The stored minimum becomes the reference for the next call's shift, and cjleg and
			// cjleh both receive the same shift value.
			series.m_stat.VisibleXMin = visibleXMin;
			series.cjlef = fXshifterOverrideReset;
			series.cjleg = fXshifter;
			series.cjleh = fXshifter;
		}

		#endregion Make HighLow DrawData

		#region ViewXY - rendering resources (textures and render target) management
		/// <summary>
		/// Returns without doing anything when there is no m_rd, or when wteie is not mvkds.vcdup.
		/// </summary>
		internal void BeginSeriesLayerRendering(PersistentSeriesRenderingLayerBase layer)
		{
			//Return if exit is done for this view
			if (null == m_rd ||
				wteie != mvkds.vcdup)
				return;

			// A frame is started with argument true only when GetDirectX returns
			// FeatureNumberViewPie3D.
			if (m_rd.GetDirectX() == FeatureNumberViewPie3D)
			{
				m_rd.StartDrawingFrame(true);
			}

			//---------------------------
			//Cancel clipping
			wtenv = m_rd.GetClipRect();
			// The current clip rectangle is kept in wtenv before clipping is removed for the layer
			// draw.
			m_rd.SetClipRect(RectangleRD.Empty);

			//--------------------------------
			//Validate texture&render-target existence
			if (true == (layer is PersistentSeriesRenderingLayer))
			{
				BeginPersistentLayerRendering((PersistentSeriesRenderingLayer)layer);
			}
			else if (true == (layer is PersistentSeriesRenderingIntensityLayer))
			{
				BeginIntensityLayerRendering((PersistentSeriesRenderingIntensityLayer)layer);
			}
		}

		/// <summary>
		/// Points m_rd at the layer texture. Then at most one pending step runs, in this order: a
		/// clear, an alpha-multiply redraw of the old texture, or a plain redraw of it. Otherwise
		/// only the stencil is cleared, so earlier drawing stays in the layer.
		/// </summary>
		internal void BeginPersistentLayerRendering(PersistentSeriesRenderingLayer seriesLayer)
		{
			//--------------------------------
			//Validate texture&render-target existence
			if (seriesLayer.cjkkd < 0 ||
				m_rd.IsTextureDisposed(seriesLayer.cjkkd))
			{
				// dlunh is called when the layer's texture handle is negative or the texture has
				// been disposed.
				seriesLayer.dlunh(); //Lost texture
			}

			// Without a valid device, nothing is redirected or cleared.
			if (m_rd.IsValidDevice())
			{
				//--------------------------------
				//Validate original backbuffer existence.
				if (seriesLayer.cjkqm < 0 ||
					m_rd.IsTextureDisposed(seriesLayer.cjkqm))
				{
					// The render target in use before the switch is stored once, and refreshed
					// only when that handle is missing or disposed.
					seriesLayer.cjkqm = m_rd.GetRenderTarget();
				}

				//-------------------------------
				//Target rendering to texture.
				m_rd.SetRenderTarget(0, ref seriesLayer.cjkkd, false);

				// When wteja is 9, a drawing frame is also started on the texture target.
				if (wteja == 9)
				{
					//Use Begin Scene.
					m_rd.StartDrawingFrame(false);
				}

				// Tracks whether a full clear already ran, so that the later steps do not clear a
				// second time.
				bool bLayerContentCleared = false;

				//--------------------------------
				//Is clear pending?
				if (seriesLayer.m_bClearPending)
				{
					//Clear old texture content
					m_rd.Clear(seriesLayer.cjkql, 0f, 0);
					seriesLayer.m_bClearPending = false;
					bLayerContentCleared = true;
				}

				//--------------------------------
				//Is alpha multiply process pending?
				if (seriesLayer.m_bAlphaMultiplyPending)
				{
					// The target is cleared first, and the old texture is then drawn back through
					// the AlphaMultiply effect with g_fAlphaFactor, so earlier content fades by
					// that factor. If the effect fails to load, the method returns with the
					// pending flag still set, so the step is tried again next time.
					if (false == bLayerContentCleared) m_rd.Clear(seriesLayer.cjkql, 0f, 0);

					Int32 textureWidth = seriesLayer.m_iWidth;
					Int32 textureHeight = seriesLayer.m_iHeight;

					//** (a) Render previous texture content using AlphaMultiply fx.
					Boolean bShader = seriesLayer.m_bAlphaMultiplyPending;
					if (bShader)
					{
						m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.AlphaMultiply, null));
						if (false == m_rd.CurrentEffectLoaded())
							return; //Failed to get effect..Return...

						m_rd.CurrentEffectSetTechnique("AlphaMultiply");
						m_rd.CurrentEffectBegin();
						m_rd.CurrentEffectSetValue("g_fAlphaFactor", seriesLayer.m_fAlphaFactor);
						m_rd.CurrentEffectCommitChanges();
						m_rd.CurrentEffectBeginPass(0);
					}

					// Stenciling is turned off only while the old texture is copied, and turned
					// back on afterwards.
					m_rd.SetRenderState(RenderState.ENABLE_STENCIL, false);
					// When wteja is 9 the texture is drawn to width - 1 and height - 1 (799 by 599
					// for an 800 by 600 layer); otherwise it is drawn to the full size.
					if (wteja == 9)
					{
						m_rd.DrawTexture(seriesLayer.m_oldTexture, 0, 0, textureWidth - 1, textureHeight - 1);
					}
					else
					{
						m_rd.DrawTexture(seriesLayer.m_oldTexture, 0, 0, textureWidth, textureHeight);
					}
					m_rd.SetRenderState(RenderState.ENABLE_STENCIL, true);

					//End multiplication
					if (bShader)
					{
						m_rd.CurrentEffectEndPass();
						m_rd.CurrentEffectEnd();
					}

					seriesLayer.m_bAlphaMultiplyPending = false;
					// Returning here skips the recreation step and the stencil-only clear for this
					// pass.
					return;
				}

				//--------------------------------
				//Is full texture recreation pending?
				if (seriesLayer.m_bTextureRecreatingCloneFromOldTexture)
				{
					// Redraws the old texture into the new target without any effect, copying the
					// layer content over unchanged; as above, the extent depends on wteja.
					if (false == bLayerContentCleared) m_rd.Clear(seriesLayer.cjkql, 0f, 0);

					m_rd.SetRenderState(RenderState.ENABLE_STENCIL, false);
					Int32 textureWidth = seriesLayer.m_iWidth;
					Int32 textureHeight = seriesLayer.m_iHeight;
					if (wteja == 9)
					{
						m_rd.DrawTexture(seriesLayer.m_oldTexture, 0, 0, textureWidth - 1, textureHeight - 1);
					}
					else
					{
						m_rd.DrawTexture(seriesLayer.m_oldTexture, 0, 0, textureWidth, textureHeight);
					}
					m_rd.SetRenderState(RenderState.ENABLE_STENCIL, true);

					seriesLayer.m_bTextureRecreatingCloneFromOldTexture = false;
					return;
				}

				//--------------------------------
				//NO UPDATES PENDING 
				//Clear stencil (but we must not wipe out any happened clears)
				if (!bLayerContentCleared)
					m_rd.ClearStencil(ColorRD.Transparent, 0);
			}
		}

		/// <summary>
		/// An intensity layer is cleared in full each time it begins, unlike the persistent layer,
		/// which keeps its content.
		/// </summary>
		internal void BeginIntensityLayerRendering(PersistentSeriesRenderingIntensityLayer mapLayer)
		{
			//--------------------------------
			//Validate texture&render-target existence
			if (mapLayer.cjkkd < 0 ||
				m_rd.IsTextureDisposed(mapLayer.cjkkd))
			{
				// When the layer texture is lost, Clear is called while cjkqi is false, and the
				// flag is set back to true afterwards.
				mapLayer.cjkqi = false;
				mapLayer.Clear();
				mapLayer.cjkqi = true;
			}

			// A render texture whose size no longer matches wtefr by wtefq, as after a resize from
			// 800×600 to 1024×768, is released through qiqvg. The next check then creates a new
			// one at the current size.
			if (0 <= mapLayer.cjkqg &&
				false == m_rd.IsTextureDisposed(mapLayer.cjkqg) &&
				false == m_rd.TextureSizeMatch(mapLayer.cjkqg, wtefr, wtefq))
			{
				//Texture size has changed for some reason. Delete.
				ExtensionsClass.qiqvg(this, ref mapLayer.cjkqg);
			}

			if ((mapLayer.cjkqg == -1) ||
				m_rd.IsTextureDisposed(mapLayer.cjkqg))
			{
				//SURFACE RENDER
				mapLayer.cjkqg = m_rd.CreateRenderTargetTexture(wtefr, wtefq);
			}

			// The render target in use before the switch is kept in cjkqm, so the layer has a
			// handle to the target it replaced.
			if ((-1 == mapLayer.cjkqm) ||
				m_rd.IsTextureDisposed(mapLayer.cjkqm))
			{
				//SURFACE ORIGINAL
				mapLayer.cjkqm = m_rd.GetRenderTarget();
			}

			//-------------------------------
			//Target rendering to texture.
			m_rd.SetRenderTarget(0, ref mapLayer.cjkqg, false);

			//Use Begin Scene.
			mapLayer.m_bUseBeginSceneEndScene = (wteja == 9);

			//Begin Scene.
			if (mapLayer.m_bUseBeginSceneEndScene)
				m_rd.StartDrawingFrame(false);

			//Clear target
			m_rd.Clear(mapLayer.cjkql, 0f, 0);
		}
		#endregion
	}
}
