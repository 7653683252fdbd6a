/*
 * Draws the Y axes of the XY view. For each visible axis it finds the pixel X of the axis bar,
 * places the major and minor tick segments and the label anchor around it, and maps the axis tick
 * values to pixel rows. Grid strips, grid lines, the axis bar, ticks, and title and units
 * backgrounds are added to the renderer as each axis is handled. Label and title text primitives
 * are gathered across all axes and rendered after the loop. bGrid enables the strip and grid-line
 * work and bMarks enables labels, bar, ticks, title and units, so grid and marks can be drawn in
 * separate calls; several axis fields (label widths, scaleRect, grid strip pivot) are written back
 * on the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using A = Arction.LightningChartUltimate.Internal;
using LightningChartUltimate = Arction.LightningChartUltimate.LightningChartUltimate;
using IChartNode = Arction.LightningChartUltimate.IChartNode;
using Arction;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Views.ViewXY;


namespace Arction.LightningChartUltimate
{
	/// <summary>
	/// LightningChartUltimate WinForms GUI component.
	/// </summary>
	public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
	{
		#region Private methods
		/// <summary>
		/// Returns without drawing when there is no renderer, no axis list, an empty axis list, or
		/// a negative plot height.
		/// </summary>
		private void RenderYAxes(bool bMarks, bool bGrid)
		{
			// Render axes
			if (renderer == null || m_viewXY.m_listYAxes == null)
				return;

			int iYAxes = m_viewXY.m_listYAxes.Count;
			if (iYAxes <= 0)
				return;

			// Plot height is the chart height minus the top and bottom margins, for example 400 -
			// (30 + 20) = 350; it is only used to stop when the margins exceed the chart.
			int height = ChartHeight - (m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop);

			if (height < 0)
				return;

			string strFormat, strFormatTime;
			// Shared by all axes: UpdateYAxisLabelTicks may change it by ref, or it is taken from
			// the axis's stored location data.
			string strCustomUnits = "";

			int marginHeight = 0;
			int minorTicksLength = 0;

			int minorTickStart = 0;
			int minorTickEnd = 0;

			int majorTickStart = 0;
			int majorTickEnd = 0;

			int position_xInInt;
			int labelTickStart;
			Color labelTextColor;

			// Label primitives from every axis go into allTextRows and are rendered in one
			// RenderTextRows call after the loop; title and units rows go into titleTextRows
			// through CreateAxisTitleText.
			List<A.TextPrimitive> allTextRows = new List<A.TextPrimitive>();
			List<A.TextPrimitive> titleTextRows = new List<A.TextPrimitive>();
			List<A.TextPrimitive> allAxesTitlesTextRows = new List<A.TextPrimitive>();
			int maxRequiredPaletteSteps = 0;
			bool usePalette = false;
			ValueRangePalette palette;
			// Palette scan: for each axis that uses a value range palette with at least one step,
			// the palette's ratio list is rebuilt by UpdateRatios2 when its count differs from the
			// step count, and the largest ratio count is recorded.
			foreach (Arction.LightningChartUltimate.Axes.AxisY paletteAxis in m_viewXY.m_listYAxes)
			{
				if (paletteAxis.m_bUsePalette == false || paletteAxis.m_valueRanges == null || paletteAxis.m_valueRanges.m_palette == null || paletteAxis.m_valueRanges.m_palette.m_listSteps.Count <= 0 || paletteAxis.m_valueRanges == null)
					continue;
				palette = paletteAxis.m_valueRanges.m_palette;
				if (palette.m_listSteps.Count != palette.m_aRatios.Count)
					palette.UpdateRatios2();
				if (maxRequiredPaletteSteps < palette.m_aRatios.Count)
					maxRequiredPaletteSteps = palette.m_aRatios.Count;
				usePalette = true;
			}
			// Without an axis layout the defaults apply: no grid strips, auto placement off,
			// layered layout, grid axis index 0, no title autoplacement.
			Arction.LightningChartUltimate.Views.ViewXY.AxisLayout axisLayout = m_viewXY.m_axisLayout;
			XYAxisGridStrips gridStrips = XYAxisGridStrips.None;
			YAxisAutoPlacement autoPlacement = YAxisAutoPlacement.Off;
			YAxesLayout yAxisLayout = YAxesLayout.Layered;
			int iGridAxisIndex = 0;
			bool bAxisTitleAutoplacement = false;
			if (axisLayout != null)
			{
				gridStrips = axisLayout.m_axisGridStrips;
				autoPlacement = axisLayout.m_YAxisAutoPlacement;
				yAxisLayout = axisLayout.m_YAxesLayout;
				iGridAxisIndex = axisLayout.m_iYGridAxisIndex;
				bAxisTitleAutoplacement = axisLayout.m_bYAxisTitleAutoplacement;
			}
			Axes.AxisY axisY;
			Font font;
			PointFloat position;
			bool useLogarithmicScale;
			float graphSegmentTop;
			float graphSegmentHeight;
			int tickCountAll;
			int tickCountDoubled;
			PointFloat[] majorTickPosition;
			int k;
			string labelText;
			double ticklabel;
			bool tickFound;
			RectangleF rectTemp;
			RectangleF axisRect;
			int intRect;
			bool yAxesBorder;
			// Null and hidden axes are skipped, so k is still the axis index used for YAxisBorderX
			// and for matching iGridAxisIndex.
			for (k = 0; k < YAxisCount; k++)
			{
				axisY = YAxes[k];
				if (axisY == null || !axisY.m_bVisible)
					continue;


				// Called again at the end of the axis body, so label precision is checked before
				// and after ticks and labels are produced.
				axisY.CheckLabelsPrecision();

				// An axis is skipped only in a grid pass where it has a major grid that is hidden
				// and the strips are None or X-only; in that case it would add nothing.
				if (!bGrid || axisY.m_majorGrid == null || axisY.m_majorGrid.m_bVisible || gridStrips != XYAxisGridStrips.None && gridStrips != XYAxisGridStrips.X)
				{
					strFormatTime = axisY.m_strLabelsTimeFormat;
					strFormat = axisY.m_strLabelsNumberFormat;
					marginHeight = 0;
					minorTicksLength = 0;
					labelTextColor = axisY.m_labelsFontColor;

					//544 X-position calculation
					font = axisY.m_labelsFont;
					position = new PointFloat();
					if (autoPlacement == YAxisAutoPlacement.Off)
					{
						// Manual placement takes a percentage of the plot width between the
						// margins plus the pixel offset. With left margin 60, right margin 20 and
						// client width 500, 0 % gives 60 and 100 % gives 60 + 420 = 480 before the
						// offset.
						position_xInInt = m_viewXY.m_iMarginLeft + MathRoutines.RoundToInt(axisY.m_dPositionInPercents / 100.0 * (ClientWidth - m_viewXY.m_iMarginRight - m_viewXY.m_iMarginLeft)) + ((Axes.Axis)axisY).m_iPositionOffset;
					}
					else
					{
						// With auto placement the X comes from the precomputed border for this
						// axis index, plus one pixel.
						position_xInInt = ((int)YAxisBorderX[k]) + 1;
					}

					// The alignment shift leaves position_xInInt at the left edge of the axis bar:
					// Left moves it one full thickness left, Center half a thickness, Right not at
					// all.
					if (axisY.m_enumAlignment == AlignmentHorizontal.Left)
						position_xInInt -= (int)axisY.m_dAxisThickness;
					else if (axisY.m_enumAlignment == AlignmentHorizontal.Center)
						position_xInInt -= (int)axisY.m_dAxisThickness / 2;
					//...TICKS ON NUMBERY AXIS...
					if (axisY.m_majorTickStyle != null)
					{
						// Near ticks end at the bar's right edge and point left, with the labels
						// left of them. Example: x 100, tick length 5, thickness 3 gives start 98,
						// end 103, label anchor 98 minus the label gap.
						marginHeight = axisY.m_majorTickStyle.m_iLineLength;
						if (axisY.m_majorTickStyle.m_enumAlignment == Alignment.Near)
						{
							majorTickStart = position_xInInt - marginHeight + (int)axisY.m_dAxisThickness;
							labelTickStart = majorTickStart - axisY.m_iLabelTickGap;
							majorTickEnd = majorTickStart + marginHeight;
						}
						else if (axisY.m_majorTickStyle.m_enumAlignment == Alignment.Far)
						{
							// Far ticks start at the bar's left edge and point right; labels go
							// right of the tick end plus the gap.
							majorTickStart = position_xInInt;
							majorTickEnd = position_xInInt + marginHeight;
							labelTickStart = majorTickEnd + axisY.m_iLabelTickGap;
						}
						else
						{
							// Centered ticks straddle the middle of the bar, and the label anchor
							// stays at the bar.
							majorTickStart = position_xInInt - marginHeight / 2 + (int)(axisY.m_dAxisThickness / 2.0);
							majorTickEnd = majorTickStart + marginHeight;
							labelTickStart = position_xInInt;
						}
					}
					else
					{
						// Without a major tick style the ticks have zero length at the bar, and,
						// when labels are shown, the distorted label rect is moved left by the gap
						// plus the widest label.
						majorTickStart = position_xInInt;
						majorTickEnd = majorTickStart + marginHeight;
						labelTickStart = position_xInInt;
						if (axisY.m_bLabelsVisible)
							axisY.m_distortedLabelRect.X -= axisY.m_iLabelTickGap + axisY.m_fLabelsMaxWidth;
					}

					// Each label's X anchor; its Y is set per tick below.
					position.X = labelTickStart;
					if (axisY.m_minorTickStyle != null)
					{
						// Minor ticks use the same three placements as the major ticks, but with
						// their own line length.
						minorTicksLength = axisY.m_minorTickStyle.m_iLineLength;

						if (axisY.m_minorTickStyle.m_enumAlignment == Alignment.Near)
						{
							minorTickStart = position_xInInt - minorTicksLength + (int)axisY.m_dAxisThickness;
							minorTickEnd = minorTickStart + minorTicksLength;
						}
						else if (axisY.m_minorTickStyle.m_enumAlignment == Alignment.Far)
						{
							minorTickStart = position_xInInt;
							minorTickEnd = minorTickStart + minorTicksLength;
						}
						else
						{
							minorTickStart = position_xInInt - minorTicksLength / 2 + (int)(axisY.m_dAxisThickness / 2.0);
							minorTickEnd = minorTickStart + minorTicksLength;
						}
					}

					//ValueLabels:
					double[] ticks = null;

					// Picks the linear or the logarithmic minor tick routine further down.
					useLogarithmicScale = (axisY.m_scaleType == ScaleType.Logarithmic);
					graphSegmentTop = 0;
					graphSegmentHeight = 0;
					axisY.GetGraphSegmentTopAndHeight(out graphSegmentTop, out graphSegmentHeight);

					// The label width is measured on every pass; the max width takes that value
					// only while it is still negative.
					axisY.m_fLabelsWidth = axisY.MeasureLabelsWidth(false);
					if (axisY.m_fLabelsMaxWidth < 0f)
					{
						axisY.m_fLabelsMaxWidth = axisY.m_fLabelsWidth;
					}

					//CR99696: Axis label printing sometimes crashes
					if (axisY.m_ticksLocation == null)
						ticks = axisY.UpdateYAxisLabelTicks(graphSegmentHeight, ref strFormat, ref strFormatTime, ref strCustomUnits);
					else
					{
						// Stored tick locations, when present, are used together with their stored
						// time, number and unit formats in place of ticks from
						// UpdateYAxisLabelTicks.
						ticks = axisY.m_ticksLocation;
						strFormatTime = axisY.m_sLabelsTimeFormatLocation;
						strFormat = axisY.m_strLabelsNumberFormatLocation;
						strCustomUnits = axisY.m_strCustomUnitLocation;
					}

					tickCountAll = 0;
					if (ticks != null)
						tickCountAll = ticks.Length;
					// Two points are stored per tick, the start and end of its horizontal segment
					// at the same Y, so 5 ticks give 10 points and tick j sits at indexes 2j and
					// 2j+1.
					tickCountDoubled = tickCountAll * 2;
					majorTickPosition = new PointFloat[tickCountDoubled];

					intRect = 0;
					axisRect = RectangleF.Empty;

					bool hasCustomTicks = axisY.m_bCustomTicksEnabled && !axisY.m_bDivisionReduction;
					// GetLabelStep gives the stride between labelled ticks for the non-custom case
					// and, by ref, the minimum pixel spacing that the custom-tick branch uses.
					int labelCountReductionNumber = 0, factorForLabelInterval = 0, speciallabelStep = GetLabelStep(axisY, axisY.m_dMinimum, axisY.m_dMaximum, strFormat, strFormatTime, ticks, tickCountAll, font, new FontMeasure(renderer.MeasureText), graphSegmentHeight, ref labelCountReductionNumber, ref factorForLabelInterval);
					// Screen Y of the last accepted custom-tick label; Int32.MaxValue means none
					// yet, so the first one is always accepted.
					int MaxLabelPos = Int32.MaxValue;
					for (int j = 0; j < tickCountAll; j++)
					{
						ticklabel = ticks[j];
						tickFound = false;
						// Every tick gets a pixel row, even one outside the axis range or without
						// a label, because the grid lines, strips and ticks use the whole array.
						majorTickPosition[intRect].Y = axisY.TranslateYCoordinateToPixels(ticklabel, graphSegmentTop, graphSegmentHeight);
						majorTickPosition[intRect].X = majorTickStart;
						majorTickPosition[intRect + 1].X = majorTickEnd;
						majorTickPosition[intRect + 1].Y = majorTickPosition[intRect].Y;
						// If labels are visible:

						if (bMarks && axisY.m_bLabelsVisible && axisY.m_dMinimum <= ticklabel && ticklabel <= axisY.m_dMaximum)
						{

							// A custom tick label wins; when it is empty the value is formatted
							// with the time or number format. Only ticks within [minimum, maximum]
							// reach this point.
							labelText = axisY.GetCustomTickLabel(ticklabel);
							if (string.IsNullOrEmpty(labelText))
								labelText = axisY.FormatAxisValue(ticklabel, strFormatTime, strFormat);
							position.Y = MathRoutines.RoundToInt(majorTickPosition[intRect].Y);
							// With custom ticks and division reduction on, labels are thinned by
							// pixel distance. Not reversed, with the previous label at 200 and
							// spacing 15: a tick at 190 fails (205 is not below 200), but one at
							// 180 passes (195 < 200). Reversed axes test in the other direction.
							if (axisY.m_bCustomTicksEnabled)
							{
								//CR96948: This makes sure that when having custom ticks and lots of points at Y direction, a scale is displayed.
								if (hasCustomTicks || MaxLabelPos == Int32.MaxValue)
								{
									tickFound = true;
								}
								else if (axisY.m_bReversed)
								{
									if (MaxLabelPos < position.Y - factorForLabelInterval)
									{
										tickFound = true;
									}
									else
									{
										tickFound = false;
									}
								}
								else
								{
									if (position.Y + factorForLabelInterval < MaxLabelPos)
									{
										tickFound = true;
									}
									else
									{
										tickFound = false;
									}
								}
								if (tickFound == true)
								{
									// Only accepted labels move the reference row, so spacing is
									// measured from the last drawn label and not from the last
									// tick.
									MaxLabelPos = (int)position.Y;
								}
							}
							else if (!string.IsNullOrEmpty(labelText)) //CR98581: Skip empty labels. Use masking.
							{
								// Otherwise every speciallabelStep-th tick is labelled; with step
								// 3 and 10 ticks that is j = 0, 3, 6, 9. Empty label text is never
								// drawn.
								if (hasCustomTicks || j % speciallabelStep == 0 || (j == tickCountAll - 1 && speciallabelStep == 1))
									tickFound = true;
							}
							if (tickFound)
							{
								// Horizontal alignment follows the major tick style, Near when
								// there is none; labels are always centered vertically on the tick
								// row.
								Alignment alignment = Alignment.Near;
								if (axisY.m_majorTickStyle != null)
								{
									alignment = axisY.m_majorTickStyle.m_enumAlignment;
								}
								A.TextPrimitive textPrimitiveObject = new A.TextPrimitive(axisY.m_majorTickStyle, null, labelText, position, font, labelTextColor, alignment, Alignment.Center, axisY.m_dLabelsAngle, ref axisRect);
								textPrimitiveObject.MeasuredRect = (RectangleF)renderer.MeasureText(labelText, font);
								allTextRows.Add(textPrimitiveObject);
							}
						}
						// The pair index moves on for every tick, whether or not it got a label,
						// so it stays in step with j.
						intRect += 2;
					}

					PointFloat[] aMinorLocations_Handled = null;
					// Minor positions are computed only when a minor grid or minor ticks are
					// visible and custom ticks are off; otherwise aMinorLocations_Handled stays
					// null.
					if (((axisY.m_minorGrid != null && axisY.m_minorGrid.m_bVisible) || (axisY.m_minorTickStyle != null && axisY.m_minorTickStyle.m_bVisible)))
					{
						if (!axisY.m_bCustomTicksEnabled)
						{
							//...calculate space available for recursive subdivision...
							if (useLogarithmicScale == false)
							{
								aMinorLocations_Handled = GetMinorTickLocations(majorTickPosition, false, axisY.m_iMinorDivCount, minorTickStart, minorTickEnd, graphSegmentTop, graphSegmentTop + graphSegmentHeight, axisY.m_bReversed);
							}
							else
							{
								aMinorLocations_Handled = GetLogMinorTickLocations(majorTickPosition, ticks, false, axisY.m_iMinorDivCount, minorTickStart, minorTickEnd, graphSegmentTop, graphSegmentTop + graphSegmentHeight, axisY.m_bReversed, axisY.m_dLogBase, axisY);
							}
						}
					}

					//...modify horizontal grid strip aray...
					int allMajorTicksCount = majorTickPosition.Length;
					if (bGrid)
					{
						// More than two points means at least two ticks, which the strip step
						// ticks[1] - ticks[0] needs.
						if (allMajorTicksCount > 2)
						{
							if (gridStrips == XYAxisGridStrips.Both || gridStrips == XYAxisGridStrips.Y)
							{
								bool drawStrips = true;
								// Stacked and Segmented layouts draw strips for every axis; any
								// other layout draws them only for the axis whose index is
								// iGridAxisIndex.
								switch (yAxisLayout)
								{
									case YAxesLayout.Stacked:
										break;
									case YAxesLayout.Segmented:
										break;
									default:
										if (k != iGridAxisIndex)
											drawStrips = false;
										break;
								}

								if (drawStrips)
								{
									int iIndex = 0;
									// A NaN or zero pivot is replaced by the first nonzero tick
									// value.
									while ((double.IsNaN(axisY.m_dGridStripPivot) || axisY.m_dGridStripPivot == 0) && iIndex < allMajorTicksCount)
										axisY.m_dGridStripPivot = ticks[iIndex++];

									// dStep covers one filled strip plus one gap. If ticks[0] and
									// the pivot land in different halves of that period (off by
									// more than dStep / 8), the strips start one tick spacing
									// lower and the pivot becomes ticks[1]. Example: ticks 0, 10,
									// 20 and pivot 10 give dStep 20 and |0 - 10| = 10 > 2.5, so
									// they shift.
									double dStep = (ticks[1] - ticks[0]) * 2;
									float fOgargHei = 0;
									if (dStep / 8.0 < Math.Abs(Math.Abs(ticks[0] % dStep) - Math.Abs(axisY.m_dGridStripPivot % dStep)))
									{
										fOgargHei = Math.Abs(majorTickPosition[2].Y - majorTickPosition[0].Y);
										if (fOgargHei < 0.1)
											fOgargHei = Math.Abs(majorTickPosition[1].Y - majorTickPosition[0].Y);
										axisY.m_dGridStripPivot = ticks[1];
									}
									else
										axisY.m_dGridStripPivot = ticks[0];

									// The strip style rectangle from the layout is the starting
									// value; X, Y and width are then set to span the plot between
									// the left chart edge and the right margin.
									RectangleF rFirstStrip = new RectangleF();
									if (axisLayout != null)
									{
										rFirstStrip = axisLayout.m_gridStripStyle;
									}

									rFirstStrip.X = ChartRectLeft;
									rFirstStrip.Y = ChartRectTop;
									rFirstStrip.Width = ClientWidth - MarginRight - ChartRectLeft;

									int i = 0;
									float fBottomY = 0;
									// fBottomY receives the segment top from
									// GetGraphSegmentTopAndHeight; rFogRect covers this axis's
									// segment across the plot and becomes the clip window for the
									// strips.
									axisY.GetGraphSegmentTopAndHeight(out fBottomY, out graphSegmentHeight);
									RectangleF rFogRect = new RectangleF(ChartRectLeft, fBottomY, ClientWidth - ChartRectLeft - MarginRight, graphSegmentHeight);
									// The list is cleared per drawing axis, so only this axis's
									// strips are sent to the renderer below.
									GridStripRects.Clear();
									// On a reversed axis the strips step down the screen until
									// they pass the segment bottom. i moves four points (two
									// ticks) per strip, so every other interval is filled; once
									// the ticks run out, each strip is placed two heights further
									// on.
									if (axisY.m_bReversed)
									{
										rFirstStrip.Height = majorTickPosition[2].Y - majorTickPosition[0].Y;
										rFirstStrip.Y = majorTickPosition[0].Y - fOgargHei;
										float fBaseHeight = fBottomY + graphSegmentHeight;
										for (; rFirstStrip.Y < fBaseHeight; )
										{
											if (i < allMajorTicksCount)
												rFirstStrip.Y = majorTickPosition[i].Y - fOgargHei - rFirstStrip.Height;
											else
												rFirstStrip.Y += rFirstStrip.Height * 2;

											GridStripRects.Add(rFirstStrip);
											i += 4;
										}
									}
									else
									{
										// When not reversed, tick 0 is lower on the screen than
										// tick 1, so the height is positive and the strips climb
										// until they pass the segment top.
										rFirstStrip.Y = majorTickPosition[0].Y - fOgargHei;
										rFirstStrip.Height = majorTickPosition[0].Y - majorTickPosition[2].Y;
										for (; fBottomY < rFirstStrip.Y; )
										{
											if (i < allMajorTicksCount)
												rFirstStrip.Y = majorTickPosition[i].Y - fOgargHei;
											else
												rFirstStrip.Y -= rFirstStrip.Height * 2;
											GridStripRects.Add(rFirstStrip);
											i += 4;
										}
									}

									if (0 < GridStripRects.Count)
									{
										// The current clip window is saved, the strips are clipped
										// to the axis segment and added as one rectangle primitive
										// in the grid colour, and then the window is restored.
										rectTemp = renderer.GetRenderStateWindows();
										renderer.SetWindow(rFogRect);
										renderer.Add(renderer.CreateRectangle(GridStripRects.ToArray(), axisY.m_colorGrid, axisY.m_colorGrid, Direction.None, 0f, axisY.m_colorGrid));
										renderer.SetWindow(rectTemp);
									}
								}
							}
						}
					}

					//Horizontal grid:
					if (bGrid)
					{
						if (axisY.m_minorGrid != null && axisY.m_minorGrid.m_bVisible)
						{
							if (axisY.m_bCustomTicksEnabled == false)
							{
								// Minor grid lines use the minor grid colour and pattern at 1 px
								// with no antialiasing, built from the minor locations.
								LineStyle lineStyle = new LineStyle((IChartNode)null);
								lineStyle.m_enumAntiAliasing = LineAntialias.None;
								lineStyle.m_color = axisY.m_minorGrid.m_color;
								lineStyle.m_enumPattern = axisY.m_minorGrid.m_enumPattern;
								lineStyle.m_iPatternScale = axisY.m_minorGrid.m_iPatternScale;
								lineStyle.m_fWidth = 1.0f;
								A.RenderPrimitive smPrimitive = renderer.CreatePolyLine(ToLinePoints(aMinorLocations_Handled, false), true, lineStyle, false);
								renderer.Add(smPrimitive);
							}
						}
						if (axisY.m_majorGrid != null && axisY.m_majorGrid.m_bVisible)
						{
							LineStyle lineStyle = new LineStyle((IChartNode)null);
							lineStyle.m_enumAntiAliasing = LineAntialias.None;
							lineStyle.m_color = axisY.m_majorGrid.m_color;
							lineStyle.m_enumPattern = axisY.m_majorGrid.m_enumPattern;
							lineStyle.m_iPatternScale = axisY.m_majorGrid.m_iPatternScale;
							lineStyle.m_fWidth = 1.0f;
							// Major grid lines are built from the tick segment pairs through
							// ToLinePoints, so each tick row gives one line.
							A.RenderPrimitive smPrimitive = renderer.CreatePolyLine(ToLinePoints(majorTickPosition, false), true, lineStyle, false);
							renderer.Add(smPrimitive);
						}
					}

					if (bMarks)
					{
						int pos_X = position_xInInt;
						// Fresh rectangle for the axis bar; for each alignment its X resolves back
						// to the bar's left edge, position_xInInt.
						axisRect = new RectangleF();
						{
							if (axisY.m_enumAlignment == AlignmentHorizontal.Left)
							{
								pos_X += (int)axisY.m_dAxisThickness;
								axisRect.X = pos_X - (int)axisY.m_dAxisThickness;
							}
							else if (axisY.m_enumAlignment == AlignmentHorizontal.Center)
							{
								pos_X += (int)axisY.m_dAxisThickness / 2;
								axisRect.X = pos_X - (float)axisY.m_dAxisThickness / 2.0f;
							}
							else if (axisY.m_enumAlignment == AlignmentHorizontal.Right)
							{
								axisRect.X = pos_X;
							}
							axisRect.Width = (float)axisY.m_dAxisThickness;
							// The bar spans the graph segment, moved up half a pixel, and is
							// stored in scaleRect.
							axisRect.Y = graphSegmentTop - 0.5f;
							axisRect.Height = graphSegmentHeight;
							axisY.scaleRect = axisRect;

							yAxesBorder = axisY.m_bUsePalette && axisY.m_valueRanges != null && axisY.m_valueRanges.m_palette != null && axisY.m_valueRanges.m_palette.m_listSteps.Count > 0 && axisY.m_valueRanges != null;
							// The bar is added only when it has positive width and height.
							if (yAxesBorder == true)
							{
								if (axisRect.Width > 0 && axisRect.Height > 0)
								{
									renderer.AddAxisRectangle(axisRect, axisY.m_axisColor);
								}
							}
							else
							{
								if (axisRect.Width > 0 && axisRect.Height > 0)
								{
									renderer.AddAxisRectangle(axisRect, axisY.m_axisColor);
								}
							}
						}

						//putMinorTicks
						if (axisY.m_minorTickStyle != null && aMinorLocations_Handled != null && aMinorLocations_Handled.Length > 0)
						{
							if (axisY.m_minorTickStyle.m_bVisible == true && axisY.m_bCustomTicksEnabled == false)
							{
								LineStyle lineStyle = new LineStyle((IChartNode)null);
								lineStyle.m_enumAntiAliasing = LineAntialias.None;
								lineStyle.m_color = axisY.m_minorTickStyle.m_color;
								lineStyle.m_enumPattern = LinePattern.Solid;
								lineStyle.m_iPatternScale = 1;
								lineStyle.m_fWidth = 1.0f;
								// Minor ticks are clipped to the segment's vertical range and
								// drawn solid at 1 px in the minor tick colour.
								PointFloat[] horzLineArray = ClipToSegment(aMinorLocations_Handled, graphSegmentTop, graphSegmentTop + graphSegmentHeight);
								A.RenderPrimitive smPrimitive = renderer.CreatePolyLine(horzLineArray, true, lineStyle, true);
								renderer.Add(smPrimitive);
							}
						}
						//putMajorTicks
						if (axisY.m_majorTickStyle != null && majorTickPosition != null && allMajorTicksCount > 0)
						{
							if (axisY.m_majorTickStyle.m_bVisible == true)
							{
								LineStyle lineStyle = new LineStyle((IChartNode)null);
								lineStyle.m_enumAntiAliasing = LineAntialias.None;
								lineStyle.m_color = axisY.m_majorTickStyle.m_color;
								lineStyle.m_enumPattern = LinePattern.Solid;
								lineStyle.m_iPatternScale = 1;
								lineStyle.m_fWidth = 1.0f;
								// Major ticks are clipped in the same way, so ticks outside the
								// segment are not drawn.
								PointFloat[] verticalLineArray = ClipToSegment(majorTickPosition, graphSegmentTop, graphSegmentTop + graphSegmentHeight);
								A.RenderPrimitive smPrimitive = renderer.CreatePolyLine(verticalLineArray, true, lineStyle, true);
								renderer.Add(smPrimitive);
							}
						}

						//...and title text.
						if (axisY.m_title != null && axisY.m_title.m_bVisible == true)
						{
							// With title autoplacement the title is pushed outside the ticks, gap,
							// title height and, if shown, the labels. Example: thickness 3, tick
							// length 5, gap 4, title height 14, label width 30 gives 5 + 4 + 14 +
							// 4 + 30 = 57, so Left puts it at x + 57 and Right at x - 53.
							int yTitlePositionLargerThanY = position_xInInt;
							int fDou42534447 = axisY.m_title.m_iDistanceFromAxis;

							if (bAxisTitleAutoplacement == true)
							{
								YAxisTitleAlignmentHorizontal titleAlignment = YAxisTitleAlignmentHorizontal.Left;
								titleAlignment = axisY.m_title.m_enumHorizAlign;

								int iAxisNonTitleSize = 0;
								if (axisY.m_majorTickStyle != null)
								{
									iAxisNonTitleSize = axisY.m_majorTickStyle.m_iLineLength;
								}

								//502: 20100512: fix overlapping labels and min-text parts
								int coolSum = (Math.Max((int)axisY.m_dAxisThickness, iAxisNonTitleSize))
									+ axisY.m_iLabelTickGap + (int)axisY.m_fTitleMaxHeight;

								if (axisY.m_bLabelsVisible == true)
								{
									coolSum += (int)axisY.m_iLabelTickGap + (int)axisY.m_fLabelsMaxWidth;
								}

								if (titleAlignment == YAxisTitleAlignmentHorizontal.Left)
									yTitlePositionLargerThanY += coolSum;
								else if (titleAlignment == YAxisTitleAlignmentHorizontal.Right)
									yTitlePositionLargerThanY -= coolSum - axisY.m_iLabelTickGap;

								// The distance from the axis is zeroed only for
								// CreateAxisTitleText and put back right after, so the stored
								// setting is kept.
								axisY.m_title.m_iDistanceFromAxis = 0;
							}

							A.TextPrimitive plc2 = CreateAxisTitleText(axisY, axisY.m_title, yTitlePositionLargerThanY, graphSegmentTop, graphSegmentTop + graphSegmentHeight, ref titleTextRows);

							axisY.m_title.m_iDistanceFromAxis = fDou42534447;

							// The background box is sized with a font at 90 % of the title size
							// and centered on the point from GetTextPosition; the title's rendered
							// rect is swapped in only for this and restored afterwards.
							plc2.MeasuredRect = (RectangleF)renderer.MeasureText(axisY.m_title.m_strTitleText, axisY.m_title.m_font);
							PointFloat point = GetTextPosition(plc2, renderer.MeasureText);

							RectangleF rectT = axisY.m_title.m_renderedRect;
							Font fontT = new Font(axisY.m_title.m_font.FontFamily, axisY.m_title.m_font.Size * 0.9f, axisY.m_title.m_font.Style);
							axisY.m_title.m_renderedRect = (RectangleF)renderer.MeasureText(axisY.m_title.m_strTitleText, fontT);

							RectangleF rectText = new RectangleF(point.X - axisY.m_title.m_renderedRect.Width / 2f, point.Y - axisY.m_title.m_renderedRect.Height / 2f, axisY.m_title.m_renderedRect.Width, axisY.m_title.m_renderedRect.Height);

							DrawTextBackground(rectText, new PointFloat(0.5f, 0.5f), axisY.m_title.m_fill, false, RectangleF.Empty, axisY.m_title.m_dAngle, axisY.m_title.m_border.m_style, axisY.m_title.m_border.m_fWidth, axisY.m_title.m_border.m_color1, axisY.m_title.m_border.m_color2);

							axisY.m_title.m_renderedRect = rectT;
						}


						//...and unit text.
						if (axisY.m_units != null && axisY.m_units.m_bVisible == true)
						{
							// Units follow the same placement as the title, but with the units
							// height in place of the title height.
							int yTitlePositionLargerThanY = position_xInInt;
							int fDou42534447 = axisY.m_units.m_iDistanceFromAxis;

							if (bAxisTitleAutoplacement == true)
							{
								YAxisTitleAlignmentHorizontal titleAlignment = YAxisTitleAlignmentHorizontal.Left;
								titleAlignment = axisY.m_units.m_enumHorizAlign;

								int iAxisNonTitleSize = 0;
								if (axisY.m_majorTickStyle != null)
								{
									iAxisNonTitleSize = axisY.m_majorTickStyle.m_iLineLength;
								}

								//502: 20100512: fix overlapping labels and min-text parts
								int coolSum = (Math.Max((int)axisY.m_dAxisThickness, iAxisNonTitleSize))
									+ axisY.m_iLabelTickGap + (int)axisY.m_fUnitsMaxHeight;

								if (axisY.m_bLabelsVisible == true)
								{
									coolSum += (int)axisY.m_iLabelTickGap + (int)axisY.m_fLabelsMaxWidth;
								}

								if (titleAlignment == YAxisTitleAlignmentHorizontal.Left)
									yTitlePositionLargerThanY += coolSum;
								else if (titleAlignment == YAxisTitleAlignmentHorizontal.Right)
									yTitlePositionLargerThanY -= coolSum - axisY.m_iLabelTickGap;

								axisY.m_units.m_iDistanceFromAxis = 0;
							}

							// The units text is measured with the same 90 % font for both the
							// primitive and its background box.
							Font UnitsTextFont = new Font(axisY.m_units.m_font.FontFamily, axisY.m_units.m_font.Size * 0.9f, axisY.m_units.m_font.Style);
							A.TextPrimitive plc2 = CreateAxisTitleText(axisY, axisY.m_units, yTitlePositionLargerThanY, graphSegmentTop, graphSegmentTop + graphSegmentHeight, ref titleTextRows);
							axisY.m_units.m_iDistanceFromAxis = fDou42534447;

							plc2.MeasuredRect = (RectangleF)renderer.MeasureText(axisY.m_units.m_strTitleText, UnitsTextFont);
							PointFloat point = GetTextPosition(plc2, renderer.MeasureText);

							RectangleF oldRect = axisY.m_units.m_renderedRect;
							axisY.m_units.m_renderedRect = (RectangleF)renderer.MeasureText(axisY.m_units.m_strTitleText, UnitsTextFont);

							RectangleF rectText = new RectangleF(point.X - axisY.m_units.m_renderedRect.Width / 2f, point.Y - axisY.m_units.m_renderedRect.Height / 2f, axisY.m_units.m_renderedRect.Width, axisY.m_units.m_renderedRect.Height);
							DrawTextBackground(rectText, new PointFloat(0.5f, 0.5f), axisY.m_units.m_fill, false, RectangleF.Empty, axisY.m_units.m_dAngle, axisY.m_units.m_border.m_style, axisY.m_units.m_border.m_fWidth, axisY.m_units.m_border.m_color1, axisY.m_units.m_border.m_color2);

							axisY.m_units.m_renderedRect = oldRect;
						}
					}
					// The second precision check, after this axis's labels have been made.
					axisY.CheckLabelsPrecision();
				}
			}

			// Labels from all axes are drawn in one batch; the title rows are then drawn with the
			// clip window cleared to GDIRectFEmpty, so they are not cut off at the plot, and the
			// saved window is restored afterwards.
			renderer.RenderTextRows(allTextRows);
			{
				//...update and render rotated text strings...
				RectangleF rRect = renderer.GetRenderStateWindows();

				renderer.SetWindow(GDIRectFEmpty);

				if (allAxesTitlesTextRows.Count > 0)
				{
					renderer.RenderTextRows(allAxesTitlesTextRows);
				}

				if (titleTextRows.Count > 0)
				{
					renderer.RenderTextRows(titleTextRows);
				}

				renderer.SetWindow(rRect);
			}
		}
		#endregion
	}
}
