/*
 * Draws every visible Y axis of the XY view and lays out each axis's parts. For each axis it finds
 * the horizontal position, places ticks and labels, computes tick coordinates, then may fill
 * alternating grid strips and draw grid lines. It then draws the axis body (optionally
 * palette-shaded), tick lines, scale nibs, title, units and mini scale. Text objects from all axes
 * are gathered into local lists, drawn in batches after the loop and passed to the view's auto
 * label locator. Grid and tick line buffers are cached on each axis and are built only while null.
 * Layout rectangles for labels, body, nibs, title and units are written back onto the axes.
 */
using System;
using SharpDX.Direct3D9;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Annotations;
using System.Drawing;
using Color = System.Drawing.Color;

using Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.EffectLibrary;
using Arction.WPF.LightningChartUltimate.EventMarkers;
using Arction.WPF.LightningChartUltimate.Reports;
using Arction.WPF.LightningChartUltimate.Views;
using Arction.WPF.LightningChartUltimate.Views.View3D;
using Arction.WPF.LightningChartUltimate.Views.ViewPie;
using Arction.WPF.LightningChartUltimate.Views.ViewPolar;
using Arction.WPF.LightningChartUltimate.Views.ViewTernary;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using Arction.WPF.LightningChartUltimateInternal.Series.StockChart;
using Arction.WPF.LightningChartUltimateInternal.Series.ViewXY;

// User controls source code is in Arction.WPF.LightningChartUltimate namespace.
namespace Arction.WPF.LightningChartUltimate
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : ContentControl, IChartNode
	{
		/// <summary>
		/// bRecreateGridStripsIfNeeded gates grid strips and grid lines, and bDrawLabels gates tick
		/// label text, the axis body, tick lines, nibs, title, units and mini scale; per-axis
		/// layout values and tick coordinates are recomputed whichever flags are set.
		/// </summary>
		void RenderAxesY(bool bDrawLabels, bool bRecreateGridStripsIfNeeded)
		{			
			// Without a renderer or an axis list there is nothing to lay out or draw.
			if (m_rd == null || m_viewXY.m_listYAxes == null)
				return;
			
			// count axes and calculate layout inside view
			string strTimeFormat, strLabelsFormat = "";
			// iYAxisCount is only an emptiness check; the render loop below walks m_arrayAxisY up
			// to m_iAxisYArrayCount instead.
			int iYAxisCount = m_viewXY.m_listYAxes.Count;
			if (iYAxisCount <= 0)
				return;
			// Plot height is the control height minus top and bottom margins, e.g. 600 - 40 - 30 =
			// 530; a negative result means the margins exceed the control, so nothing is drawn.
			int iViewHeight = this.m_iHeight - m_viewXY.m_iMarginBottom - m_viewXY.m_iMarginTop;
			if (iViewHeight < 0)
				return;

			// make sure grid strip list is in clean mode
			if (bRecreateGridStripsIfNeeded)
				m_lisViewPolarAxisGridStrips.Clear();

			// prepare bitmap labels drawing
			m_rd.PrepareBitmapLabels(true);			
			m_rd.PrepareBitmapLabels(false);

			// These positions live outside the loop and are overwritten per axis; the minor tick
			// pair is set only when an axis has a minor tick style, otherwise it keeps the
			// previous axis's values.
			int iTickStart = 0, iTickEnd = 0;
			int minorTickStart = 0, minorTickEnd = 0;
			int iLabelY = 0;
			float top = 0.0f, fHeight = 0.0f;

			// Text from all axes is collected here and drawn in one batch after the loop, so every
			// axis's labels render together.
			List<StaticRenderHelper.TextDrawObject> list_YAxisTickLabels = new List<StaticRenderHelper.TextDrawObject>();
			List<StaticRenderHelper.TextDrawObject> list_YAxisTitles = new List<StaticRenderHelper.TextDrawObject>();
			List<StaticRenderHelper.TextDrawObject> list_YAxisValueRangePaletteLabels = new List<StaticRenderHelper.TextDrawObject>();
			// Title and units hit-test objects gathered here replace the view's label hit-test
			// list at the end.
			List<StaticRenderHelper.TextDrawObject> list_YAxisTitleHitTestObjects = new List<StaticRenderHelper.TextDrawObject>();

			// PRE-SCAN Y-AXES FOR HIGHEST VALUE RANGE PALETTE STEP COUNT
			int iValueRangePaletteRenderingCount = 0;
			// The band-fill effect is requested with one step count for every axis, so the
			// pre-scan keeps the largest render step count among palette axes, e.g. palettes with
			// 3 and 7 render steps give 7.
			bool bValueRangePaletteInUse = false;
			foreach (Axes.AxisY axisY in m_viewXY.m_listYAxes)
			{
				if (axisY.m_bUsePalette && axisY.m_paletteSource != null && axisY.m_paletteSource.m_palette != null && axisY.m_paletteSource.m_palette.m_listSteps.Count > 0 && axisY.m_paletteSource != null)
				{
					ValueRangePalette pal = axisY.m_paletteSource.m_palette;
					// Render steps are rebuilt whenever their count no longer matches the palette
					// steps, so the count read next is current.
					if (pal.m_listSteps.Count != pal.m_listRenderSteps.Count)
						pal.RebuildRenderSteps();

					if (iValueRangePaletteRenderingCount < pal.m_listRenderSteps.Count)
					{	
						iValueRangePaletteRenderingCount = pal.m_listRenderSteps.Count;						
					}

					// This flag is recomputed per axis before it is used for drawing.
					bValueRangePaletteInUse = true;
				}

			}

			// PRE-SCAN Y-AXES FOR HIGHEST VALUE RANGE PALETTE STEP COUNT - END

			Arction.WPF.LightningChartUltimate.Views.ViewXY.AxisLayout axisLayout = m_viewXY.m_axisLayout;
			// Defaults used when the view has no axis layout: no strips, manual placement, layered
			// layout, grid axis 0 and no title autoplacement.
			XYAxisGridStrips axisGridStrip = XYAxisGridStrips.None;
			YAxisAutoPlacement axPlacement = YAxisAutoPlacement.Off;
			YAxesLayout axLayoutType = YAxesLayout.Layered;
			int iYGridAxisIndex = 0;
			bool bYAxisTitleAutoplacement = false;
			if (axisLayout != null)
			{
				axisGridStrip = axisLayout.m_axisGridStrips;
				axPlacement = axisLayout.m_YAxisAutoPlacement;
				axLayoutType = axisLayout.m_YAxesLayout;
				iYGridAxisIndex = axisLayout.m_iYGridAxisIndex;
				bYAxisTitleAutoplacement = axisLayout.m_bYAxisTitleAutoplacement;
			}
			
			
			// iterate axes of view and render...
			for (int axisIndex = 0; axisIndex < m_iAxisYArrayCount; axisIndex++)
			{
				// axisIndex also indexes m_lisYAxisCoordinatesX and is compared with the grid axis
				// index for strips.
				Arction.WPF.LightningChartUltimate.Axes.AxisY currAxis = m_arrayAxisY[axisIndex];
				if (currAxis == null || currAxis.m_bVisible == false)
					continue;
				// The axis is skipped only during a grid pass in which its major grid exists but
				// is hidden and strips are None or X-only; the mini scale step below still runs in
				// that case.
				if (bRecreateGridStripsIfNeeded == false ||
					currAxis.m_majorGrid == null ||
					currAxis.m_majorGrid.m_bVisible ||
					((axisGridStrip != XYAxisGridStrips.None) && (axisGridStrip != XYAxisGridStrips.X)))
				{
					// Sub-nodes get their owners set when the parent axis or main view link is
					// missing.
					if (currAxis.m_parentAxis == null || currAxis.m_mainView == null)
					{
						currAxis.SetSubNodeOwners(m_viewXY);
					}
					bool bDrawNibs = currAxis.AreScaleNibsVisible(m_viewXY);

					string strNumberFormat;

					// Local copies are used because tick calculation may rewrite the formats by
					// reference.
					strTimeFormat = currAxis.m_strLabelsTimeFormat;
					strNumberFormat = currAxis.m_strLabelsNumberFormat;
				
					int iTickLength = 0;
					int iMinorTickLength = 0;

					Color axisLabelsColor = currAxis.m_labelsFontColor;

					// Make sure some font is defined
					if (currAxis.m_labelsFont.m_fontWinforms == null)
						currAxis.m_labelsFont.CreateWinformsFont();
					System.Drawing.Font drawFont = currAxis.m_labelsFont.m_fontWinforms;

					PointFloat tickEndPoint = new PointFloat();

					int customAxisX;
					// Manual placement takes a percentage of the plot width, e.g. left margin 50,
					// right 30, width 800, 25 percent: 50 + round(0.25 * 720) = 230, plus the
					// pixel offset; auto placement uses the precomputed X plus one pixel.
					if (axPlacement == YAxisAutoPlacement.Off)
						customAxisX = m_viewXY.m_iMarginLeft + MathRoutines.RoundToInt(currAxis.m_dPositionInPercents / 100.0 * (this.m_iWidth - m_viewXY.m_iMarginRight - m_viewXY.m_iMarginLeft)) + currAxis.m_iPositionOffset;
					else
						customAxisX = (int)m_lisYAxisCoordinatesX[axisIndex] + 1;

					// customAxisX becomes the left edge of the axis body: left alignment subtracts
					// the whole thickness and center subtracts half; right alignment leaves it.
					if (currAxis.m_enumAlignment == AlignmentHorizontal.Left)
					{
						customAxisX -= (int)currAxis.m_dAxisThickness;
					}
					else if (currAxis.m_enumAlignment == AlignmentHorizontal.Center)
					{
						// Integer division truncates the thickness first, so a thickness of 5
						// shifts by 2.
						customAxisX -= (int)currAxis.m_dAxisThickness / 2;
					}

					// Detect axis tick length
					if (currAxis.m_majorTickStyle != null)
					{
						iTickLength = currAxis.m_majorTickStyle.m_iLineLength;

						// Near ticks end at the body's right edge, e.g. x 224, thickness 6, length
						// 5: start 225, end 230; the label anchor sits the tick gap to the left of
						// the tick start.
						if (currAxis.m_majorTickStyle.m_enumAlignment == Alignment.Near) // Near
						{
							iTickStart = customAxisX - iTickLength + (int)currAxis.m_dAxisThickness;
							iLabelY = iTickStart - currAxis.m_iLabelTickGap;
							iTickEnd = iTickStart + iTickLength;
							currAxis.m_rectLabels.X = iLabelY;
							// With labels visible, the label rectangle extends further left by the
							// widest label.
							if (currAxis.m_bLabelsVisible)
								currAxis.m_rectLabels.X -= currAxis.m_fLabelsMaxWidth;
						}
						else if (currAxis.m_majorTickStyle.m_enumAlignment == Alignment.Far) // Far
						{
							// Far ticks run rightward from the body's left edge, and labels start
							// the tick gap beyond the tick end.
							iTickStart = customAxisX;
							iTickEnd = customAxisX + iTickLength;
							iLabelY = iTickEnd + currAxis.m_iLabelTickGap;
							currAxis.m_rectLabels.X = iTickStart;
						}
						else // Center
						{
							// Center ticks straddle the body's middle, e.g. x 224, length 8,
							// thickness 6: start 224 - 4 + 3 = 223, end 231.
							iTickStart = customAxisX - iTickLength / 2 + (int)(currAxis.m_dAxisThickness / 2);
							iTickEnd = iTickStart + iTickLength;
							iLabelY = customAxisX;
							currAxis.m_rectLabels.X = iTickStart;
						}
					}
					else
					{
						// Without a major tick style the ticks have zero length at the body's left
						// edge, and the label rectangle shifts left by the gap plus the widest
						// label.
						iTickStart = customAxisX;
						iTickEnd = iTickStart + iTickLength;
						iLabelY = customAxisX;
						currAxis.m_rectLabels.X = iTickStart;
						if (currAxis.m_bLabelsVisible)
							currAxis.m_rectLabels.X -= currAxis.m_iLabelTickGap + currAxis.m_fLabelsMaxWidth;
					}
					// Define label rect
					// as axis rect for now so that MouseOver functionality works
					if (currAxis.m_bLabelsVisible)
						currAxis.m_rectLabels.Width = (float)Math.Max(iTickLength + currAxis.m_iLabelTickGap + currAxis.m_fLabelsMaxWidth, currAxis.m_dAxisThickness);
					else 
						currAxis.m_rectLabels.Width = (float)Math.Max(iTickLength, currAxis.m_dAxisThickness);
					// All tick labels of this axis share this X; Y is filled in per tick.
					tickEndPoint.X = iLabelY;

					// Detect axis minor tick length
					if (currAxis.m_minorTickStyle != null)
					{
						// Minor ticks use the same three alignment rules as major ticks, with the
						// minor length.
						iMinorTickLength = currAxis.m_minorTickStyle.m_iLineLength;
						if (currAxis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
						{
							minorTickStart = customAxisX - iMinorTickLength + (int)currAxis.m_dAxisThickness;
							minorTickEnd = minorTickStart + iMinorTickLength;
						}
						else if (currAxis.m_minorTickStyle.m_enumAlignment == Alignment.Far)
						{
							minorTickStart = customAxisX;
							minorTickEnd = minorTickStart + iMinorTickLength;
						}
						else
						{
							minorTickStart = customAxisX - iMinorTickLength / 2 + (int)(currAxis.m_dAxisThickness / 2);
							minorTickEnd = minorTickStart + iMinorTickLength;
						}
					}
					// tick values
					double[] tickCoordsY = null;

					// DETECT TICK LIST ... TRY FINDING OUT HIGHEST TICK STEP
					bool bIsLogAxis = (currAxis.m_scaleType == ScaleType.Logarithmic);

					top = 0.0f;
					fHeight = 0.0f;
					// top and fHeight give the axis's vertical pixel segment. They drive
					// value-to-pixel mapping, clipping, the label rectangle, the body, nibs and
					// title placement.
					currAxis.GetGraphSegmentTopAndHeight(out top, out fHeight);

					currAxis.m_fLabelsWidth = currAxis.MeasureLabelsWidth(true);

					// A negative maximum label width is seeded from the current measurement.
					if (currAxis.m_fLabelsMaxWidth < 0)
						currAxis.m_fLabelsMaxWidth = currAxis.m_fLabelsWidth;

					// Ticks come either from CalculateTickValues, which may rewrite all three
					// format strings, or from the fixed distribution together with its fixed
					// formats.
					if (currAxis.m_listPointItemDistribution == null)
					{
						tickCoordsY = currAxis.CalculateTickValues(fHeight, ref strNumberFormat, ref strTimeFormat, ref strLabelsFormat);
					}
					else
					{
						tickCoordsY = currAxis.m_listPointItemDistribution;
						strTimeFormat = currAxis.m_strFixedTimeFormat;
						strNumberFormat = currAxis.m_strFixedNumberFormat;
						strLabelsFormat = currAxis.m_strFixedLabelsFormat;
					}

					// The resolved ticks and formats are stored back on the axis.
					currAxis.m_depthAxisDistribution = tickCoordsY;
					currAxis.m_strDepthAxisLabels = strTimeFormat;
					currAxis.m_strTickNumberFormat = strNumberFormat;

					int iTickCount = 0;
					if (tickCoordsY != null)
						iTickCount = tickCoordsY.Length;
					// Each tick yields a start and an end point of its horizontal segment, so 6
					// ticks give 12 points, with each tick at an even index and the odd index
					// after it.
					int nCoords = iTickCount * 2;

					PointFloat[] tickCoordsXY = new PointFloat[nCoords];

					int iTickPt = 0;
					System.Drawing.RectangleF rectLabel = System.Drawing.RectangleF.Empty;
					currAxis.m_rectLabels.Y = top;
					currAxis.m_rectLabels.Height = fHeight;

					// With division reduction on, custom ticks are thinned by pixel spacing below
					// instead of all being labelled.
					bool customTicksEnabled = currAxis.m_bCustomTicksEnabled && (currAxis.m_bDivisionReduction == false);

					int style = 0;
					int stepPixels = 0;
					int stepGap = 0;

					// draw ticks and labels
					int lastCustomTickInPixels = int.MaxValue;

					// CalcLabelStep returns the index stride for label thinning and, through ref,
					// the minimum pixel spacing used for reduced custom ticks.
					stepGap = CalcLabelStep(currAxis, currAxis.m_dMinimum, currAxis.m_dMaximum, strNumberFormat, strTimeFormat, tickCoordsY, iTickCount, drawFont, new FontMeasurer(m_rd.MeasureText), fHeight, ref style, ref stepPixels);

					for (int iTick = 0; iTick < iTickCount; iTick++)
					{
						double tickValue = tickCoordsY[iTick];
						
						tickCoordsXY[iTickPt].Y = currAxis.ValueToCoord(tickValue, top, fHeight);
						tickCoordsXY[iTickPt].X = iTickStart;
						// y2 coord
						tickCoordsXY[iTickPt + 1].X = iTickEnd;
						tickCoordsXY[iTickPt + 1].Y = tickCoordsXY[iTickPt].Y;
						
						// PLACE TICK LABELS

						if (bDrawLabels && currAxis.m_bLabelsVisible && currAxis.m_dMinimum <= tickValue && tickValue <= currAxis.m_dMaximum)
						{
							string strValue;

							// Text from GetTickLabelText takes precedence; a null or empty result
							// falls back to formatting the value.
							strValue = currAxis.GetTickLabelText(tickValue);

							if (string.IsNullOrEmpty(strValue))
								strValue = currAxis.FormatAxisValue(tickValue, strTimeFormat, strNumberFormat);

							tickEndPoint.Y = MathRoutines.RoundToInt(tickCoordsXY[iTickPt].Y);

							bool bProcess = false;
							// With reduced custom ticks, the first label is always kept and later
							// ones need at least stepPixels from the last kept label. For a
							// non-reversed axis, last kept 300 and step 20: a tick at 285 fails
							// (305 < 300 is false), while 270 passes (290 < 300) and becomes the
							// new last.
							if (currAxis.m_bCustomTicksEnabled)
							{
								if (customTicksEnabled || lastCustomTickInPixels == int.MaxValue)
								{
									bProcess = true;
								}									
								else if (currAxis.m_bReversed)
								{
									if (lastCustomTickInPixels < tickEndPoint.Y - stepPixels)
									{											
										bProcess = true;
									}
									else
									{											
										bProcess = false;
									}
								}							
								else
								{
									if (tickEndPoint.Y + stepPixels < lastCustomTickInPixels)
									{											
										bProcess = true;
									}
									else
									{											
										bProcess = false;
									}
								}								

								if (bProcess == true)
									lastCustomTickInPixels = (int)tickEndPoint.Y;
							}
							else
							{
								// Here custom ticks are off, so customTicksEnabled is false and
								// every stepGap-th tick from index 0 is labelled, e.g. stepGap 3
								// over 10 ticks labels 0, 3, 6 and 9.
								if (!string.IsNullOrEmpty(strValue) && (customTicksEnabled || ((iTick % (stepGap) == 0) || 
									((iTick == iTickCount-1) && stepGap == 1 )))
									)
								{
									bProcess = true;
								}
							}

							if (bProcess)
							{
								// The label's first alignment argument follows the major tick
								// alignment, with Near used when there is no tick style.
								Alignment labelValign = Alignment.Near;
								if (currAxis.m_majorTickStyle != null)
								{
									labelValign = currAxis.m_majorTickStyle.m_enumAlignment;
								}

								list_YAxisTickLabels.Add(new StaticRenderHelper.TextDrawObject(
									tickEndPoint, null, strValue, tickEndPoint,
									drawFont, axisLabelsColor,
									labelValign, Alignment.Center,
									currAxis.m_dLabelsAngle,
									ref rectLabel));
							}
						}

						// Move to the next tick's point pair.
						iTickPt += 2;
						
					}


					// Detect minor tick coords.. wider data range for minor ticks calculation
					PointFloat[] minorTickCoordsXY = null;
					// Minor positions are needed only for a visible minor grid or minor ticks, and
					// only when custom ticks are off; logarithmic axes also pass the tick values
					// and log base.
					if (((currAxis.m_minorGrid != null) && (currAxis.m_minorGrid.m_bVisible)) || ((currAxis.m_minorTickStyle != null) && (currAxis.m_minorTickStyle.m_bVisible)))
					{
						if (!currAxis.m_bCustomTicksEnabled)
						{
							if (bIsLogAxis == false)
								minorTickCoordsXY = CalcMinorTickCoords(tickCoordsXY, false, currAxis.m_iMinorDivCount, minorTickStart, minorTickEnd, top, top + fHeight, currAxis.m_bReversed);
							else
								minorTickCoordsXY = CalcMinorTickCoordsLog(tickCoordsXY, tickCoordsY, false, currAxis.m_iMinorDivCount, minorTickStart, minorTickEnd, top, top + fHeight, currAxis.m_bReversed, currAxis.m_dLogBase, currAxis);
						}
					}

					// tickCount counts points, not ticks, so more than 2 means at least two ticks.
					// The strip code relies on that to read the second tick value and point index
					// 2.
					int tickCount = tickCoordsXY.Length;

					if ((bRecreateGridStripsIfNeeded) && (tickCount > 2))
					{
						if ((axisGridStrip == XYAxisGridStrips.Both) || (axisGridStrip == XYAxisGridStrips.Y))
						{
							// stacked and segmented layouts draw strips for every axis, others only for the grid axis
							bool bStripsForThisAxis = (axLayoutType == YAxesLayout.Stacked)
								|| (axLayoutType == YAxesLayout.Segmented)
								|| (axisIndex == iYGridAxisIndex);

							if (bStripsForThisAxis)
							{
								int strip = 0;
								// A reference tick that is NaN or zero is replaced by successive
								// tick values until it becomes nonzero.
								while ((double.IsNaN(currAxis.m_dClosestTickToZero) || (currAxis.m_dClosestTickToZero == 0)) && strip < tickCount)
									currAxis.m_dClosestTickToZero = tickCoordsY[strip++];

								// One strip period is two tick intervals, e.g. ticks 0, 10, 20
								// give 20.
								double step = (tickCoordsY[1] - tickCoordsY[0]) * 2;

								float diff = 0;
								// The phase is compared with the stored reference tick: ticks 10,
								// 20, 30 with reference 20 give |10 - 0| = 10 > 20 / 8, so strips
								// shift by one tick spacing and the reference becomes the second
								// tick. Otherwise strips start at the first tick.
								if ((step / 8) < Math.Abs(Math.Abs(tickCoordsY[0] % step) - Math.Abs(currAxis.m_dClosestTickToZero % step)))
								{
									// Point index 2 is the second tick's start, so diff is one
									// tick spacing in pixels; a spacing under 0.1 falls back to
									// the first pair's distance.
									diff = Math.Abs(tickCoordsXY[2].Y - tickCoordsXY[0].Y);

									if (diff < 0.1)
									{
										diff = Math.Abs(tickCoordsXY[1].Y - tickCoordsXY[0].Y);
									}
									currAxis.m_dClosestTickToZero = tickCoordsY[1];
								}
								else
								{
									currAxis.m_dClosestTickToZero = tickCoordsY[0];
								}

								RectangleF step2Rect;

								step2Rect = new System.Drawing.RectangleF();
								// The layout's fill area is taken as a base, then X, Y and width
								// are set to the graph area; the height comes from tick spacing
								// below.
								if (axisLayout != null)
									step2Rect = axisLayout.m_rectYGridStripFillArea;
								
								step2Rect.X = m_iGraphAreaLeft;
								step2Rect.Y = m_iGraphAreaTop;
								step2Rect.Width = this.m_iWidth - m_iGraphAreaRightMargin - m_iGraphAreaLeft;

								int index = 0;
								float maxtickCoord = 0.0f;
								float herez;
								currAxis.GetGraphSegmentTopAndHeight(out herez, out fHeight);
								// rectArea is the axis segment across the graph width and is used
								// as the scissor, so strips beyond the last tick are clipped.
								RectangleF rectArea = new RectangleF(m_iGraphAreaLeft, herez,
									this.m_iWidth - m_iGraphAreaLeft - m_iGraphAreaRightMargin, fHeight);

								// The list is cleared per axis so the buffer holds only this
								// axis's strips.
								m_lisViewPolarAxisGridStrips.Clear();

								// A reversed axis has Y growing with value. Strips are placed at
								// every fourth point (every second tick), then continue two
								// heights at a time past the last tick until they reach the
								// segment bottom.
								if (currAxis.m_bReversed)
								{
									step2Rect.Height = tickCoordsXY[2].Y - tickCoordsXY[0].Y;
									step2Rect.Y = tickCoordsXY[0].Y - diff;
									maxtickCoord = herez + fHeight;

									while (step2Rect.Y < maxtickCoord)
									{										
										if (index < tickCount)
											step2Rect.Y = tickCoordsXY[index].Y - diff - step2Rect.Height;
										else
											step2Rect.Y += step2Rect.Height * 2;

										m_lisViewPolarAxisGridStrips.Add(step2Rect);
										index += 4;
									}
								}
								else
								{
									// On a normal axis Y shrinks as values grow, so strips step
									// upward until they pass the segment top.
									step2Rect.Y = tickCoordsXY[0].Y - diff;
									step2Rect.Height = tickCoordsXY[0].Y - tickCoordsXY[2].Y;
									while (herez < (step2Rect.Y))
									{
										if (index < tickCount)
											step2Rect.Y = tickCoordsXY[index].Y - diff;
										else
											step2Rect.Y -= step2Rect.Height * 2;

										m_lisViewPolarAxisGridStrips.Add(step2Rect);
										index += 4;
									}
								}

								if (m_lisViewPolarAxisGridStrips.Count > 0)
								{
									// push stenciling
									RectangleF oldscissorRect = m_rd.GetScissorRect();
									// The scissor is saved, limited to the segment for the strip
									// draw, then restored.
									m_rd.SetScissorRect(rectArea);
									m_rd.DrawBuffer(m_rd.CreateRectangles(m_lisViewPolarAxisGridStrips.ToArray(), currAxis.m_colorGrid, currAxis.m_colorGrid, Direction.None, 0f, currAxis.m_colorGrid));
									// pop stenciling
									m_rd.SetScissorRect(oldscissorRect);
								}
							}
						}
					}

					PointFloat[] clippedTickCoordsXY = null;
					if (bRecreateGridStripsIfNeeded)
					{
						// Build lines to be drawn
						if (((currAxis.m_minorGrid != null) && (currAxis.m_minorGrid.m_bVisible)) && !(currAxis.m_bCustomTicksEnabled))
						{
							if ((currAxis.m_arrayLinesMinorTicks) == null)
							{
								LineStyle lineStyle = new LineStyle((IChartNode)null);
								lineStyle.m_enumAntiAliasing = LineAntialias.None;
								lineStyle.m_color = currAxis.m_minorGrid.m_color;
								lineStyle.m_enumPattern = LinePattern.Solid;
								lineStyle.m_iPatternScale = 1;
								lineStyle.m_fWidth = 1f;
								currAxis.m_arrayLinesMinorTicks = m_rd.CreateLineList(CreateGridLineCoords(minorTickCoordsXY, false, currAxis.m_minorGrid), true, lineStyle, true, false);
							}

							m_rd.DrawBuffer(currAxis.m_arrayLinesMinorTicks);
						}

						if ((currAxis.m_majorGrid != null) && (currAxis.m_majorGrid.m_bVisible))
						{
							
							if ((currAxis.m_arrayLinesMajorTicks == null))
							{
								LineStyle lineStyle = new LineStyle((IChartNode)null);
								lineStyle.m_enumAntiAliasing = LineAntialias.None;
								lineStyle.m_color = currAxis.m_majorGrid.m_color;
								lineStyle.m_enumPattern = LinePattern.Solid;
								lineStyle.m_iPatternScale = 1;
								lineStyle.m_fWidth = 1f;
								// Grid lines use tick points clipped to the segment, and the
								// clipped array is kept for the major tick lines.
								clippedTickCoordsXY = ClipCoordsToRange(tickCoordsXY, top, (top + fHeight));
								currAxis.m_arrayLinesMajorTicks = m_rd.CreateLineList(CreateGridLineCoords(clippedTickCoordsXY, false, currAxis.m_majorGrid), true, lineStyle, true, false);
							}

							m_rd.DrawBuffer(currAxis.m_arrayLinesMajorTicks);
						}
					}
					
					if (bDrawLabels)
					{
						RectangleF step2Rect;
						// For left alignment axisX moves to the body's right edge and for center
						// to its middle; the body rectangle starts back at the left edge, and the
						// nib aligns to the right edge, middle or left edge.
						int axisX = customAxisX;
						float nibX = 0f;

						step2Rect = new System.Drawing.RectangleF();
						if (currAxis.m_enumAlignment == AlignmentHorizontal.Left)
						{
							axisX += (int)currAxis.m_dAxisThickness;
							step2Rect.X = axisX - (int)currAxis.m_dAxisThickness;
							nibX = axisX - currAxis.m_scaleNib.m_size.m_fWidth;
						}
						else if (currAxis.m_enumAlignment == AlignmentHorizontal.Center)
						{
							axisX += (int)currAxis.m_dAxisThickness / 2;
							step2Rect.X = axisX - (float)currAxis.m_dAxisThickness / 2f;
							nibX = axisX - currAxis.m_scaleNib.m_size.m_fWidth / 2f;
						}
						else if (currAxis.m_enumAlignment == AlignmentHorizontal.Right)
						{
							step2Rect.X = axisX;
							nibX = axisX;
						}
						step2Rect.Width = (float)currAxis.m_dAxisThickness;

						// The body starts half a pixel above the segment top and spans its height.
						step2Rect.Y = top - 0.5f;
						step2Rect.Height = fHeight;

						currAxis.m_rectGraphs = step2Rect;

						// The palette check is recomputed for this axis alone.
						bValueRangePaletteInUse = currAxis.m_bUsePalette && currAxis.m_paletteSource != null && currAxis.m_paletteSource.m_palette != null && currAxis.m_paletteSource.m_palette.m_listSteps.Count > 0 && currAxis.m_paletteSource != null;

						if (bValueRangePaletteInUse == true)
						{
							// The effect uses the largest step count from the pre-scan. If none is
							// returned, continue skips the body, ticks, nibs, title, units and
							// mini scale of this axis.
							m_rd.m_currentEffect = m_rd.GetEffect(Direct3D9DeviceWrapper.RenderSetting.BandFillEffect, new int[1] { iValueRangePaletteRenderingCount });
							if (m_rd.m_currentEffect == null)
								continue;
							m_rd.m_currentEffect.Technique = "BandFill";
							m_rd.m_currentEffect.Begin();
							// Palette parameters are set between Begin and BeginPass so the body
							// fill below is shaded by the palette.
							SetBandFillPaletteParameters(currAxis, currAxis.m_paletteSource.m_palette);
							m_rd.m_currentEffect.BeginPass(0);
						}

						m_rd.FillRectangle(step2Rect, currAxis.m_axisColor);

						// A hovered or dragged body that allows scrolling gets a one-pixel inset
						// fill blended 50 toward white, or toward the blink color, which also
						// advances m_drawStepper.
						if (currAxis.m_mouseOverPart == Axes.AxisXYBase.MouseOverPart.AxisBody || currAxis.m_dragPart == Axes.AxisXYBase.DragPart.AxisBody)
						{
							if (currAxis.m_bAllowMouseScrolling)
							{
								if (currAxis.m_mouseHighlight == MouseOverHighlight.Simple)
								{
									m_rd.FillRectangle(new System.Drawing.RectangleF(step2Rect.X + 1, step2Rect.Y + 1, step2Rect.Width - 2, step2Rect.Height - 2),
										ChartTools.CalcGradient(currAxis.m_axisColor, Color.White, 50));
								}
								else if (currAxis.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									m_drawStepper++;
									m_rd.FillRectangle(new System.Drawing.RectangleF(step2Rect.X + 1, step2Rect.Y + 1, step2Rect.Width - 2, step2Rect.Height - 2),
										ChartTools.CalcGradient(currAxis.m_axisColor, BlinkColor, 50));
								}
							}
						}

						if (bValueRangePaletteInUse == true)
						{
							m_rd.m_currentEffect.EndPass();
							m_rd.m_currentEffect.End();
						}
					
						// Minor tick lines come from the minor positions clipped to the segment
						// and are cached once built.
						if ((currAxis.m_minorTickStyle != null) && (minorTickCoordsXY != null) && (minorTickCoordsXY.Length > 0) && currAxis.m_minorTickStyle.m_bVisible && !(currAxis.m_bCustomTicksEnabled))
						{							
							if ((currAxis.m_arrayAxisLineMinorTicks) == null)
							{
								LineStyle lineStyle = new LineStyle((IChartNode)null);
								lineStyle.m_enumAntiAliasing = LineAntialias.None;
								lineStyle.m_color = currAxis.m_minorTickStyle.m_color;
								lineStyle.m_enumPattern = LinePattern.Solid;
								lineStyle.m_iPatternScale = 1;
								lineStyle.m_fWidth = 1f;
								PointFloat[] minorTickLines = ClipCoordsToRange(minorTickCoordsXY, top, (top + fHeight));
								currAxis.m_arrayAxisLineMinorTicks = m_rd.CreateLineList(minorTickLines, true, lineStyle, true, false);
							}

							m_rd.DrawBuffer(currAxis.m_arrayAxisLineMinorTicks);
						}

						// Major tick lines reuse the clipped points from the grid step when those
						// were made during this call.
						if ((currAxis.m_majorTickStyle != null) && (tickCoordsXY != null) && (tickCount > 0) && currAxis.m_majorTickStyle.m_bVisible)
						{
							if ((currAxis.m_arrayAxisLineMajorTicks == null))
							{
								LineStyle lineStyle = new LineStyle((IChartNode)null);
								lineStyle.m_enumAntiAliasing = LineAntialias.None;
								lineStyle.m_color = currAxis.m_majorTickStyle.m_color;
								lineStyle.m_enumPattern = LinePattern.Solid;
								lineStyle.m_iPatternScale = 1;
								lineStyle.m_fWidth = 1f;
								if (clippedTickCoordsXY == null)
									clippedTickCoordsXY = ClipCoordsToRange(tickCoordsXY, top, (top + fHeight));
								currAxis.m_arrayAxisLineMajorTicks = m_rd.CreateLineList(clippedTickCoordsXY, true, lineStyle, true, false);
							}

							m_rd.DrawBuffer(currAxis.m_arrayAxisLineMajorTicks);
						}

						if (bDrawNibs == true)
						{
							// One nib rectangle sits at the segment top and one at its bottom,
							// each the nib's size.
							System.Drawing.RectangleF rectNib = new System.Drawing.RectangleF(nibX, top - 0.5F,
								currAxis.m_scaleNib.m_size.Width, currAxis.m_scaleNib.m_size.Height);
							System.Drawing.RectangleF rectNib2 = new System.Drawing.RectangleF(nibX, top - 0.5F + fHeight - currAxis.m_scaleNib.m_size.Height,
								currAxis.m_scaleNib.m_size.Width, currAxis.m_scaleNib.m_size.Height);

							// set nib rectangle for zooming purposes
							if (currAxis.m_bReversed == false)
								currAxis.m_rectNib2 = rectNib;
							else
								currAxis.m_rectNib2 = rectNib2;

							// Draw nib
							m_rd.FillRectangle(currAxis.m_rectNib2, currAxis.m_scaleNib.m_color);

							// Each nib is an outer fill plus a one-pixel inset fill blended 50
							// toward black, or toward white or the blink color while that nib is
							// hovered or dragged.
							Color color1 = ChartTools.CalcGradient(currAxis.m_scaleNib.m_color, Color.Black, 50);
							if (currAxis.m_mouseOverPart == Axes.AxisXYBase.MouseOverPart.Nib2 || currAxis.m_dragPart == Axes.AxisXYBase.DragPart.Nib2)
							{
								if (currAxis.m_mouseHighlight == MouseOverHighlight.Simple)
								{
									color1 = ChartTools.CalcGradient(currAxis.m_scaleNib.m_color, Color.White, 50);
								}
								else if (currAxis.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									m_drawStepper++;
									color1 = ChartTools.CalcGradient(currAxis.m_scaleNib.m_color, BlinkColor, 50);
								}
							}
							m_rd.FillRectangle(new System.Drawing.RectangleF(currAxis.m_rectNib2.X + 1, currAxis.m_rectNib2.Y + 1, currAxis.m_rectNib2.Width - 2, currAxis.m_rectNib2.Height - 2), color1);

							// Secondary nib at the other end of axis
							if (currAxis.m_bReversed == false)
								currAxis.m_rectNib1 = rectNib2;
							else
								currAxis.m_rectNib1 = rectNib;

							// Draw nib
							m_rd.FillRectangle(currAxis.m_rectNib1, currAxis.m_scaleNib.m_color);

							color1 = ChartTools.CalcGradient(currAxis.m_scaleNib.m_color, Color.Black, 50);
							if (currAxis.m_mouseOverPart == Axes.AxisXYBase.MouseOverPart.Nib1 || currAxis.m_dragPart == Axes.AxisXYBase.DragPart.Nib1)
							{
								if (currAxis.m_mouseHighlight == MouseOverHighlight.Simple)
								{
									color1 = ChartTools.CalcGradient(currAxis.m_scaleNib.m_color, Color.White, 50);
								}
								else if (currAxis.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									m_drawStepper++;
									color1 = ChartTools.CalcGradient(currAxis.m_scaleNib.m_color, BlinkColor, 50);
								}
							}
							m_rd.FillRectangle(new System.Drawing.RectangleF(currAxis.m_rectNib1.X + 1, currAxis.m_rectNib1.Y + 1, currAxis.m_rectNib1.Width - 2, currAxis.m_rectNib1.Height - 2), color1);
						}

						if (currAxis.m_title != null)
							currAxis.m_title.m_rectDraw = System.Drawing.Rectangle.Empty;
						if (currAxis.m_title != null && currAxis.m_title.m_bVisible)
						{
							int x1 = customAxisX;
							int distance = currAxis.m_title.m_iDistanceFromAxis;
							// add offsets if autoplacement is on
							if (bYAxisTitleAutoplacement)
							{
								// find out max needed width for axis label and remaining 
								// Y- axis items: start x for title						
								YAxisTitleAlignmentHorizontal hAlign = currAxis.m_title.m_enumHorizAlign;
								int majorTickLen = 0;
								if (currAxis.m_majorTickStyle != null)
								{
									majorTickLen = currAxis.m_majorTickStyle.m_iLineLength;
								}
								// The autoplacement offset is max(thickness, tick length) + gap +
								// title offset, plus gap and widest label when labels show, e.g.
								// 6, 5, 4, 2, 40: 12 + 44 = 56. A Left title moves right 56 and a
								// Right title moves left 56 - 4 = 52.
								int offset = Math.Max((int)currAxis.m_dAxisThickness, majorTickLen) + currAxis.m_iLabelTickGap + (int)currAxis.m_dTitleOffset;
								if (currAxis.m_bLabelsVisible)
									offset += currAxis.m_iLabelTickGap + (int)currAxis.m_fLabelsMaxWidth;
								if (hAlign == YAxisTitleAlignmentHorizontal.Left)
								{
									x1 += offset;
								}
								else if (hAlign == YAxisTitleAlignmentHorizontal.Right)
								{
									x1 -= offset - currAxis.m_iLabelTickGap;
								}
								// The distance is zeroed during title creation and restored
								// afterwards, so the computed offset replaces it.
								currAxis.m_title.m_iDistanceFromAxis = 0;

							}
							StaticRenderHelper.TextDrawObject tCandidate;
							// The call adds the title to both text lists by reference and returns
							// the created object.
							tCandidate = CreateYAxisTitleText(currAxis, currAxis.m_title, x1, top, top + fHeight, ref list_YAxisTitles, ref list_YAxisTitleHitTestObjects);

							currAxis.m_title.m_iDistanceFromAxis = distance;
							// Reload text sizes if font has changed
							if (currAxis.m_title.m_font.m_fontWinforms == null)
								currAxis.m_title.m_font.CreateWinformsFont();

							PointFloat center = CalcTextCenter(tCandidate,
								new FontMeasurer(m_rd.MeasureText));

							// The text size is measured only while empty and is then cached on the
							// title.
							if (currAxis.m_title.m_rectTextSize == System.Drawing.Rectangle.Empty)
								currAxis.m_title.m_rectTextSize = m_rd.MeasureText(currAxis.m_title.m_strTitleText, currAxis.m_title.m_font.m_fontWinforms);

							// The rectangle is centred on the computed text centre, and its
							// truncated integer copy becomes the title's draw bounds.
							System.Drawing.RectangleF textRect = new System.Drawing.RectangleF(
								center.X - currAxis.m_title.m_rectTextSize.Width / 2,
								center.Y - currAxis.m_title.m_rectTextSize.Height / 2,
								currAxis.m_title.m_rectTextSize.Width,
								currAxis.m_title.m_rectTextSize.Height);

							currAxis.m_title.m_rectDraw = new System.Drawing.Rectangle
								(
								new System.Drawing.Point((int)textRect.Location.X, (int)textRect.Location.Y),
								new System.Drawing.Size((int)textRect.Size.Width, (int)textRect.Size.Height)
								);
							currAxis.m_title.UpdateBounds();														

							DrawTitleBackground(textRect, new PointFloat(0.5f,0.5f),
								currAxis.m_title.m_fill, false, System.Drawing.RectangleF.Empty, currAxis.m_title.m_dAngle,
								currAxis.m_title.m_border.m_style, currAxis.m_title.m_border.m_fWidth, currAxis.m_title.m_border.m_color1,
								currAxis.m_title.m_border.m_color2, false);

							// A title under the mouse with highlighting on gets the highlight
							// color on the created object.
							if ((currAxis.m_title == m_viewXY.m_mouseOverInfo.Item) && (currAxis.m_title.m_mouseHighlight != MouseOverHighlight.None))
							{
								tCandidate.m_color = GetMouseHighlightColor(currAxis.m_title);
							}
						}


						///
						/// Units
						///
						if (currAxis.m_units != null)
							currAxis.m_units.m_rectDraw = System.Drawing.Rectangle.Empty;
						// Units follow the same placement steps as the title, using the units
						// offset.
						if (currAxis.m_units != null && currAxis.m_units.m_bVisible)
						{
							int x1 = customAxisX;
							int distance = currAxis.m_units.m_iDistanceFromAxis;
							// add offsets if autoplacement is on
							if (bYAxisTitleAutoplacement)
							{
								// find out max needed width for axis label and remaining 
								// Y- axis items: start x for title						
								YAxisTitleAlignmentHorizontal hAlign = currAxis.m_units.m_enumHorizAlign;
								int majorTickLen = 0;
								if (currAxis.m_majorTickStyle != null)
								{
									majorTickLen = currAxis.m_majorTickStyle.m_iLineLength;
								}
								int offset = Math.Max((int)currAxis.m_dAxisThickness, majorTickLen) + currAxis.m_iLabelTickGap + (int)currAxis.m_dUnitsOffset;
								if (currAxis.m_bLabelsVisible)
									offset += currAxis.m_iLabelTickGap + (int)currAxis.m_fLabelsMaxWidth;
								if (hAlign == YAxisTitleAlignmentHorizontal.Left)
								{
									x1 += offset;
								}
								else if (hAlign == YAxisTitleAlignmentHorizontal.Right)
								{
									x1 -= offset - currAxis.m_iLabelTickGap;
								}
								currAxis.m_units.m_iDistanceFromAxis = 0;

							}
							StaticRenderHelper.TextDrawObject tCandidate;
							tCandidate = CreateYAxisTitleText(currAxis, currAxis.m_units, x1, top, top + fHeight, ref list_YAxisTitles, ref list_YAxisTitleHitTestObjects);

							currAxis.m_units.m_iDistanceFromAxis = distance;
							// Reload text sizes if font has changed
							if (currAxis.m_units.m_font.m_fontWinforms == null)
								currAxis.m_units.m_font.CreateWinformsFont();

							if (currAxis.m_units.m_rectTextSize == System.Drawing.Rectangle.Empty)
								currAxis.m_units.m_rectTextSize = m_rd.MeasureText(currAxis.m_units.m_strTitleText, currAxis.m_units.m_font.m_fontWinforms);
							
							PointFloat unitsCenter = CalcTextCenter(tCandidate,
								new FontMeasurer(m_rd.MeasureText));
							System.Drawing.RectangleF unitTextRect = new System.Drawing.RectangleF(
								unitsCenter.X - currAxis.m_units.m_rectTextSize.Width / 2,
								unitsCenter.Y - currAxis.m_units.m_rectTextSize.Height / 2,
								currAxis.m_units.m_rectTextSize.Width,
								currAxis.m_units.m_rectTextSize.Height);

							currAxis.m_units.m_rectDraw = new System.Drawing.Rectangle
								(
								new System.Drawing.Point((int)unitTextRect.Location.X, (int)unitTextRect.Location.Y),
								new System.Drawing.Size((int)unitTextRect.Size.Width, (int)unitTextRect.Size.Height)
								);
							currAxis.m_units.UpdateBounds();

							DrawTitleBackground(unitTextRect, new PointFloat(0.5f,0.5f),
								currAxis.m_units.m_fill, false, System.Drawing.RectangleF.Empty, currAxis.m_units.m_dAngle,
								currAxis.m_units.m_border.m_style, currAxis.m_units.m_border.m_fWidth, currAxis.m_units.m_border.m_color1,
								currAxis.m_units.m_border.m_color2, false);

							if ((currAxis.m_units == m_viewXY.m_mouseOverInfo.Item) && (currAxis.m_units.m_mouseHighlight != MouseOverHighlight.None))
							{
								tCandidate.m_color = GetMouseHighlightColor(currAxis.m_units);
							}
						}
					}
				}
				
				if (currAxis.m_miniScale != null)
				{
					if (bDrawLabels && (currAxis.m_miniScale.m_bVisible))
					{
						// The scissor is cleared so the mini scale can draw outside the graph
						// area, and restored afterwards.
						System.Drawing.RectangleF oldscissorRect = m_rd.GetScissorRect();

						m_rd.SetScissorRect(System.Drawing.Rectangle.Empty);


						int pos = 0;
						int currPos = 0;
						int newX = 0, newY = 0;

						// In layered layout, pos counts other axes whose mini scale has the same
						// alignment, and currPos is this axis's list index; other layouts keep
						// both 0, so there is no shift.
						if (axLayoutType == YAxesLayout.Layered)
						{

							for (int i = 0; i < m_viewXY.m_listYAxes.Count; i++)
							{
								if (m_viewXY.m_listYAxes[i] != currAxis)
								{
									if (m_viewXY.m_listYAxes[i].m_miniScale.m_enumHorizAlign == currAxis.m_miniScale.m_enumHorizAlign &&
										m_viewXY.m_listYAxes[i].m_miniScale.m_enumVertAlign == currAxis.m_miniScale.m_enumVertAlign)
									{
										pos++;
									}
								}
								else
								{
									currPos = i;
								}
							}
						}
						newX = 0;
						newY = 0;
						if (pos > 0)
						{
							if (currAxis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Left)
							{
								// With preferred width 30, pos 2 and currPos 1: Left gives 60,
								// Center gives -90 + 60 + 30 = 0 and Right gives 60 - 120 = -60.
								newX = currPos * currAxis.m_miniScale.m_preferredSize.Width * 2;
							}
							else if (currAxis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Center)
							{
								newX = -(pos + 1) * (currAxis.m_miniScale.m_preferredSize.Width * 2) / 2 + currPos * currAxis.m_miniScale.m_preferredSize.Width * 2 + currAxis.m_miniScale.m_preferredSize.Width;
							}
							else if (currAxis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Right)
							{
								newX = currPos * currAxis.m_miniScale.m_preferredSize.Width * 2 - pos * (currAxis.m_miniScale.m_preferredSize.Width * 2);
							}
						}
						// RenderMiniScale adds its palette labels to the shared list drawn after
						// the loop.
						RenderMiniScale(currAxis, top, top + fHeight, newX, newY, ref list_YAxisValueRangePaletteLabels);
						m_rd.SetScissorRect(oldscissorRect);
					}
				}
			}

			
			// add texts
			m_rd.DrawTexts(list_YAxisTickLabels);
			// All three text lists go to the auto label locator after drawing.
			m_viewXY.m_autoLabelLocator.AddLabels(list_YAxisTickLabels);
			m_viewXY.m_autoLabelLocator.AddLabels(list_YAxisValueRangePaletteLabels);
			m_viewXY.m_autoLabelLocator.AddLabels(list_YAxisTitles);
			// draw axis titles into view
			{
				// push stenciling
				RectangleF oldscissorRect = m_rd.GetScissorRect();
				m_rd.SetScissorRect(System.Drawing.RectangleF.Empty);

				if (list_YAxisValueRangePaletteLabels.Count > 0)
				{
					m_rd.DrawTexts(list_YAxisValueRangePaletteLabels);					
				}
				
				if (m_viewXY.m_listLabelHitTestObjects != null)
				{
					// The view's label hit-test list is rebuilt on each call from this pass's
					// title and units objects.
					m_viewXY.m_listLabelHitTestObjects.Clear();
				}

				if (list_YAxisTitles.Count > 0)
				{
					m_rd.DrawTexts(list_YAxisTitles);
				}
				if (0 < list_YAxisTitleHitTestObjects.Count)
				{
					m_viewXY.m_listLabelHitTestObjects.AddRange(list_YAxisTitleHitTestObjects);
				}


				// pop stenciling
				m_rd.SetScissorRect(oldscissorRect);
			}
			
		}

	}

}
