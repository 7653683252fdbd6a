/*
 * Draws the Y axes of the XY view onto the GDI plotter, in up to two passes chosen by the flags:
 * bDraw paints grid strips and grid lines, and bDrawAxisElements paints axis lines, ticks, labels,
 * titles, units and mini scales. For each visible axis it places the axis horizontally, picks tick
 * values (custom, cached or freshly computed), and builds one vertex pair per tick. That pair
 * array feeds strips, grid lines and tick marks. Text is queued in three batches and drawn after
 * every axis is done, so it lands above the lines. Several results are written back onto each axis
 * and reused by later calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Interop;
using System.Xml.Serialization;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using Arction.RenderingDefinitions;
using VERTICES = Arction.RenderingDefinitions.PointFloat;
namespace Arction.Wpf.Charting 
{
	#region LightningChart
	/// <summary>
	/// LightningChartUltimate control for WPF.
	/// </summary>
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IDisposable
	{
		#region Methods

		#region Calculate
		
		/// <summary>
		/// Draws the Y axes: grid strips, grids, axis lines, ticks, labels, titles, units and mini scales.
		/// </summary>
		/// <param name="bDrawAxisElements">Draw axis line, ticks, labels, titles, units and mini scales.</param>
		/// <param name="bDraw">Draw grid strips and grids.</param>
		private void m_DrawAxisMajorMinorGrids(bool bDrawAxisElements, bool bDraw)
		{
			// Without a plotter, a view or an axis list there is nothing to draw into or from.
			if (m_gdi == null || m_viewXY == null || m_viewXY.m_listYAxes == null)
			{
				
				return;
			}
		
			try
			{
				string str;
				int axisCount = (m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0);

				// An empty axis list ends the call before any drawing state is touched.
				if (axisCount <= 0)
					return;

				//Calculate the area of graph (clip region)
				int iGraphSegmentHeight = m_iHeight - m_viewXY.m_iMarginBottom - m_viewXY.m_iMarginTop;
				// When the top and bottom margins together exceed the control height, no plot area
				// remains and nothing is drawn.
				if (iGraphSegmentHeight < 0)
				{
					return;
				}

				string strFormatString;
				string strTimeFormatCode;
				string strAxisJustificationCode = "";
				// Tick geometry is reused across axes and recomputed per axis. xAlign..xAlign2
				// span a major tick, xMinorAlign..xMinorAlign2 span a minor tick, and xTickMetric
				// is the label anchor x.
				int tickSize = 0;
				int tickSize2 = 0;
				int xAlign = 0;
				int xAlign2 = 0;
				int xMinorAlign = 0;
				int xMinorAlign2 = 0;
				int xTickMetric = 0;
				
				int iXPos;
				bool[] arrTickJustif = null;
				double[] arrTickMetric = null;
				
				int[] arrTickOrientation = null;
				double customTickStyleLenF = 0;

				// Labels, titles/units and mini-scale texts are collected here and drawn in one
				// batch each at the end.
				List<BatchTextDrawItem> listDrawItemsLabels = new List<BatchTextDrawItem>();
				List<BatchTextDrawItem> listDrawItemsTitle = new List<BatchTextDrawItem>();
				List<BatchTextDrawItem> listDrawItemsMiniScales = new List<BatchTextDrawItem>();

				//VALUERANGE PALETTE
				int maxPaletteSteps = 0;
				// Palette pass: for every axis that uses a palette with at least one step, the
				// calculated step values are brought up to date and the largest step count is
				// recorded.
				bool bCalculatedPaletteStepValues = false;
				IList<Axes.AxisY> allYaxes = m_viewXY.m_listYAxes;
				if (allYaxes == null)
				{
					allYaxes = new Axes.AxisY[0];
				}
				foreach (Axes.AxisY axisY in allYaxes)
				{
					if (axisY.m_bUsePalette && axisY.m_advancedColorBands != null && axisY.m_advancedColorBands.m_palette != null && (axisY.m_advancedColorBands.m_palette.m_listSteps != null ? axisY.m_advancedColorBands.m_palette.m_listSteps.Count : 0) > 0)
					{
						ValueRangePalette palette = axisY.m_advancedColorBands.m_palette;

						#region update

						// Cached step values are rebuilt whenever their count no longer matches
						// the step list, for example 5 steps but only 4 cached values.
						if (palette.m_listSteps.Count != palette.m_listArrayCalculatedValuesForSteps.Count)
						{
							palette.m_OnListStepsModified();
						}

						#endregion


						if (maxPaletteSteps < palette.m_listArrayCalculatedValuesForSteps.Count)
						{
							maxPaletteSteps = palette.m_listArrayCalculatedValuesForSteps.Count;
						}
						bCalculatedPaletteStepValues = true;
					}
				}


				// These defaults apply when the view has no axis layout object.
				XYAxisGridStrips gridStrips = XYAxisGridStrips.None;
				YAxisAutoPlacement yAxisAutoPlacement = YAxisAutoPlacement.Off;
				YAxesLayout yAxesLayout = YAxesLayout.Layered;

				int yGridAxisIndex = 0;
				bool bYAxisTitleAutoplacement = false;

				if (m_viewXY.m_axisLayout != null)
				{
					gridStrips = m_viewXY.m_axisLayout.m_axisGridStrips;
					yAxisAutoPlacement = m_viewXY.m_axisLayout.m_YAxisAutoPlacement;
					yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
					// In layered layout, only the axis at this index paints Y grid strips (see the
					// strip condition below).
					yGridAxisIndex = m_viewXY.m_axisLayout.m_iYGridAxisIndex;
					bYAxisTitleAutoplacement = m_viewXY.m_axisLayout.m_bYAxisTitleAutoplacement;
				}

				Axes.AxisY yAxis;
				VERTICES[] arrayVerticesGridMajorStrip;
				double[] arrayValues;
				float top, height;
				int arrSize;

				double valueWithNot0;

				System.Drawing.RectangleF rectClipWithoutMargins;

				// The loop walks m_arrayYAxes up to m_iYAxesCount, not the list counted above.
				for (int axisIndex = 0; axisIndex < m_iYAxesCount; axisIndex++)
				{
					yAxis = m_arrayYAxes[axisIndex];

					// Hidden axes are skipped. In the grid pass, an axis whose major grid is
					// hidden is also skipped when strips do not include Y, even if its minor grid
					// is visible.
					if (yAxis == null || yAxis.m_bVisible == false || (bDraw == true && yAxis.m_majorGrid != null && yAxis.m_majorGrid.m_bVisible == false && (gridStrips == XYAxisGridStrips.None || gridStrips == XYAxisGridStrips.X)))
						continue;
					
					// Label text arrays and layout are created lazily the first time they are
					// missing.
					if (yAxis.m_arrayLabelTexts == null || yAxis.m_labelLayout == null)
					{
						yAxis.m_InitTextAlignment(m_viewXY);
					}
					// Format codes start from the axis settings and may be replaced by ref in
					// GetAxisTickValues below.
					strTimeFormatCode = yAxis.m_strLabelsTimeFormat;
					strFormatString = yAxis.m_strLabelsNumberFormat;
					tickSize = 0;
					tickSize2 = 0;
		
					System.Drawing.Color fontColors = yAxis.m_labelsFontColor;

					// The GDI+ font is cached on first use and reused afterwards.
					if (yAxis.m_labelsFont.m_fontWinforms == null)
					{
						yAxis.m_labelsFont.CacheGDIPlusFont();
					}
					Font font = yAxis.m_labelsFont.m_fontWinforms;
		
		
					VERTICES vLabel = new VERTICES();

					// Manual placement maps a percentage of the plot width. Example: width 1000,
					// left margin 50, right margin 30, offset 0 gives 50 at 0% and 50 + 920 = 970
					// at 100%. Automatic placement reads the precomputed position for this axis
					// index.
					if (yAxisAutoPlacement == YAxisAutoPlacement.Off)
					{
						iXPos = m_viewXY.m_iMarginLeft + MathRoutines.RoundToInt( yAxis.m_dPositionInPercents / 100.0 * (m_iWidth - m_viewXY.m_iMarginRight - m_viewXY.m_iMarginLeft) ) + yAxis.m_iPositionOffset;
					}
					else
					{
						iXPos = (int)m_arrayAutomaticAxisPosition[axisIndex];
					}

					// These shifts make iXPos the left edge of the axis line. Example: thickness 4
					// at 100 gives 96 for Left and 98 for Center. Integer division applies, so
					// thickness 5 shifts Center by 2.
					if (yAxis.m_enumAlignment == AlignmentHorizontal.Left)
					{
						iXPos -= (int)yAxis.m_dAxisThickness;
					}
					else if (yAxis.m_enumAlignment == AlignmentHorizontal.Center)
					{
						iXPos -= ((int)yAxis.m_dAxisThickness / 2);
					}
		
					
					arrayValues = null;
		
					if (yAxis.m_bCustomTicksEnabled)
					{
						// Custom ticks return their values together with per-tick justification,
						// length and orientation arrays. customTickStyleLenF receives the tick
						// length used for tickSize.
						arrayValues = yAxis.GetCustomTickValues(ref arrTickJustif, ref arrTickMetric, ref arrTickOrientation, bDraw, bDrawAxisElements, ref customTickStyleLenF);
					}
						
		
					if (yAxis.m_majorTickStyle != null)
					{
						if (yAxis.m_bCustomTicksEnabled == true)
						{
							tickSize = (int)customTickStyleLenF;
						}
						else
						{
							tickSize = yAxis.m_majorTickStyle.m_iLineLength;
						}
						
						// Near: the tick ends at the line's right edge and extends left, with the
						// label anchor a gap further left. Example: iXPos 96, thickness 4,
						// tickSize 6, gap 3 gives xAlign 94, xAlign2 100, xTickMetric 91.
						if (yAxis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
						{
							xAlign = iXPos - tickSize +(int)yAxis.m_dAxisThickness;
							xTickMetric = xAlign - (int)yAxis.m_fLabelTickGap;
		
							xAlign2 = xAlign + tickSize;
						}
						else if (yAxis.m_majorTickStyle.m_enumAlignment == Alignment.Far)
						{
							// Far: the tick starts at iXPos and extends right, with the label
							// anchor a gap past its end. Example: 96, 102 and anchor 105.
							xAlign = iXPos;
							xAlign2 = xAlign + tickSize;
		
							xTickMetric = xAlign2 + (int)yAxis.m_fLabelTickGap;
						}
						else
						{
							// Centre: the tick straddles the line's middle and the label anchor
							// sits at iXPos. Example: 96 - 3 + 2 gives 95..101.
							xAlign = iXPos - (tickSize/2) + (int)(yAxis.m_dAxisThickness/2);
							xAlign2 = xAlign + tickSize;
		
							xTickMetric = iXPos;
						}
					}
					else
					{
						// With no major tick style, tickSize stays 0, so the tick has no length
						// and labels anchor at the axis. The label location is shifted left by the
						// gap plus the label thickness.
						xAlign = iXPos;
						xAlign2 = xAlign + tickSize;
						xTickMetric = iXPos;
		
						if (yAxis.m_bLabelsVisible == true)
						{
							yAxis.m_arrXLocation.X -= ((float)yAxis.m_fLabelTickGap + yAxis.m_fThicknessLabelsDrawnSpecial);
						}
					}

					vLabel.X = xTickMetric;
					
					if (yAxis.m_minorTickStyle != null)
					{
						// Minor ticks use the same three alignment rules as major ticks but have
						// no label anchor.
						tickSize2 = yAxis.m_minorTickStyle.m_iLineLength;
						
						if (yAxis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
						{
							xMinorAlign = iXPos - tickSize2 + (int)yAxis.m_dAxisThickness;
							xMinorAlign2 = xMinorAlign + tickSize2;
						}
						else if (yAxis.m_minorTickStyle.m_enumAlignment == Alignment.Far)
						{
							xMinorAlign = iXPos;
							xMinorAlign2 = xMinorAlign + tickSize2;
						}
						else
						{
							xMinorAlign = iXPos - (tickSize2 / 2) + (int)(yAxis.m_dAxisThickness / 2);
							xMinorAlign2 = xMinorAlign + tickSize2;
						}
					}

					bool isLogplot = (yAxis.m_scaleType == ScaleType.Logarithmic);
					
					top = 0;
					height = 0;
					// Each axis may own its own vertical band (for example in stacked layouts).
					// All tick positions are computed inside top..top+height.
					yAxis.GetGraphSegmentTopAndHeight(out top, out height);

					// A band less than one pixel tall draws nothing for this axis.
					if (!(height < 1.0))
					{

						yAxis.m_labelsLinesPerLabel = yAxis.m_OnCalculateLabelsLinesPerLabel(false);

						// A negative special label thickness means it has not been set yet, so it
						// is seeded with the lines-per-label count.
						if(yAxis.m_fThicknessLabelsDrawnSpecial < 0f)
						{
							yAxis.m_fThicknessLabelsDrawnSpecial = yAxis.m_labelsLinesPerLabel;
						}

						#region Calculate Axis Values

						// Both branches replace arrayValues. Without cached m_pValues the values
						// are computed for this height. With them the cache is used, and its
						// format and justification codes are also adopted unless custom ticks are
						// on.
						if (yAxis.m_pValues == null)
						{
							arrayValues = yAxis.GetAxisTickValues(height, ref strFormatString, ref strTimeFormatCode, ref strAxisJustificationCode, TextMeasuring);
						}
						else
						{
							if (!yAxis.m_bCustomTicksEnabled)
							{
								arrayValues = yAxis.m_pValues;
								strTimeFormatCode = yAxis.m_pTimeFormatCodes;
								strFormatString = yAxis.m_pFormatCodes;
								strAxisJustificationCode = yAxis.m_pJustification;
							}
							
							arrayValues = yAxis.m_pValues;
						}

						#endregion

						// The chosen values and codes are stored on the axis together so they stay
						// consistent with each other.
						yAxis.m_arrayValuesForticks = arrayValues;
						yAxis.m_arrayStringFormatCodesForTicks = strFormatString;
						yAxis.m_arrayTimeFormatCodesForTicks = strTimeFormatCode;
						
						int arraySize;
						
						arraySize = 0;
						if (arrayValues != null)
						{
							arraySize = arrayValues.Length;
						}
						// Two vertices per tick: the start and end of the tick segment, both at
						// the tick's Y.
						arrSize = arraySize * 2;

						arrayVerticesGridMajorStrip = new VERTICES[arrSize];
						
						int iArrayVertexIndex = 0;
						
						rectClipWithoutMargins = System.Drawing.RectangleF.Empty;
		
						// Custom ticks without division reduction show every label, with no
						// overlap check.
						bool bCustomTicksLabelsFit = (yAxis.m_bCustomTicksEnabled && (!yAxis.m_bDivisionReduction));
		
						int labelHeight = 0;
						int labelSpacing = 0;
						// labelInterval thins ordinary labels to every n-th tick so they fit the
						// band height. labelSpacing is the minimum pixel gap used for custom tick
						// labels.
						int labelInterval = CalculateLabelInterval(yAxis, yAxis.m_dMinimum, yAxis.m_dMaximum, strFormatString, strTimeFormatCode, arrayValues, arraySize, font, TextMeasuring, height, ref labelHeight, ref labelSpacing);
						
						// Holds the Y of the last custom label shown. int.MaxValue means no label
						// has been shown yet.
						int lastEquivalentPosition = int.MaxValue;
						
						for (int yLabel = 0; yLabel < arraySize; yLabel++)
						{
							valueWithNot0 = arrayValues[yLabel];
		
							arrayVerticesGridMajorStrip[iArrayVertexIndex].Y = yAxis.OnCalculatePositionForValueAtAxis(valueWithNot0, top, height);

							if (yAxis.m_bCustomTicksEnabled == true )
							{
								if (yAxis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
								{
									// Custom tick lengths come from arrTickMetric. Near anchors at
									// xAlign2, Center centres on the midpoint, and Far anchors at
									// xAlign. Example: Center with 95..101 and length 4 gives
									// midpoint 98, so 96..100.
									arrayVerticesGridMajorStrip[iArrayVertexIndex].X = xAlign2 - (float)arrTickMetric[yLabel];
									arrayVerticesGridMajorStrip[iArrayVertexIndex + 1].X = xAlign2;

								}
								else if (yAxis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
								{
									float middlePoint = (xAlign2 + xAlign) / 2.0f;

									arrayVerticesGridMajorStrip[iArrayVertexIndex].X = middlePoint - (float)arrTickMetric[yLabel] / 2;
									arrayVerticesGridMajorStrip[iArrayVertexIndex + 1].X = middlePoint + (float)arrTickMetric[yLabel] / 2;
								}
								else
								{
									arrayVerticesGridMajorStrip[iArrayVertexIndex].X = xAlign;
									arrayVerticesGridMajorStrip[iArrayVertexIndex + 1].X = xAlign + (float)arrTickMetric[yLabel];
								}
							}
							else
							{
								arrayVerticesGridMajorStrip[iArrayVertexIndex].X = xAlign;
								arrayVerticesGridMajorStrip[iArrayVertexIndex + 1].X = xAlign2;
							}
							arrayVerticesGridMajorStrip[iArrayVertexIndex + 1].Y = arrayVerticesGridMajorStrip[iArrayVertexIndex].Y;

							if (bDrawAxisElements == true)
							{


								// Ticks outside [minimum, maximum] still get vertices, which are
								// clipped later, but they get no label.
								if (yAxis.m_bLabelsVisible == true &&
								yAxis.m_dMinimum <= valueWithNot0 && valueWithNot0 <= yAxis.m_dMaximum)
								{

									// Text from OnGetTickText takes precedence. A null or empty
									// result falls back to the formatted value.
									str = yAxis.OnGetTickText(valueWithNot0);

									if (string.IsNullOrEmpty(str))
									{
										str = yAxis.FormatAxisValue(valueWithNot0, strTimeFormatCode, strFormatString);
									}

									vLabel.Y = MathRoutines.RoundToInt(arrayVerticesGridMajorStrip[iArrayVertexIndex].Y);

									bool bDisplayLabel = false;

									if (!string.IsNullOrEmpty(str))
									{
										if (yAxis.m_bCustomTicksEnabled)
										{
											// A custom label is shown if all labels fit or it is
											// the first one. Otherwise it must clear the last
											// shown label by labelSpacing. Example: last at 200
											// with spacing 15 needs Y < 185, or Y > 215 when the
											// axis is reversed.
											if (bCustomTicksLabelsFit || lastEquivalentPosition == int.MaxValue)
											{
												bDisplayLabel = true;
											}
											else if (yAxis.m_bReversed)
											{
												bDisplayLabel = (lastEquivalentPosition < vLabel.Y - labelSpacing);
											}
											else
											{
												bDisplayLabel = (vLabel.Y + labelSpacing < lastEquivalentPosition);
											}

											if (bDisplayLabel)
											{
												lastEquivalentPosition = (int)vLabel.Y;
											}
										}
										else if (bCustomTicksLabelsFit || yLabel % labelInterval == 0 || (yLabel == (arraySize - 1) && labelInterval == 1))
										{
											bDisplayLabel = true;
										}

										if (bDisplayLabel == true)
										{
											// The label's horizontal alignment follows the major
											// tick alignment, or Center without a tick style.
											// Vertical alignment is always Far.
											Alignment labelAlignment = Alignment.Center;

											if (yAxis.m_majorTickStyle != null)
											{
												labelAlignment = yAxis.m_majorTickStyle.m_enumAlignment;

											}

											listDrawItemsLabels.Add(new BatchTextDrawItem(vLabel, null, str, vLabel, font, fontColors, labelAlignment, Alignment.Far, yAxis.m_dLabelsAngle, ref rectClipWithoutMargins));
										}
									}
								}
					

							}
								
							// Advance to the next tick's vertex pair.
							iArrayVertexIndex += 2;

						}
		
						// Minor positions are cleared and recomputed only when a minor grid or
						// minor ticks are visible and custom ticks are off. Linear and logarithmic
						// scales use separate generators.
						yAxis.m_arrayValuesCurrentlyDrawn = null;

						if ((yAxis.m_minorGrid != null && yAxis.m_minorGrid.m_bVisible) || (yAxis.m_minorTickStyle != null && yAxis.m_minorTickStyle.m_bVisible))
						{
							if (yAxis.m_bCustomTicksEnabled == false)
							{
								if (isLogplot == false)
								{
									yAxis.m_arrayValuesCurrentlyDrawn = this.GetLinearMinorValues(arrayValues, yAxis, yAxis.m_dMinimum, yAxis.m_dMaximum, 1, 1, xMinorAlign, xMinorAlign2, top, top + height);
								}
								else
								{
									yAxis.m_arrayValuesCurrentlyDrawn = GetLogPlotMinorValues(arrayVerticesGridMajorStrip, arrayValues, false, yAxis.m_iMinorDivCount, xMinorAlign, xMinorAlign2, top, top + height, yAxis.m_bReversed, yAxis.m_dLogBase, yAxis);
								}
							}
						}
						
						float centerY = 0;
						// The band top is read into centerY. The clip band spans the graph width
						// over this axis's segment and is narrowed to the series rectangle.
						yAxis.GetGraphSegmentTopAndHeight(out centerY, out height);
						RectangleF iAxisGraphSection = new System.Drawing.RectangleF(m_iGraphMarginLeft, centerY, m_iWidth - m_iGraphMarginLeft - m_iGraphMarginRight, height);
						iAxisGraphSection.Intersect(m_viewXY.m_rectSeriesXY);
						
						int vertexCount = arrayVerticesGridMajorStrip.Length;
						
						#region Draw Grid Strips

						// Strips are painted only in the grid pass, only when strips include Y,
						// and only for every axis in stacked or segmented layouts or for the grid
						// axis in layered layout.
						if (bDraw == true && (gridStrips == XYAxisGridStrips.Both || gridStrips == XYAxisGridStrips.Y)
							&& (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented || axisIndex == yGridAxisIndex))
						{
							//Add strip rect(s) to list
							if (yAxis.m_bCustomTicksEnabled)
							{
								// Custom ticks are paired (0,1), (2,3), and so on, because the
								// index advances twice per iteration, and each pair yields one
								// strip. Example: 5 ticks give strips 0-1 and 2-3, and tick 4 is
								// left unpaired.
								int tickCount = yAxis.m_advancedCustomTicks.Count;
								if (tickCount > 1)
								{
									for (int tickIndex = 0; tickIndex < tickCount; tickIndex++)
									{
										Axes.CustomAxisTick tick = yAxis.m_advancedCustomTicks[tickIndex];

										float currentTick = MathRoutines.RoundToInt(yAxis.OnCalculatePositionForValueAtAxis(tick.m_dValue, centerY, height));
										
										tickIndex++;
										if (tickIndex < tickCount)
										{
											Axes.CustomAxisTick ticknext = yAxis.m_advancedCustomTicks[tickIndex];

											float currentTick2 = MathRoutines.RoundToInt(yAxis.OnCalculatePositionForValueAtAxis(ticknext.m_dValue, centerY, height));

											float currentPosition = 0;
											float currentPosition2 = 0;

											bool bStripDrawn = false;

											// When only one end of a pair is among the drawn
											// values, the other edge is taken from the axis
											// maximum or minimum. When neither end is drawn, no
											// strip is made.
											if (arrayValues.ExIsContains(tick.m_dValue) && arrayValues.ExIsContains(ticknext.m_dValue))
											{
												currentPosition = currentTick;
												currentPosition2 = currentTick2;
												bStripDrawn = true;
											}
											else if (arrayValues.ExIsContains(tick.m_dValue) && !arrayValues.ExIsContains(ticknext.m_dValue))
											{
												currentPosition = currentTick;
												currentPosition2 = MathRoutines.RoundToInt(yAxis.OnCalculatePositionForValueAtAxis(yAxis.m_dMaximum, centerY, height));
												bStripDrawn = true;
											}
											else if (!arrayValues.ExIsContains(tick.m_dValue) && arrayValues.ExIsContains(ticknext.m_dValue))
											{
												currentPosition = MathRoutines.RoundToInt(yAxis.OnCalculatePositionForValueAtAxis(yAxis.m_dMinimum, centerY, height));
												currentPosition2 = currentTick2;
												bStripDrawn = true;
											}

											if (bStripDrawn)
											{
												RectangleF vertRectCurr = new System.Drawing.RectangleF();
												vertRectCurr.X = (float)m_iGraphMarginLeft;
												vertRectCurr.Width = m_iWidth - m_iGraphMarginRight - m_iGraphMarginLeft;
												vertRectCurr.Height = Math.Abs(currentPosition - currentPosition2);
												vertRectCurr.Y = Math.Min(currentPosition, currentPosition2);

												listStripRects.Add(vertRectCurr);
											}
										}
									}
								}
							}
							else if (2 < vertexCount)
							{
								int counter1 = 0;
								int iLastIndex = arrayValues.Length;

								// m_strip1_temp persists on the axis between calls. While it is
								// unset or zero, it is seeded from successive tick values.
								while ((ChartTools.CalculateIsNull(yAxis.m_strip1_temp) || yAxis.m_strip1_temp == 0.0) && counter1 < iLastIndex)
								{
									yAxis.m_strip1_temp = arrayValues[counter1++];
								}

								// Strips alternate every two tick intervals. If the first value's
								// phase differs from the remembered start by more than an eighth
								// of that period, banding starts at the second tick (vertex 2).
								// Example: values 0,10,20 give period 20; a stored 10 gives |0-10|
								// > 2.5, so banding starts at 10.
								double firstGridValue = (arrayValues[1] - arrayValues[0]) * 2;
								int getSize = 0;

								if (firstGridValue / 8 < Math.Abs(Math.Abs(arrayValues[0] % firstGridValue) - Math.Abs(yAxis.m_strip1_temp % firstGridValue)))
								{
									yAxis.m_strip1_temp = arrayValues[1];
									getSize = 2;
								}
								else
								{
									yAxis.m_strip1_temp = arrayValues[0];
								}

								RectangleF vertRectCurr = new System.Drawing.RectangleF();
								vertRectCurr.X = (float)m_iGraphMarginLeft;
								vertRectCurr.Y = (float)m_iGraphMarginTop;
								vertRectCurr.Width = m_iWidth - m_iGraphMarginRight - m_iGraphMarginLeft;

								int len = arrayVerticesGridMajorStrip.Length;

								// This branch rebuilds the shared strip list from scratch.
								listStripRects.Clear();

								vertRectCurr.Y = arrayVerticesGridMajorStrip[2].Y;
								
								// posDiff is the pixel spacing of the first two ticks and is used
								// to extend strips beyond the end ticks. mul gives the direction
								// of growing values: up (-1) normally, down (+1) when reversed.
								float posDiff = Math.Abs(arrayVerticesGridMajorStrip[0].Y - arrayVerticesGridMajorStrip[2].Y);

								float mul = yAxis.m_bReversed ? 1: -1;

								
								// Each step moves 4 vertices, which is two ticks. A strip spans
								// from the tick at stripCounter-2 to the tick at stripCounter. At
								// the start or past the end, the missing edge is extrapolated by
								// posDiff. The loop stops once the previous strip leaves the band
								// or the counter passes len+2.
								for (int stripCounter = getSize; 
									centerY <= vertRectCurr.Y + vertRectCurr.Height && centerY + height >= vertRectCurr.Y && stripCounter <= len + 2;
									stripCounter += 4)
								{

									float top2 = 0;
									float yPos = 0;

									yPos = stripCounter < len ? arrayVerticesGridMajorStrip[stripCounter].Y : vertRectCurr.Y + ((vertRectCurr.Height + (2 * posDiff)) * mul);

									top2 = stripCounter <= 2 || stripCounter > len ? yPos - (posDiff * (mul)) : arrayVerticesGridMajorStrip[stripCounter - 2].Y;

									vertRectCurr.Height = Math.Abs(top2 - yPos);
									vertRectCurr.Y = Math.Min(yPos, top2);
									listStripRects.Add(vertRectCurr);
								}
							}

							// Strips are filled in the axis grid colour, clipped to the axis band.
							// The draw data is disposed and the previous clip restored.
							if (0 < listStripRects.Count)
							{
								RectangleF oldStripsClip = m_gdi.GetPlotterClip();
								m_gdi.SetPlotterClip(iAxisGraphSection);
								IAssignVertexStorage ivertStrips = m_gdi.CreateFilledRectangles(listStripRects.ToArray(), yAxis.m_colorGrid, yAxis.m_colorGrid, Direction.None, 0f, yAxis.m_colorGrid);
								m_gdi.DrawData(ivertStrips, true);
								Arction.RenderingEngine.DrawData.Dispose(ivertStrips);
								m_gdi.SetPlotterClip(oldStripsClip);
							}
						}

						#endregion


						// Tick segments are clipped to the band and then used for the major grid
						// and major ticks.
						VERTICES[] vertices = ClipVerticesToRange(arrayVerticesGridMajorStrip, top, top + height);

						#region Grids

						if (bDraw == true)
						{
							// Both grid kinds are drawn one pixel wide, without antialiasing, and
							// clipped to the axis band.
							RectangleF oldRectPlotterClip = m_gdi.GetPlotterClip();
							m_gdi.SetPlotterClip(iAxisGraphSection);
							if (yAxis.m_minorGrid != null && yAxis.m_minorGrid.m_bVisible && !yAxis.m_bCustomTicksEnabled)
							{
								LineStyle gridVertStyle = new LineStyle(null);
								gridVertStyle.m_enumAntiAliasing = LineAntialias.None;
								gridVertStyle.m_color = yAxis.m_minorGrid.m_color;
								gridVertStyle.m_enumPattern = yAxis.m_minorGrid.m_enumPattern;
								gridVertStyle.m_iPatternScale = yAxis.m_minorGrid.m_iPatternScale;
								gridVertStyle.m_fWidth = 1f;


								IAssignVertexStorage ivertGridMinorObj;
								
								// The minor grid is built from the minor positions computed above,
								// which exist whenever this branch runs.
								ivertGridMinorObj = m_gdi.ApplyLinePixelsSingleLine(ConvertVertices(yAxis.m_arrayValuesCurrentlyDrawn, false), true, gridVertStyle, false);
								m_gdi.DrawData(ivertGridMinorObj, true);
								gridVertStyle.Dispose();
							}



							if (yAxis.m_majorGrid != null && yAxis.m_majorGrid.m_bVisible == true)
							{
								LineStyle gridVertStyle = new LineStyle(null);
								gridVertStyle.m_enumAntiAliasing = LineAntialias.None;
								gridVertStyle.m_color = yAxis.m_majorGrid.m_color;
								gridVertStyle.m_enumPattern = yAxis.m_majorGrid.m_enumPattern;
								gridVertStyle.m_iPatternScale = yAxis.m_majorGrid.m_iPatternScale;
								gridVertStyle.m_fWidth = 1f;

								IAssignVertexStorage ivertGridMajorObj = null;

								if (yAxis.m_bCustomTicksEnabled == true)
								{
									int[] arrayRanges = null;
									
									// With custom ticks, the major grid is split into ranges from
									// each tick's orientation and justification.
									arrayRanges = yAxis.GetSegments(arrayVerticesGridMajorStrip, arrTickOrientation, arrTickJustif, m_viewXY, m_iHeight, m_iWidth, yAxis.m_majorGrid);
									
									ivertGridMajorObj = m_gdi.ApplyLinePixelsSegmented(ConvertVertices(vertices, false), true, gridVertStyle, false, arrayRanges);
								}
								else
								{
									ivertGridMajorObj = m_gdi.ApplyLinePixelsSingleLine(ConvertVertices(vertices, false), true, gridVertStyle, false);
								}

								m_gdi.DrawData(ivertGridMajorObj, true);
								gridVertStyle.Dispose();
							}

							// The clip is restored so later drawing is not confined to this axis
							// band.
							m_gdi.SetPlotterClip(oldRectPlotterClip);
						}

						#endregion


						#region Draw Axis Elements

						if (bDrawAxisElements == true)
						{
							int start;

							// The axis line rectangle is as wide as the axis thickness and spans
							// the band. Its X is the left edge for every alignment, and it is
							// stored on the axis.
							RectangleF yAxisLineBoundRectangle = new RectangleF();

							start = iXPos;
							if (yAxis.m_enumAlignment == AlignmentHorizontal.Left)
							{
								start += (int)yAxis.m_dAxisThickness;
								yAxisLineBoundRectangle.X = (float)(start - (int)yAxis.m_dAxisThickness);
							}
							else if (yAxis.m_enumAlignment == AlignmentHorizontal.Center)
							{
								start += (int)yAxis.m_dAxisThickness / 2;
								yAxisLineBoundRectangle.X = start - (float)yAxis.m_dAxisThickness / 2f;
							}
							else if (yAxis.m_enumAlignment == AlignmentHorizontal.Right)
							{
								yAxisLineBoundRectangle.X = (float)start;
							}

							yAxisLineBoundRectangle.Width = (float)yAxis.m_dAxisThickness;
							yAxisLineBoundRectangle.Y = top - 0.5f;
							yAxisLineBoundRectangle.Height = height;

							yAxis.m_drawingBoundsForAxisLine = yAxisLineBoundRectangle;

							int nNumberOfColors = 0;
							if (yAxis.m_advancedColorBands != null && yAxis.m_advancedColorBands.m_palette != null && yAxis.m_advancedColorBands.m_palette.m_listSteps != null)
							{
								nNumberOfColors = yAxis.m_advancedColorBands.m_palette.m_listSteps.Count;
							}

							// The palette flag is reset from this axis alone: palette enabled and
							// at least one step.
							bCalculatedPaletteStepValues = (yAxis.m_bUsePalette && nNumberOfColors > 0);

							// A zero-width or zero-height axis line is not filled.
							if (0f < yAxisLineBoundRectangle.Width && 0f < yAxisLineBoundRectangle.Height)
							{


								m_gdi.FillRectangleNoStroke(yAxisLineBoundRectangle, yAxis.m_axisColor);

							}

							//Draw minor ticks
							if (yAxis.m_minorTickStyle != null
								&& yAxis.m_arrayValuesCurrentlyDrawn != null
								&& yAxis.m_arrayValuesCurrentlyDrawn.Length > 0
								&& yAxis.m_minorTickStyle.m_bVisible == true && !yAxis.m_bCustomTicksEnabled)
							{
								LineStyle mineTickStyle = new LineStyle(null);
								mineTickStyle.m_enumAntiAliasing = LineAntialias.None;
								mineTickStyle.m_color = yAxis.m_minorTickStyle.m_color;
								mineTickStyle.m_enumPattern = LinePattern.Solid;
								mineTickStyle.m_iPatternScale = 1;
								mineTickStyle.m_fWidth = 1f;


								// Minor ticks are clipped to the band the same way as major ticks.
								VERTICES[] verticesT = ClipVerticesToRange(yAxis.m_arrayValuesCurrentlyDrawn, top, top + height);

								IAssignVertexStorage ivertGridMinorTicks = m_gdi.ApplyLinePixelsSingleLine(verticesT, true, mineTickStyle, true);
								m_gdi.DrawData(ivertGridMinorTicks, true);
								mineTickStyle.Dispose();
							}

							//Draw major ticks
							if (yAxis.m_majorTickStyle != null
								&& arrayVerticesGridMajorStrip != null
								&& arraySize > 0
								&& yAxis.m_majorTickStyle.m_bVisible == true)
							{
								LineStyle majorTickStyle = new LineStyle(null);
								majorTickStyle.m_enumAntiAliasing = LineAntialias.None;
								majorTickStyle.m_color = yAxis.m_majorTickStyle.m_color;
								majorTickStyle.m_enumPattern = LinePattern.Solid;
								majorTickStyle.m_iPatternScale = 1;
								majorTickStyle.m_fWidth = 1f;

								IAssignVertexStorage ivertGridMajorTicks = null;

								// Any major-tick draw data previously cached on the axis is
								// released before new ticks are built.
								Arction.RenderingEngine.DrawData.DisposeAndNull(ref yAxis.m_majorTicksDrawData);

								if (yAxis.m_bCustomTicksEnabled)
								{
									// Custom major ticks are drawn per segment according to each
									// tick's orientation.
									ivertGridMajorTicks = m_gdi.ApplyLinePixelsSegmented(vertices, true, majorTickStyle, false, arrTickOrientation);
								}
								else
								{
									ivertGridMajorTicks = m_gdi.ApplyLinePixelsSingleLine(vertices, true, majorTickStyle, true);
								}


								m_gdi.DrawData(ivertGridMajorTicks, true);
								majorTickStyle.Dispose();
							}

							//Draw title
							if (yAxis.m_title != null && yAxis.m_title.m_bVisible == true)
							{
								int start3 = iXPos;
								int yAxisTitleDistance = yAxis.m_title.m_iDistanceFromAxis;

								// With title autoplacement, the title is pushed past the line or
								// tick, the gap and, when shown, the labels. Example: tick 6,
								// thickness 4, gap 3, labels 40 give padding 49. The distance is
								// zeroed so start3 alone positions the title, then restored after
								// positioning.
								if (bYAxisTitleAutoplacement == true)
								{
									YAxisTitleAlignmentHorizontal layout = yAxis.m_title.m_enumHorizAlign;
									int maxItemLen = 0;

									if (yAxis.m_majorTickStyle != null)
									{
										maxItemLen = yAxis.m_majorTickStyle.m_iLineLength;
									}

									int iLabelLen1 = 0;
									
									if (yAxis.m_bCustomTicksEnabled == true)
									{
										iLabelLen1 = yAxis.GetMaxCustomTickLength();

										if (maxItemLen < iLabelLen1)
										{
											maxItemLen = iLabelLen1;
										}
									}

									int padding = (int)(Math.Max(yAxis.m_dAxisThickness, (double)maxItemLen) + yAxis.m_fLabelTickGap);
									if(yAxis.m_bLabelsVisible)
									{
										padding += (int)yAxis.m_fThicknessLabelsDrawnSpecial;
									}

									if (layout == YAxisTitleAlignmentHorizontal.Right)
									{
										start3 += padding;
									}
									else if (layout == YAxisTitleAlignmentHorizontal.Left)
									{
										start3 -= padding;
									}
		
									yAxis.m_title.m_iDistanceFromAxis = 0;
								}

								// The title text is queued in the title batch. The returned item
								// is used only to size its background box.
								BatchTextDrawItem titleItem = CalculateTitlePositions(yAxis, yAxis.m_title, start3, top, top + height, ref listDrawItemsTitle);

								yAxis.m_title.m_iDistanceFromAxis = yAxisTitleDistance;

								// The background box is measured at 90% of the title font size and
								// centred on the computed position. The title's measured rect is
								// swapped in temporarily and restored afterwards.
								titleItem.m_rectFTextMeasured = TextMeasuring(yAxis.m_title.m_strTitleText, yAxis.m_title.m_font.m_fontWinforms);
								PointFloat positionYAxisTitleTemp = CalculateTitleSize(titleItem, TextMeasuring);
								RectangleF oldTempSize = yAxis.m_title.m_rectFTextMeasured;
								Font yAxisTitleTempFont = new Font(yAxis.m_title.m_font.m_fontWinforms.FontFamily, ((float)yAxis.m_title.m_font.m_fontWinforms.Size) * 0.9f, yAxis.m_title.m_font.m_fontWinforms.Style);
								yAxis.m_title.m_rectFTextMeasured = TextMeasuring(yAxis.m_title.m_strTitleText, yAxisTitleTempFont);
								yAxisTitleTempFont.Dispose();
								RectangleF newTitleRect = new RectangleF(positionYAxisTitleTemp.X - yAxis.m_title.m_rectFTextMeasured.Width / 2f, positionYAxisTitleTemp.Y - yAxis.m_title.m_rectFTextMeasured.Height / 2f, yAxis.m_title.m_rectFTextMeasured.Width, yAxis.m_title.m_rectFTextMeasured.Height);
								RenderBoxShadow(newTitleRect, new PointFloat(0.5f, 0.5f), yAxis.m_title.m_fill, false, RectangleF.Empty,
									yAxis.m_title.m_dAngle, yAxis.m_title.m_border.m_style, yAxis.m_title.m_border.m_fWidth, yAxis.m_title.m_border.m_color1, yAxis.m_title.m_border.m_color2);
								yAxis.m_title.m_rectFTextMeasured = oldTempSize;
							}

							//Draw units label
							if (yAxis.m_units != null)
							{
								// The units draw rectangle is cleared on every pass, before the
								// visibility check.
								yAxis.m_units.m_rectDraw = System.Drawing.Rectangle.Empty;
							}

							if (yAxis.m_units != null && yAxis.m_units.m_bVisible == true)
							{
								int start3 = iXPos;
								int yAxisTitleDistanceUnits = yAxis.m_units.m_iDistanceFromAxis;

								if (bYAxisTitleAutoplacement == true)
								{
									YAxisTitleAlignmentHorizontal layout = yAxis.m_units.m_enumHorizAlign;
									int maxItemLen = 0;

									if (yAxis.m_majorTickStyle != null)
									{
										maxItemLen = yAxis.m_majorTickStyle.m_iLineLength;
									}

									// Units padding differs from the title's: the gap is added
									// only when labels are shown. Example: tick 6, gap 3, labels
									// 40 give 49, or 6 when labels are hidden.
									int padding = Math.Max((int)yAxis.m_dAxisThickness, maxItemLen);

									if (yAxis.m_bLabelsVisible)
									{
										padding += (int)(yAxis.m_fLabelTickGap + yAxis.m_fThicknessLabelsDrawnSpecial);
									}

									if (layout == YAxisTitleAlignmentHorizontal.Left)
									{
										start3 -= padding;
									}
									else if (layout == YAxisTitleAlignmentHorizontal.Right)
									{
										start3 += padding;
									}

									yAxis.m_units.m_iDistanceFromAxis = 0;
								}

								// Units use a 0.9× copy of their font for measuring both the text
								// item and its box. That copy is disposed after use.
								Font font3 = new Font(yAxis.m_units.m_font.m_fontWinforms.FontFamily,
									((float)yAxis.m_units.m_font.m_fontWinforms.Size) * 0.9f, yAxis.m_units.m_font.m_fontWinforms.Style);

								BatchTextDrawItem unitsItem = CalculateTitlePositions(yAxis, yAxis.m_units, start3, top, top + height, ref listDrawItemsTitle);

								yAxis.m_units.m_iDistanceFromAxis = yAxisTitleDistanceUnits;

								unitsItem.m_rectFTextMeasured = TextMeasuring(yAxis.m_units.m_strTitleText, font3);

								PointFloat positionYAxisTitle = CalculateTitleSize(unitsItem, TextMeasuring);

								RectangleF oldUnitsSize = yAxis.m_units.m_rectFTextMeasured;
								yAxis.m_units.m_rectFTextMeasured = TextMeasuring(yAxis.m_units.m_strTitleText, font3);
								font3.Dispose();
								
								RectangleF newRect = new RectangleF(positionYAxisTitle.X - yAxis.m_units.m_rectFTextMeasured.Width / 2f, positionYAxisTitle.Y - yAxis.m_units.m_rectFTextMeasured.Height / 2f, yAxis.m_units.m_rectFTextMeasured.Width, yAxis.m_units.m_rectFTextMeasured.Height);
								RenderBoxShadow(newRect, new PointFloat(0.5f, 0.5f), yAxis.m_units.m_fill, false, RectangleF.Empty,
									yAxis.m_units.m_dAngle, yAxis.m_units.m_border.m_style, yAxis.m_units.m_border.m_fWidth, yAxis.m_units.m_border.m_color1, yAxis.m_units.m_border.m_color2);
								yAxis.m_units.m_rectFTextMeasured = oldUnitsSize;

							}

							//Draw mini scales

							if(yAxis.m_miniScale != null)
							{
								// Mini scales are drawn without a clip. In layered layout, other
								// axes with the same corner alignment are counted and this axis's
								// list index is recorded, so scales are spread apart by two
								// preferred widths each.
								if(bDrawAxisElements == true && yAxis.m_miniScale.m_bVisible)
								{
									RectangleF currentClip = m_gdi.GetPlotterClip();
									m_gdi.SetPlotterClip(RectangleF.Empty);

									int sameAlignmentAmount = 0;
									int curPosition = 0;
									if (yAxesLayout == YAxesLayout.Layered)
									{
										for (int yC = 0; yC < m_viewXY.m_listYAxes.Count; yC++)
										{
											if (m_viewXY.m_listYAxes[yC] != yAxis)
											{
												if (m_viewXY.m_listYAxes[yC].m_miniScale.m_enumHorizAlign == yAxis.m_miniScale.m_enumHorizAlign &&
													m_viewXY.m_listYAxes[yC].m_miniScale.m_enumVertAlign == yAxis.m_miniScale.m_enumVertAlign)
												{
													sameAlignmentAmount++;
												}
											}
											else
											{
												curPosition = yC;
											}
										}
									}

									int xPosOffset = 0;
									int yPosOffset = 0;

									// Example: width 20, three axes aligned alike, this one at
									// index 1. Left gives 40, Center gives -60 + 40 + 20 = 0, and
									// Right gives 40 - 80 = -40.
									if (sameAlignmentAmount > 0)
									{
										if (yAxis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Left)
										{
											xPosOffset = curPosition * yAxis.m_miniScale.m_preferredSize.Width * 2;
										}
										else if (yAxis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Center)
										{
											xPosOffset = -(sameAlignmentAmount + 1) * yAxis.m_miniScale.m_preferredSize.Width * 2 / 2 + curPosition * yAxis.m_miniScale.m_preferredSize.Width * 2 + yAxis.m_miniScale.m_preferredSize.Width;
										}
										else if (yAxis.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Right)
										{
											xPosOffset = curPosition * yAxis.m_miniScale.m_preferredSize.Width * 2 - (sameAlignmentAmount) * yAxis.m_miniScale.m_preferredSize.Width * 2;
										}
									}

									// The vertical offset is always 0 here.
									CalculateMiniScale(yAxis, top, top + height, xPosOffset, yPosOffset, ref listDrawItemsMiniScales);

									m_gdi.SetPlotterClip(currentClip);
								}
							}
		
						}

						#endregion
					}
				}
				
				
				// TEXT RENDERING
				m_gdi.DrawData(listDrawItemsLabels);

				{
					// Labels are drawn under the current clip. Mini scales and titles are drawn
					// with an empty clip so they can sit outside the plot, and then the clip and
					// lists are released.
					RectangleF rectWholePlotterClip = m_gdi.GetPlotterClip();
					
					m_gdi.SetPlotterClip(GDIRectFEmpty);

					if (listDrawItemsMiniScales.Count > 0)
					{
						m_gdi.DrawData(listDrawItemsMiniScales);
					}

					if (listDrawItemsTitle.Count > 0)
					{
						m_gdi.DrawData(listDrawItemsTitle);
					}

					m_gdi.SetPlotterClip(rectWholePlotterClip);

					listDrawItemsMiniScales.Dispose();
					listDrawItemsTitle.Dispose();
					listDrawItemsLabels.Dispose();

				}
			}
			catch (Exception e)
			{
				// Any exception ends drawing of the remaining axes and is reported as a warning
				// through the chart's error event.
				this.InvokeErrorOccured(MessageSeverity.Warning, MessageType.Unknown, this, e.ToString(), e.StackTrace, false, e);
			}
		}

		#endregion


		#endregion

	}
	#endregion
}
