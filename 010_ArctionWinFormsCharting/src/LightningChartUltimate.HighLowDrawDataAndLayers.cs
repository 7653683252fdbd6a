/*
 * Builds and stores draw data for high-low series on an XY view, and runs the render-target passes
 * for persistent series layers. RgraphicsSeriesUpdateDrawData checks the series' axis assignment.
 * It then decides whether the area, line and point-shape draw data for a given drawIndex must be
 * rebuilt, and either rebuilds it or only records a scroll shift. WXC and ZXC bracket
 * persistent-layer drawing: WXC saves the clip rectangle and redirects rendering into the layer's
 * texture through XXC or YXC, and ZXC finishes the pass, restores the saved render target KT and
 * the clip. AYC splits a series list into high-low and other point-line series and feeds each
 * group through its own pair of calls over the X axis range.
 */
namespace Arction.WinForms.Charting
{
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using System.Windows.Forms;
	using Arction.RenderingDefinitions;

	/// <summary>
	/// Main control: LightningChart Ultimate.
	/// </summary>
	public sealed partial class LightningChartUltimate : UserControl, IChartNode, global::A.JE
	{
		#region Design/Persistence

		/// <summary>
		/// Rebuilds or reuses the draw data of one high-low series for drawIndex, between xMin and
		/// xMax. Area stencil and line data come from the point groups returned by CYD, point
		/// shapes from ZGC. With drawIndex 0 each result is stored through H into the slot at the
		/// cursor from KHC; any other drawIndex appends to a list. The method ends by recording
		/// VisibleXMin, ZEB and the shift in AFB and BFB, unless it returned early.
		/// </summary>
		private void RgraphicsSeriesUpdateDrawData(SeriesXY.HighLowSeriesBase series, int drawIndex, double xMin, double xMax, double valueOffset, int mode)
		{
			// When PAE reports false for this view, YEC is called first, so the two axis checks
			// below run afterwards.
			if (!series.PAE(m_viewXY))
			{
				series.YEC(m_viewXY);
			}

			// Either failed axis check throws ChartException with InvalidAxisIndexForSeries before
			// any draw data is touched.
			if (!m_viewXY.RND(series))
			{
				throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(26491), false);
			}
			if (!m_viewXY.SND(series))
			{
				throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(26629), false);
			}

			// The Y-axis position of EP only serves to detect an unassigned axis. In Layered
			// layout, which is also the default when m_axisLayout is null, index is forced to 0,
			// so only a non-layered layout with EP missing from the list (index -1) returns here.
			int index = (m_viewXY.m_listYAxes != null) ? m_viewXY.m_listYAxes.IndexOf(series.EP) : -1;
			YAxesLayout yAxesLayout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
			{
				yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}
			if (yAxesLayout == YAxesLayout.Layered)
			{
				index = 0;
			}
			if (index < 0)
			{
				return ;
			}

			// When DP is null and m_iAssignXAxisIndex is below the X-axis count, the axis at that
			// index is taken and written back into DP; with no axis or no EP the method returns
			// with nothing updated.
			Axes.AxisX xAxis = series.DP;
			if (xAxis == null && series.m_iAssignXAxisIndex < ((m_viewXY.m_listXAxes != null) ? m_viewXY.m_listXAxes.Count : 0))
			{
				xAxis = (series.DP = m_viewXY.m_listXAxes[series.m_iAssignXAxisIndex]);
			}
			if (xAxis == null || series.EP == null)
			{
				return;
			}

			// flag2 carries the axis reversal into the stencil draw data; flag3 becomes true only
			// in the branch that skips rebuilding, and ends up in ZEB.
			bool flag2 = xAxis.m_bReversed;
			bool flag3 = false;

			// JIB is reset before TAE can set it by ref; when it comes back true the method
			// returns before VisibleXMin, ZEB, AFB and BFB are written.
			series.JIB = false;
			series.TAE(ref series.JIB);
			if (series.JIB)
			{
				return;
			}

			// flag4 requests a rebuild for drawIndex 0 and flag5 for any other drawIndex; flag6
			// marks a rebuild forced by an X range change, which later also forces every point
			// group to be regenerated.
			bool flag4 = false;
			bool flag5 = false;
			bool flag6 = false;

			// For drawIndex 0, a true JLE result with a non-empty DZB and a non-negative OYB marks
			// the points as changed, so a rebuild happens even without new points.
			if (xAxis.JLE(drawIndex) && xAxis.DZB != null && xAxis.DZB.Count > 0 && 
				drawIndex == 0 && 0 <= xAxis.OYB)
			{
				series.m_aHasPointsChangedSinceLastDrawdataUpdate[drawIndex] = true;
			}
			if (series.m_aHasPointsChangedSinceLastDrawdataUpdate[drawIndex])
			{
				if (drawIndex == 0)
				{
					flag4 = true;
				}
				else
				{
					flag5 = true;
				}
			}

			// Allow calculating new drawdata if X-Axis min/max range has been changed
			if ((series.YHB < series.NZ - 1 && xAxis.QYB) || series.ZHB != xMax && xAxis.QYB)
			{
				// Reached under QYB when YHB is below NZ - 1 or ZHB differs from xMax; both
				// alternatives require QYB.
				flag4 = true;
				flag6 = true;
			}

			// num2 is the shift finally stored in AFB and BFB and stays 0 when no shift applies.
			// flag7 records that the shift was already computed in the line pass, so the
			// point-shape pass does not recompute it. num3 (WIB) is passed to both CYD and ZGC.
			float num2 = 0f;
			bool flag7 = false;
			float num3 = series.WIB;
			if (flag4 || flag5)
			{
				// cursor indexes the per-cursor slot lists such as JEB, LEB, FEB, HEB, REB and TEB
				// used for drawIndex 0.
				int cursor = series.KHC();

				// pointMode is passed to CYD; it becomes 2 only for drawIndex 1 with KEB still
				// empty, otherwise it stays 1.
				int pointMode = 1;
				if (drawIndex == 0 && series.JEB[cursor].L.Count == 0 && !series.m_bContinuousOverScaleBreak)
				{
					pointMode = 1;
				}
				else if (drawIndex == 1 && series.KEB.Count == 0)
				{
					pointMode = 2;
				}

				// SIB, TIB and YHB are read before CYD runs: YHB is compared afterwards to detect
				// a changed point set, and TIB is put back when a group is not regenerated under
				// QYB.
				double oldXMin = series.SIB;
				float oldShift = series.TIB;
				
				int oldNext = series.YHB;

				bool nextChanged = false;
				
				// CYD returns one entry per point group; each entry's A supplies a
				// DrawColumnForArea array for the stencil and line data, and its C selects phase
				// 0.
				List<SeriesXY.HighLowSeriesBase.JI> relativePoints = series.CYD(xMin, xMax, this.au, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, drawIndex, valueOffset, pointMode, num3);
				
				nextChanged = !(oldNext == series.YHB);
				
				// axesChanged takes part in the regeneration test and is also passed on to
				// MakeLineDrawData.
				bool axesChanged = series.DAE();
				
				//Calculate minX difference  
				if (xAxis.QYB && oldXMin != double.MinValue)
				{
					// A SIB of double.MinValue means there is no earlier minimum to compare with.
					// Example: if XMD gives 250 for the old minimum and oldShift is 240, num2 is
					// 10 before the optional FYC rounding.
					num2 = (float)(xAxis.XMD(oldXMin, false) - oldShift);
					if (series.m_bScrollModeShiftPixelRounding)
					{
						num2 = FYC(series, num2);
					}
					flag7 = true;
				}
				
				// A null or empty result from CYD skips both the area/line pass and the
				// point-shape pass, leaving num2 as computed above.
				if (relativePoints != null && 0 < relativePoints.Count)
				{
					//Draw data into the list
					for (int i = 0; i < relativePoints.Count; i++)
					{
						DrawColumnForArea[] columnArray = relativePoints[i].A;

						// phase goes to MakeLineDrawData: 0 when the group's C is true, 1 when YHB
						// is positive and JLE is false for this drawIndex, otherwise 0.
						int phase = 0;
						if(relativePoints[i].C)
						{
							phase =0;
						}else if(series.YHB>0 && !xAxis.JLE(drawIndex))
						{
							phase = 1;
						}
						
						// By C# precedence this reads (nextChanged | flag6) || (axesChanged &&
						// GJB): a group is regenerated when its point set moved, the X range
						// forced it, or axes changed while GJB is set.
						if (nextChanged | flag6 || axesChanged && series.GJB)
						{
							if (columnArray != null)
							{
								// Fills WEB and VEB by ref from the columns, the reversal flag and
								// both fill colors; the flag after flag2 is true when either DFB
								// or EFB is set.
								m_rd.MakeHighLowAreaStencilDrawData(ref series.WEB, columnArray, series.YEB, series.XEB, flag2, series.DFB || series.EFB, series.m_fill.m_color, series.m_fillReverse.m_color, ref series.VEB);
								// drawIndex 0 hands the results to the cursor's slot through H;
								// other draw indices append them to KEB and MEB, skipping nulls.
								if (drawIndex == 0)
								{
									series.JEB[cursor].H(series.WEB);
									series.LEB[cursor].H(series.VEB);
								}
								else
								{
									if (series.WEB != null)
									{
										series.KEB.Add(series.WEB);
									}
									if (series.VEB != null)
									{
										series.MEB.Add(series.VEB);
									}
								}
								// Both references are cleared so the next group's call starts from
								// null and does not reuse objects already stored.
								series.WEB = null;
								series.VEB = null;
								if (series.m_bLineVisible || series.m_bLineVisibleLow)
								{
									bool isHighVisible = series.m_bLineVisible;
									bool isLowVisible = series.m_bLineVisibleLow;

									// Highlighting draws the lines with temporary LineStyle copies
									// two units wider than the originals, their colors blended
									// halfway (factor 50) toward the highlight color; in Blink
									// mode the blend target is ad and ar is counted up.
									if (series.IsHighlighted())
									{
										series.AB = true;
										LineStyle lineStyleInternal = new LineStyle(null);
										lineStyleInternal.m_fWidth = series.m_lineStyle.m_fWidth + 2f;
										lineStyleInternal.m_enumPattern = series.m_lineStyle.m_enumPattern;
										lineStyleInternal.m_iPatternScale = series.m_lineStyle.m_iPatternScale;
										lineStyleInternal.KO = series.m_lineStyle.KO;
										lineStyleInternal.m_enumAntiAliasing = series.m_lineStyle.m_enumAntiAliasing;
										LineStyle lineStyleLowInternal = null;
										if (series.m_lineStyleLow != null)
										{
											lineStyleLowInternal = new LineStyle(null);
											lineStyleLowInternal.m_fWidth = series.m_lineStyleLow.m_fWidth + 2f;
											lineStyleLowInternal.m_enumPattern = series.m_lineStyleLow.m_enumPattern;
											lineStyleLowInternal.m_iPatternScale = series.m_lineStyleLow.m_iPatternScale;
											lineStyleLowInternal.KO = series.m_lineStyleLow.KO;
											lineStyleLowInternal.m_enumAntiAliasing = series.m_lineStyleLow.m_enumAntiAliasing;
										}
										if (series.m_mouseHighlight == MouseOverHighlight.Blink)
										{
											ar ++;	//uses blinking color
											lineStyleInternal.m_color = ExtensionsClass.CalculateGradient(series.m_lineStyle.m_color, ad, 50d);
											if (lineStyleLowInternal != null)
											{
												lineStyleLowInternal.m_color = ExtensionsClass.CalculateGradient(series.m_lineStyleLow.m_color, ad, 50d);
											}
										}
										else
										{
											lineStyleInternal.m_color = ExtensionsClass.CalculateGradient(series.m_lineStyle.m_color, DefaultColors.SimpleHighlightGradient, 50d);
											if (lineStyleLowInternal != null)
											{
												lineStyleLowInternal.m_color = ExtensionsClass.CalculateGradient(series.m_lineStyleLow.m_color, DefaultColors.SimpleHighlightGradient, 50d);
											}
										}
										// With a low style, MakeLineDrawData gets the low
										// parameters first and the high parameters second; without
										// one, false disables the low line and fixed values (width
										// 1, solid, aliased, bevel, color 0) fill the low
										// parameter slots.
										List<Arction.RenderingEngine.DrawData> array;
										if (lineStyleLowInternal != null)
										{
											array = m_rd.MakeLineDrawData(columnArray, isLowVisible, isHighVisible, axesChanged, lineStyleLowInternal.m_fWidth, lineStyleLowInternal.m_enumPattern, lineStyleLowInternal.m_iPatternScale, lineStyleLowInternal.m_enumAntiAliasing, (LineJointMitering)lineStyleLowInternal.KO, lineStyleLowInternal.m_color.ToArgb(), lineStyleInternal.m_fWidth, lineStyleInternal.m_enumPattern, lineStyleInternal.m_iPatternScale, lineStyleInternal.m_enumAntiAliasing, (LineJointMitering)lineStyleInternal.KO, lineStyleInternal.m_color.ToArgb(), phase);
										}
										else
										{
											array = m_rd.MakeLineDrawData(columnArray, false, isHighVisible, axesChanged, 1f, LinePattern.Solid, 1, LineAntialias.Aliased, LineJointMitering.Bevel, 0, lineStyleInternal.m_fWidth, lineStyleInternal.m_enumPattern, lineStyleInternal.m_iPatternScale, lineStyleInternal.m_enumAntiAliasing, (Arction.RenderingDefinitions.LineJointMitering)lineStyleInternal.KO, lineStyleInternal.m_color.ToArgb(), phase);
										}
										// The temporary styles are disposed right after
										// MakeLineDrawData, since only their field values were
										// passed on.
										if (lineStyleInternal != null)
										{
											lineStyleInternal.Dispose();
										}
										if (lineStyleLowInternal != null)
										{
											lineStyleLowInternal.Dispose();
										}
										// Entry 0 of the returned list goes to FEB or GEB and
										// entry 1 to HEB or IEB; a null entry is skipped, so the
										// list must hold at least two items.
										if (drawIndex == 0)
										{
											if (array[0] != null)
											{
												series.FEB[cursor].H(array[0]);
											}
											if (array[1] != null)
											{
												series.HEB[cursor].H(array[1]);
											}
										}
										else
										{
											if (array[0] != null)
											{
												series.GEB.Add(array[0]);
											}
											if (array[1] != null)
											{
												series.IEB.Add(array[1]);
											}
										}
									}
									else
									{
										// Without highlighting, the series' own line styles are
										// used unchanged, with the same low-first parameter order
										// and the same slot mapping as above.
										series.AB = false;
										List<Arction.RenderingEngine.DrawData> array2;
										if (series.m_lineStyleLow != null)
										{
											array2 = m_rd.MakeLineDrawData(columnArray, isLowVisible, isHighVisible, axesChanged, series.m_lineStyleLow.m_fWidth, series.m_lineStyleLow.m_enumPattern, series.m_lineStyleLow.m_iPatternScale, series.m_lineStyleLow.m_enumAntiAliasing, (LineJointMitering)series.m_lineStyleLow.KO, series.m_lineStyleLow.m_color.ToArgb(), series.m_lineStyle.m_fWidth, series.m_lineStyle.m_enumPattern, series.m_lineStyle.m_iPatternScale, series.m_lineStyle.m_enumAntiAliasing, (LineJointMitering)series.m_lineStyle.KO, series.m_lineStyle.m_color.ToArgb(), phase);
										}
										else
										{
											array2 = m_rd.MakeLineDrawData(columnArray, false, isHighVisible, axesChanged, 1f, LinePattern.Solid, 1, LineAntialias.Aliased, LineJointMitering.Bevel, 0, series.m_lineStyle.m_fWidth, series.m_lineStyle.m_enumPattern, series.m_lineStyle.m_iPatternScale, series.m_lineStyle.m_enumAntiAliasing, (Arction.RenderingDefinitions.LineJointMitering)series.m_lineStyle.KO, series.m_lineStyle.m_color.ToArgb(), phase);
										}

										if (drawIndex == 0)
										{
											if (array2[0] != null)
											{
												series.FEB[cursor].H(array2[0]);
											}
											if (array2[1] != null)
											{
												series.HEB[cursor].H(array2[1]);
											}
										}
										else
										{
											if (array2[0] != null)
											{
												series.GEB.Add(array2[0]);
											}
											if (array2[1] != null)
											{
												series.IEB.Add(array2[1]);
											}
										}
									}
								}
							}
						}
						else if (xAxis.QYB)
						{//another type of scroll: VisibleXMin only changed, but datapoints are the same
							// No regeneration for this group: TIB is put back to the value it had
							// before CYD ran.
							series.TIB = oldShift;
						}
					}

					//!	- Draw PointShapes here		-----------------------------------------------
					if ((series.m_bPointsVisibleHigh || series.m_bPointsVisibleLow) && (series.m_pointStyleHigh != null || series.m_pointStyleLow != null))
					{
						// XHB, UIB and BIB are snapshots taken before ZGC: BIB is compared
						// afterwards to detect changed points, and UIB is restored when the shapes
						// are not rebuilt under QYB.
						double num5 = series.XHB;
						float num6 = series.UIB;
						int num7 = series.BIB;
						// value is passed to ZGC as its mode; it becomes 1 only when drawIndex is
						// not 0 and PIB is empty.
						int value = 0;
						if (drawIndex == 0)
						{
							if (0 < series.OIB.Count && series.OIB[cursor].L.Count == 0)
							{
								value = 0;
							}
						}
						else if (series.PIB.Count == 0)
						{
							value = 1;
						}
						// ZGC returns array3, drawn with the high style, and through out array4,
						// drawn with the low style, plus valueIndexArray, which is passed as the
						// shape values together with coloringTarget.
						PointFloat[] array3;
						PointFloat[] array4;
						int[] valueIndexArray;

						//Calculate/use cached XY-pointcloud
						array3 = series.ZGC(xMin, xMax, this.au, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, drawIndex, valueOffset, value, out array4, num3, out valueIndexArray);

						bool pointsChanged = !(series.BIB == num7);

						// Shapes are rebuilt when BIB changed or GJB is set. The shift is
						// recomputed from XHB and UIB only in Scrolling mode, only with a known
						// old minimum, and only when the line pass did not already set it (flag7).
						if (pointsChanged || series.GJB)
						{
							if (xAxis.QYB && oldXMin != double.MinValue && !flag7 && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
							{
								num2 = (float)(xAxis.XMD(num5, false) - num6);
								if (series.m_bScrollModeShiftPixelRounding)
								{
									num2 = FYC(series, num2);
								}
							}

							if (array3 != null)
							{

								// A Bitmap shape needs a texture: when J is negative or disposed,
								// a new one is created from the style's image and alpha level and
								// stored back in J, for the high and low styles separately.
								if (series.m_bPointsVisibleHigh && series.m_pointStyleHigh != null && series.m_pointStyleHigh.m_enumShape == Shape.Bitmap)
								{
									if (series.m_pointStyleHigh.J < 0 || m_rd.IsTextureDisposed(series.m_pointStyleHigh.J))
									{
										series.m_pointStyleHigh.J = m_rd.CreateTexture(series.m_pointStyleHigh.m_bitmapImage, series.m_pointStyleHigh.m_btBitmapAlphaLevel, false);
									}
								}
								if (series.m_bPointsVisibleLow && series.m_pointStyleLow != null && series.m_pointStyleLow.m_enumShape == Shape.Bitmap)
								{
									if (series.m_pointStyleLow.J < 0 || m_rd.IsTextureDisposed(series.m_pointStyleLow.J))
									{
										series.m_pointStyleLow.J = m_rd.CreateTexture(series.m_pointStyleLow.m_bitmapImage, series.m_pointStyleLow.m_btBitmapAlphaLevel, false);
									}
								}

								// coloringTarget is read through the series' A.RI interface and
								// sent with every shape call.
								PointColoringTarget coloringTarget = PointColoringTarget.None;
								if (series != null)
								{
									coloringTarget = ((global::A.RI)series).IHC;
								}
								// An AreaSeries gets no low shapes; otherwise each style is used
								// only while its visibility flag is set.
								PointShapeStyle pointShapeStyle = (series.m_bPointsVisibleLow ? ((series is SeriesXY.AreaSeries) ? null : series.m_pointStyleLow) : null);
								PointShapeStyle pointShapeStyle2 = (series.m_bPointsVisibleHigh ? series.m_pointStyleHigh : null);
								// Highlighting builds temporary PointShapeStyle copies two units
								// larger in width and height, with all three colors blended
								// halfway toward the highlight color and the shape, border and
								// gradient settings kept.
								if (series.IsHighlighted())
								{
									series.AB = true;
									System.Drawing.Color color = DefaultColors.SimpleHighlightGradient;
									if (series.m_mouseHighlight == MouseOverHighlight.Blink)
									{
										ar ++;	// uses blinking color
										color = ad;
									}
									PointShapeStyle pointShapeStyle3 = null;
									int[] lowShapeValues = null;
									if (pointShapeStyle2 != null)
									{
										pointShapeStyle3 = new PointShapeStyle(null, pointShapeStyle2.m_enumShape, ExtensionsClass.CalculateGradient2(pointShapeStyle2.m_color1, color, 50d), ExtensionsClass.CalculateGradient2(pointShapeStyle2.m_color2, color, 50d), ExtensionsClass.CalculateGradient2(pointShapeStyle2.m_color3, color, 50d), pointShapeStyle2.BorderColor, pointShapeStyle2.m_fWidth + 2f, pointShapeStyle2.m_fHeight + 2f, pointShapeStyle2.m_fBorderWidth, pointShapeStyle2.m_fAngle, pointShapeStyle2.m_fBodyThickness, pointShapeStyle2.m_enumGradientFill, pointShapeStyle2.m_enumLinearGradientDirection, null);
										// When coloringTarget is not None, the values are cloned
										// before blending so valueIndexArray itself stays
										// unchanged; above 100000 entries the blend runs with
										// Parallel.For, so exactly 100000 still uses the plain
										// loop.
										lowShapeValues = valueIndexArray;
										if (coloringTarget != PointColoringTarget.None)
										{
											lowShapeValues = (int[])valueIndexArray.Clone();
											int argb = color.ToArgb();
											if (100000 < valueIndexArray.Length)
											{
												Parallel.For(0, valueIndexArray.Length, global::A.NE.I, p => lowShapeValues[p] = ExtensionsClass.A(lowShapeValues[p], argb, 50d));
											}
											else
											{
												for (int k = 0; k < valueIndexArray.Length; k++)
												{
													lowShapeValues[k] = ExtensionsClass.A(lowShapeValues[k], argb, 50d);
												}
											}
										}
										pointShapeStyle3.LP = false;

										if (pointShapeStyle2.m_bitmapImage != null)
										{
											// The copy gets its own clone of the bitmap, while J,
											// JP and KP are copied over, so the texture created
											// for the original style is reused.
											pointShapeStyle3.m_bitmapImage = (System.Drawing.Image) pointShapeStyle2.m_bitmapImage.Clone();
										}
										pointShapeStyle3.JP = pointShapeStyle2.JP;
										pointShapeStyle3.KP = pointShapeStyle2.KP;
										pointShapeStyle3.J = pointShapeStyle2.J;
										pointShapeStyle3.m_colorBitmapImageTint = ExtensionsClass.CalculateGradient(pointShapeStyle2.m_colorBitmapImageTint, color, 50d);
									}
									int[] highShapeValues = valueIndexArray;
									PointShapeStyle pointShapeStyle4 = null;
									if (pointShapeStyle != null)
									{
										pointShapeStyle4 = new PointShapeStyle(null, pointShapeStyle.m_enumShape, ExtensionsClass.CalculateGradient2(pointShapeStyle.m_color1, color, 50d), ExtensionsClass.CalculateGradient2(pointShapeStyle.m_color2, color, 50d), ExtensionsClass.CalculateGradient2(pointShapeStyle.m_color3, color, 50d), pointShapeStyle.BorderColor, pointShapeStyle.m_fWidth + 2f, pointShapeStyle.m_fHeight + 2f, pointShapeStyle.m_fBorderWidth, pointShapeStyle.m_fAngle, pointShapeStyle.m_fBodyThickness, pointShapeStyle.m_enumGradientFill, pointShapeStyle.m_enumLinearGradientDirection, null);

										if (coloringTarget != PointColoringTarget.None)
										{
											highShapeValues = (int[])valueIndexArray.Clone();
											int argb = color.ToArgb();
											if (100000 < valueIndexArray.Length)
											{
												Parallel.For(0, valueIndexArray.Length, global::A.NE.I, p => highShapeValues[p] = ExtensionsClass.A(highShapeValues[p], argb, 50d));
											}
											else
											{
												for (int k = 0; k < valueIndexArray.Length; k++)
												{
													highShapeValues[k] = ExtensionsClass.A(highShapeValues[k], argb, 50d);
												}
											}
										}
										pointShapeStyle4.LP = false;
										
										if (pointShapeStyle.m_bitmapImage != null)
										{
											pointShapeStyle4.m_bitmapImage = (System.Drawing.Image) pointShapeStyle.m_bitmapImage.Clone();
										}
										pointShapeStyle4.JP = pointShapeStyle.JP;
										pointShapeStyle4.KP = pointShapeStyle.KP;
										pointShapeStyle4.J = pointShapeStyle.J;
										pointShapeStyle4.m_colorBitmapImageTint = ExtensionsClass.CalculateGradient(pointShapeStyle.m_colorBitmapImageTint, color, 50d);
									}
									// array4 is drawn with the low copy (pointShapeStyle4) into
									// REB or SEB, and array3 with the high copy into TEB or UEB;
									// the negated m_bMouseInteraction is passed as the first flag.
									if (drawIndex == 0)
									{
										if (pointShapeStyle4 != null)
										{
											object local = null;
											m_rd.MakeShapeListDrawData(ref local, array4, ExtensionsClass.XC(pointShapeStyle4), !series.m_bMouseInteraction, false, lowShapeValues, coloringTarget);
											series.REB[cursor].H(local);
										}
										if (pointShapeStyle3 != null)
										{
											object local2 = null;
											m_rd.MakeShapeListDrawData(ref local2, array3, ExtensionsClass.XC(pointShapeStyle3), !series.m_bMouseInteraction, false, highShapeValues, coloringTarget);
											series.TEB[cursor].H(local2);
										}
									}
									else
									{
										if (pointShapeStyle4 != null)
										{
											object local = null;
											m_rd.MakeShapeListDrawData(ref local, array4, ExtensionsClass.XC(pointShapeStyle4), !series.m_bMouseInteraction, false, lowShapeValues, coloringTarget);
											series.SEB.Add(local);
										}
										if (pointShapeStyle3 != null)
										{
											object local2 = null;
											m_rd.MakeShapeListDrawData(ref local2, array3, ExtensionsClass.XC(pointShapeStyle3), !series.m_bMouseInteraction, false, highShapeValues, coloringTarget);
											series.UEB.Add(local2);
										}
									}
									// The temporary copies are disposed once their shape draw data
									// has been built.
									if (pointShapeStyle4 != null)
									{
										pointShapeStyle4.Dispose();
									}
									if (pointShapeStyle3 != null)
									{
										pointShapeStyle3.Dispose();
									}
								}
								else
								{
									// Unhighlighted shapes use the original styles and the
									// unmodified valueIndexArray, with the same array-to-slot
									// mapping.
									series.AB = false;
									if (drawIndex == 0)
									{
										if (pointShapeStyle != null)
										{
											object local = null;
											m_rd.MakeShapeListDrawData(ref local, array4, ExtensionsClass.XC(pointShapeStyle), !series.m_bMouseInteraction, false, valueIndexArray, coloringTarget);
											series.REB[cursor].H(local);
										}
										if (pointShapeStyle2 != null)
										{
											object local2 = null;
											m_rd.MakeShapeListDrawData(ref local2, array3, ExtensionsClass.XC(pointShapeStyle2), !series.m_bMouseInteraction, false, valueIndexArray, coloringTarget);
											series.TEB[cursor].H(local2);
										}
									}
									else
									{
										if (pointShapeStyle != null)
										{
											object local = null;
											m_rd.MakeShapeListDrawData(ref local, array4, ExtensionsClass.XC(pointShapeStyle), !series.m_bMouseInteraction, false, valueIndexArray, coloringTarget);
											series.SEB.Add(local);
										}
										if (pointShapeStyle2 != null)
										{
											object local2 = null;
											m_rd.MakeShapeListDrawData(ref local2, array3, ExtensionsClass.XC(pointShapeStyle2), !series.m_bMouseInteraction, false, valueIndexArray, coloringTarget);
											series.UEB.Add(local2);
										}
									}
								}
							}
						}
						else if (xAxis.QYB)
						{//another type of scroll: VisibleXMin only changed, but datapoints are the same
							// Shapes unchanged under QYB: UIB is put back to its value from before
							// ZGC.
							series.UIB = num6;
						}
					}
				}
			}
			else if (xAxis.QYB)
			{
				// No rebuild was requested but QYB is set: in Scrolling mode the shift is the XMD
				// difference between the previous VisibleXMin and xMin. Example: 130 for the old
				// minimum and 100 for xMin give num2 = 30; TIB grows by the unrounded 30, and FYC
				// may then round num2.
				if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
				{
					num2 = (float)(xAxis.XMD(series.m_stat.VisibleXMin, false) - xAxis.XMD(xMin, false));
					
					series.TIB += num2;
					if (series.m_bScrollModeShiftPixelRounding)
					{
						num2 = FYC(series, num2);
					}
				}
				// flag3 marks this reuse path and is stored in ZEB; it is set under QYB in every
				// scroll mode.
				flag3 = true;
			}

			// VisibleXMin is stored only now, after the scroll branch has used the previous value;
			// AFB and BFB both receive the same shift.
			series.m_stat.VisibleXMin = xMin;
			series.ZEB = flag3;
			series.AFB = num2;
			series.BFB = num2;
		}
		#endregion

		#region Persistence
		/// <summary>
		/// Starts a persistent-layer pass when m_rd exists and ZE equals HC.C. The clip saved here
		/// is restored by ZXC at the end of the pass. A plain layer goes to XXC and an intensity
		/// layer to YXC; any other layer type only gets the clip change.
		/// </summary>
		internal void WXC(Views.ViewXY.PersistentSeriesRenderingLayerBase layer)
		{
			if (m_rd != null && ZE == HC.C)
			{
				/*Keep old clip in member variable so rendering section can change it, 
                and we can restore it when ending persistence rendering since we don't have normal 
                rendering cycle here and rd functions would use the latest clip rect which would give no drawing*/
				m_rectOldClipForPersistence = m_rd.GetClipRect();

				//set empty clip rect to support wider screen than control
				m_rd.SetClipRect(new System.Drawing.RectangleF());
				if (layer is Views.ViewXY.PersistentSeriesRenderingLayer)
				{
					XXC((Views.ViewXY.PersistentSeriesRenderingLayer)layer);
					return;
				}

				if (layer is Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
				{
					YXC((Views.ViewXY.PersistentSeriesRenderingIntensityLayer)layer);
				}
			}
		}

		/// <summary>
		/// Redirects drawing into layer.J, first saving the current render target in KT when KT is
		/// negative or disposed. At most one of the alpha-multiply and clone-from-old-texture steps
		/// runs per call, alpha first; both return before the stencil clear, and a pending clone
		/// flag stays set for a later call.
		/// </summary>
		internal void XXC(Views.ViewXY.PersistentSeriesRenderingLayer layer)
		{
			// IKD is called when the layer's J texture is negative or disposed, before J becomes
			// the render target.
			if (layer.J < 0 || m_rd.IsTextureDisposed(layer.J))
			{
				layer.IKD();
			}

			if (m_rd.IsValidDevice())
			{
				if (layer.KT < 0 || m_rd.IsTextureDisposed(layer.KT))
				{
					layer.KT = m_rd.GetRenderTarget();
				}

				m_rd.SetRenderTarget(0, ref layer.J, false);

				// recreatingTexture records that the target was already cleared with m_clearColor,
				// so later steps do not clear it again.
				bool recreatingTexture = false;

				// When VF equals 9 a drawing frame is started here; ZXC ends the scene under the
				// same VF condition.
				if (VF == 9)
					m_rd.StartDrawingFrame(false);

				if (layer.m_bClearPending)
				{
					recreatingTexture = true;
					m_rd.Clear(layer.m_clearColor, 0, 0);
					layer.m_bClearPending = false;
				}

				/*If alpha multiply pending, first clear surface and then render the old texture 
                with the alpha factor applied*/
				if (layer.m_bAlphaMultiplyPending)
				{
					if (!recreatingTexture)
					{
						recreatingTexture = true;
						m_rd.Clear(layer.m_clearColor, 0, 0);
					}

					int width = layer.m_iWidth;
					int height = layer.m_iHeight;

					// bUseEffect is always true here, since this block only runs while
					// m_bAlphaMultiplyPending is set.
					bool bUseEffect = layer.m_bAlphaMultiplyPending;
					if (bUseEffect)
					{
						// If the FadeOldPoints effect fails to load, the method returns with
						// layer.J still the render target and m_bAlphaMultiplyPending still set;
						// otherwise the old texture is drawn through TechFade with m_fAlphaFactor
						// as alpha_factor.
						m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.FadeOldPoints, null));
						if (!m_rd.CurrentEffectLoaded())
							return;

						m_rd.CurrentEffectSetTechnique("TechFade");
						m_rd.CurrentEffectBegin();
						m_rd.CurrentEffectSetValue("alpha_factor", layer.m_fAlphaFactor);
						m_rd.CurrentEffectCommitChanges();
						m_rd.CurrentEffectBeginPass(0);
					}

					//Disable blending to avoid scenario where alpha is multiplied multiple times 
					m_rd.SetRenderState(RenderState.AlphaBlendEnable, false);

					if (VF == 9)
						m_rd.DrawTexture(layer.m_oldTexture, 0, 0, width - 1, height - 1);//This needs the -1, otherwise black lines will appear. DrawTexture does DirectX workaround
					else
						m_rd.DrawTexture(layer.m_oldTexture, 0, 0, width, height);

					// Blending is switched back on before the effect pass ends, so later drawing
					// into the layer blends normally.
					m_rd.SetRenderState(RenderState.AlphaBlendEnable, true);

					if (bUseEffect)
					{
						m_rd.CurrentEffectEndPass();
						m_rd.CurrentEffectEnd();
					}

					// Clearing the flag makes the fade a single step per request.
					layer.m_bAlphaMultiplyPending = false;
					return;
				}

				/*Clone current content from old texture to new texture when the texture has been recreated*/
				if (layer.m_bTextureRecreatingCloneFromOldTexture)
				{
					// recreatingTexture can only be true here from m_bClearPending, so the surface
					// is cleared exactly once in either case.
					if (!recreatingTexture)
					{
						m_rd.Clear(layer.m_clearColor, 0, 0);
					}
					//Disable blending to clone old texture to new texture
					m_rd.SetRenderState(RenderState.AlphaBlendEnable, false);

					int width = layer.m_iWidth;
					int height = layer.m_iHeight;

					if (VF == 9)
						m_rd.DrawTexture(layer.m_oldTexture, 0, 0, width - 1, height - 1);//This needs the -1, otherwise black lines will appear. DrawTexture does DirectX workaround
					else
						m_rd.DrawTexture(layer.m_oldTexture, 0, 0, width, height);

					//Enable alpha blend again
					m_rd.SetRenderState(RenderState.AlphaBlendEnable, true);

					layer.m_bTextureRecreatingCloneFromOldTexture = false;
					return;
				}
				//Only clear stencil/depth buffer
				if (!recreatingTexture)
					m_rd.ClearStencil(System.Drawing.Color.Transparent, 0);
			}
		}

		/// <summary>
		/// Prepares an intensity layer: J is reset through layer.Clear when missing or disposed, FT
		/// is kept at the control size au by at, KT saves the current target, and FT becomes the
		/// render target, cleared with m_clearColor. ZXC later draws J into GT and swaps the two.
		/// </summary>
		internal void YXC(Views.ViewXY.PersistentSeriesRenderingIntensityLayer layer)
		{
			if (layer.J < 0 || m_rd.IsTextureDisposed(layer.J))
			{
				layer.HT = false;
				layer.Clear();
				layer.HT = true;
			}
			
			// A live FT whose size does not match au by at is passed to ExtensionsClass.BC by ref;
			// the following check then creates a new au-by-at render target whenever FT is -1 or
			// disposed.
			if (0 <= layer.FT && !m_rd.IsTextureDisposed(layer.FT) && !m_rd.TextureSizeMatch(layer.FT, this.au,this.at))
			{
				ExtensionsClass.BC(this, ref layer.FT);
			}

			if (layer.FT == -1 || m_rd.IsTextureDisposed(layer.FT))
			{
				layer.FT = m_rd.CreateRenderTargetTexture(this.au,this.at);
			}

			// KT is only captured when it is -1 or disposed, so a target saved earlier is kept.
			if (layer.KT == -1 || m_rd.IsTextureDisposed(layer.KT))
			{
				layer.KT = m_rd.GetRenderTarget();
			}

			m_rd.SetRenderTarget(0, ref layer.FT, false);

			// The choice is stored on the layer so that ZXC ends the scene and restarts frames
			// under the same condition.
			layer.m_bUseBeginSceneEndScene = VF == 9;
			if (layer.m_bUseBeginSceneEndScene)
				m_rd.StartDrawingFrame(false);

			m_rd.Clear(layer.m_clearColor, 0, 0);
		}

		/// <summary>
		/// Ends a persistent-layer pass opened by WXC, under the same m_rd and ZE checks plus a
		/// valid device. For an intensity layer the frame begun in YXC is ended, J is drawn into
		/// GT, through the encode effect when m_bUseEncodeEffect is set, and J and GT are swapped.
		/// KT is then set back as render target and the clip saved by WXC is restored.
		/// </summary>
		internal void ZXC(Views.ViewXY.PersistentSeriesRenderingLayerBase layer)
		{
			if (m_rd != null && m_rd.IsValidDevice() && ZE == HC.C)
			{
				if (layer is Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
				{
					Views.ViewXY.PersistentSeriesRenderingIntensityLayer intensityLayer = (Views.ViewXY.PersistentSeriesRenderingIntensityLayer)layer;

					int width = this.au;
					int height = this.at;

					if (intensityLayer.m_bUseBeginSceneEndScene == true)
					{
						m_rd.EndScene();
					}


					// GT is kept at au by at in the same way YXC keeps FT.
					if (0 <= intensityLayer.GT && !m_rd.IsTextureDisposed(intensityLayer.GT) && !m_rd.TextureSizeMatch(intensityLayer.GT, this.au, this.at))
					{
						ExtensionsClass.BC(this, ref intensityLayer.GT);
					}

					if (intensityLayer.GT < 0 || m_rd.IsTextureDisposed(intensityLayer.GT))
					{
						intensityLayer.GT = m_rd.CreateRenderTargetTexture(this.au,this.at);
					}

					if (intensityLayer.m_bUseEncodeEffect)
					{
						// BYC's result is passed as the single int parameter of the
						// EncodeIntensityAndGrayScale effect.
						int encType = BYC();
						m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.EncodeIntensityAndGrayScale, new int[]{ encType }));
						// Without the encode effect, KT is restored as the target and may be released, and the clip is restored,
						// but no drawing or swap happens.
						if (!m_rd.CurrentEffectLoaded())
						{
							m_rd.SetRenderTarget(0, ref layer.KT, false);
							if (!m_rd.UseAuxSurface() && !m_rd.UseSaveSurface())
							{
								if (0 <= layer.KT && VF == 9)
								{
									ExtensionsClass.BC(this, ref layer.KT);
								}
							}

							m_rd.SetClipRect(m_rectOldClipForPersistence);
							return;
						}

						// With the effect loaded, GT becomes the target while the effect reads J
						// as texSourceImage and FT as texHistoryImage.
						m_rd.SetRenderTarget(0, ref intensityLayer.GT, false);

						if (intensityLayer.m_bUseBeginSceneEndScene == true)
							m_rd.StartDrawingFrame(false);

						m_rd.Clear(layer.m_clearColor, 0, 0);

						m_rd.CurrentEffectSetTexture("texSourceImage", intensityLayer.J);
						m_rd.CurrentEffectSetTexture("texHistoryImage", intensityLayer.FT);
						m_rd.CurrentEffectSetTechnique("TechFilter");
						m_rd.CurrentEffectSetValue("history_intensity_factor", (float)intensityLayer.m_dHistoryIntensityFactor);
						// new_intensity_factor is m_dNewTraceIntensity divided by the maximum of
						// the last NQ entry, clamped to 0..1. Example: 50 with a maximum of 100
						// gives 0.5, and 150 gives 1.5, clamped to 1. When the maximum minus
						// m_dMinValue is 0, the raw intensity is used and then clamped.
						double paletteMaxValue = intensityLayer.m_palette.NQ[intensityLayer.m_palette.NQ.Count-1].m_dMaxValue;
						double paletteMinValue = intensityLayer.m_palette.m_dMinValue;
						double newInt = intensityLayer.m_dNewTraceIntensity;
						if((paletteMaxValue-paletteMinValue)!=0)
						{ 
							newInt = intensityLayer.m_dNewTraceIntensity / paletteMaxValue;
						}
						if(newInt>1.0)
						{
							newInt = 1.0;
						}
						if(newInt<0.0)
						{
							newInt = 0.0;
						}

						m_rd.CurrentEffectSetValue("new_intensity_factor", (float)newInt);
					
						m_rd.CurrentEffectCommitChanges();
						m_rd.CurrentEffectBegin();
						m_rd.CurrentEffectBeginPass(0);
					}
					else
					{
						m_rd.SetRenderTarget(0, ref intensityLayer.GT, false);

						if (intensityLayer.m_bUseBeginSceneEndScene == true)
							m_rd.StartDrawingFrame(false);

						m_rd.Clear(layer.m_clearColor, 0, 0);
					}

					// J is drawn over the full au-by-at target; with the effect active, this draw
					// produces the combined image in GT.
					if (VF == 9)
						m_rd.DrawTexture(intensityLayer.J, 0, 0, width - 1, height - 1);//This needs the -1, otherwise black lines will appear. DrawTexture does DirectX workaround
					else
						m_rd.DrawTexture(intensityLayer.J, 0, 0, width, height);

					if (intensityLayer.m_bUseEncodeEffect)
					{
						m_rd.CurrentEffectEndPass();
						m_rd.CurrentEffectEnd();
					}				

					if (intensityLayer.m_bUseBeginSceneEndScene == true)
					{
						m_rd.EndScene();
					}

					//Swap memory textures
					int temp = intensityLayer.J;
					// After the swap J holds the texture just written, and the previous J becomes
					// GT, the target of the next pass.
					intensityLayer.J = intensityLayer.GT;
					intensityLayer.GT = temp;
				}
				else
				{
					// Plain layers end the scene started in XXC when VF equals 9.
					if (VF == 9)
						m_rd.EndScene();
				}

				// Restoring KT puts back the target saved in XXC or YXC; with VF equal to 9 and
				// neither UseAuxSurface nor UseSaveSurface, a non-negative KT is then passed to
				// ExtensionsClass.BC by ref.
				m_rd.SetRenderTarget(0, ref layer.KT, false);

				if (VF == 9 && (!m_rd.UseAuxSurface() && !m_rd.UseSaveSurface()))
				{
					if (0 <= layer.KT)
					{
						ExtensionsClass.BC(this, ref layer.KT);
					}
				}

				// Restores the clip saved by WXC, which stayed empty for the whole pass.
				m_rd.SetClipRect(m_rectOldClipForPersistence);
			}
		}
		#endregion

		/// <summary>
		/// Splits the given series by type and runs each non-empty group through two calls over the
		/// X axis m_dMinimum..m_dMaximum range: high-low series through OXC with 1 then UXC with 0,
		/// other point-line series through LXC with 1 then QXC with 0. Nothing happens when m_rd is
		/// null, ZE is not HC.C or xAxis is null.
		/// </summary>
		internal void AYC(List<SeriesXY.PointLineSeriesBase> seriesList, Axes.AxisX xAxis)
		{
			if (m_rd != null && ZE == HC.C && xAxis!=null)
			{
				//Split high-low series from the other point-line series
				List <SeriesXY.HighLowSeriesBase> listHighLow = new List<SeriesXY.HighLowSeriesBase>();
				List <SeriesXY.PointLineSeriesBase> listPointLine = new List<SeriesXY.PointLineSeriesBase>();
				foreach (SeriesXY.PointLineSeriesBase series in seriesList)
				{
					if (series is SeriesXY.HighLowSeriesBase)
						listHighLow.Add((SeriesXY.HighLowSeriesBase)series);
					else
						listPointLine.Add(series);
				}

				if (listHighLow.Count > 0)
				{
					OXC(listHighLow, 1, xAxis.m_dMinimum, 0, xAxis.m_dMinimum, xAxis.m_dMaximum);
					UXC(listHighLow, 0, xAxis, xAxis.m_dMinimum, xAxis.m_dMaximum, true, 1);
				}
				if (listPointLine.Count > 0)
				{
					// JLE(0) is evaluated once for the axis and passed to LXC only.
					bool axisState = xAxis.JLE(0);
					LXC(listPointLine, 1, xAxis.m_dMinimum, 0, xAxis.m_dMinimum, xAxis.m_dMaximum, axisState);
					QXC(listPointLine, 0, xAxis, xAxis.m_dMinimum, xAxis.m_dMaximum, true, 1, -1);
				}
			}
		}
	}
}
