/*
 * Draws the XY view's Y axes in a single method, RHD, which serves two passes chosen by its flags.
 * drawGrid adds grid strips and grid lines, and drawAxes adds axis bodies, ticks, scale nibs,
 * titles, units, miniscales and tick labels. For each axis it first sets the horizontal tick
 * geometry from placement, alignment and thickness. It then gets the tick values, maps each one to
 * a pair of screen points, and uses those points for labels, strips, grid lines and tick marks.
 * Text is only queued inside the axis loop and is drawn in batches after every axis is done. Any
 * exception is reported as a warning through IIC instead of being thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Interop;

using System.Xml.Serialization;

using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Licensing;



namespace Arction.Wpf.SemibindableCharting
{
    using Arction.Wpf.SemibindableCharting.Axes;
    using Arction.Wpf.SemibindableCharting.Views.ViewXY;

	public sealed partial class LightningChartUltimate : ContentControl, System.Windows.IWeakEventListener, IChartNode, IChart, IDisposable
	{
        /// <summary>
        /// Either flag can be false, so the same geometry code runs for a grid-only pass, an
        /// axes-only pass or both; state written to each axis (SJ, WF, JM, PJ and the cached draw
        /// data) is refreshed on whichever pass reaches it.
        /// </summary>
        private void RHD(bool drawAxes, bool drawGrid)
        {
			// Without a renderer, a view or an axis list there is nothing to draw into or iterate,
			// so the method returns before touching any state.
			if (m_rd == null || m_viewXY == null || m_viewXY.m_listYAxes == null)
			 {
				 return;
			 }
			 try
			 {
				string strLabelText;
				int axisAmount = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
				if (axisAmount <= 0)
				{
					return;
				}
				// The plot height between the top and bottom margins is used only as a guard: when
				// the margins exceed the partial graph height, for example 300 - 200 - 150 = -50,
				// nothing is drawn.
				int heightOfGraph = (int) (GraphRectPartialHeight - m_viewXY.m_iMarginBottom - m_viewXY.m_iMarginTop);
				if (heightOfGraph < 0)
				{
					return;
				}

				//Element grid rects
				if (drawGrid)
				{
					// Strip rectangles are collected into this shared list per axis; clearing it
					// at the start of each grid pass keeps the previous frame's rectangles from
					// being drawn again.
					m_lstElementGridRects.Clear();
				}

				// The final call leaves anti-aliasing disabled for all the tick, grid and axis
				// drawing that follows.
				m_rd.EnableAntiAlias(true);
				m_rd.EnableAntiAlias(false);

				string strYLabelsTimeFormat;    //temporary storage
				string strYLabelsNumberFormat;    //temporary storage
				string strDataAnyText = "";
				int iAxisTickX = 0;
				int iActualAxisX = 0;
				int iX1 = 0;    //Needed for stripes, x loc of start of stripe
				int iX2 = 0;    //Needed for stripes, x loc of end of stripe
				int iMinorX1 = 0;    //x loc of start of minor tick
				int iMinorX2 = 0;    //x loc of end of minor tick
				int i;
				Color color;

				// These three arrays and dTickSpace are filled by reference from QRC for
				// custom-tick axes and are then reused by later axes in the loop, so they keep the
				// last custom-tick axis's values.
				bool[] bDataLabels = null;
				double[] dDataCustomValues = null;
				int[] iDataCustomColors = null;
				double dTickSpace = 0;


				// Four text batches: drawItemList holds tick labels, axisTitleDrawList and
				// leftLabelDrawList are filled by FID for titles and units, and rightLabelDrawList
				// is filled by WHD for miniscales; all are drawn or handed on after the axis loop.
				List<Arction.RenderingDefinitions.BatchTextDrawItem> drawItemList = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
				List<Arction.RenderingDefinitions.BatchTextDrawItem> leftLabelDrawList = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
				List<Arction.RenderingDefinitions.BatchTextDrawItem> rightLabelDrawList = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
				List<Arction.RenderingDefinitions.BatchTextDrawItem> axisTitleDrawList = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();


				// stripCount ends up as the largest KTB count among palette axes, so one effect
				// loaded with that size can serve every axis that draws palette steps.
				int stripCount = 0;
				bool enableStrips = false;


				//Ensure palette has the latest values
				foreach (AxisY axisY in m_viewXY.m_listYAxes)        
				{
                    // An axis takes part only when it uses a palette, ML and its palette exist,
                    // and the palette has at least one step; all others are skipped.
                    if ((!(axisY.m_bUsePalette && (axisY.ML != null) && (axisY.ML.m_palette != null)) || ((axisY.ML.m_palette.m_listSteps == null ? 0 : axisY.ML.m_palette.m_listSteps.Count) <= 0)))
                    {
                        continue;
                    }
                    ValueRangePalette palette = axisY.ML.m_palette;
                    // IBE runs when m_listSteps and KTB disagree in count, so KTB is read only
                    // after that call for this palette.
                    if (palette.m_listSteps.Count != palette.KTB.Count)
                    {
                        palette.IBE();
                    }
                    if (stripCount < palette.KTB.Count)
                    {
                        stripCount = palette.KTB.Count;
                    }
                    enableStrips = true;
				}

				
				//Dataset specific
				{
					// When the view has no axis layout, the defaults below apply: no strips,
					// manual placement, layered axes, grid axis 0 and no title auto placement.
					Arction.Wpf.SemibindableCharting.Views.ViewXY.AxisLayout axisLayout = m_viewXY.m_axisLayout;
					{
						XYAxisGridStrips gridStrips = XYAxisGridStrips.None;
						{
							YAxisAutoPlacement yLabelPlacement = YAxisAutoPlacement.Off;
							{
								YAxesLayout yAxesLayout = YAxesLayout.Layered;
								{
									int yGridAxisIndex = 0;
									{
										bool yTitleAutoPlacement = false;
										if (axisLayout != null)
										{
											gridStrips = axisLayout.m_axisGridStrips;
											yLabelPlacement = axisLayout.m_YAxisAutoPlacement;
											yAxesLayout = axisLayout.m_YAxesLayout;
											yGridAxisIndex = axisLayout.m_iYGridAxisIndex;
											yTitleAutoPlacement = axisLayout.m_bYAxisTitleAutoplacement;
										}

										// Axes are processed in list order, so with the text
										// batches drawn after the loop, every axis's labels end up
										// above every axis body.
										for (i = 0; i < axisAmount; i++)        //draws from left to right
										{
											AxisY axisY = m_viewXY.m_listYAxes[i];
											if (axisY != null && axisY.m_bVisible)
											{
												// In the grid pass an axis is skipped entirely when
												// its major grid exists but is hidden and the strip
												// mode is None or X only; in the axes pass every
												// visible axis continues.
												if (!drawGrid || axisY.m_majorGrid == null || axisY.m_majorGrid.m_bVisible || (gridStrips != XYAxisGridStrips.None && gridStrips != XYAxisGridStrips.X))
												{
													// XDC is called first whenever F or H is still null,
													// so the calls below run after it.
													if (axisY.F == null || axisY.H == null)
													{
														axisY.XDC(m_viewXY);
													}

													// The result decides later, in the axes pass,
													// whether the two scale nib rectangles are drawn for
													// this axis.
													bool isAtRightSide = axisY.PQC(m_viewXY);

													//Temporary storage
													strYLabelsTimeFormat = axisY.m_strLabelsTimeFormat;
													strYLabelsNumberFormat = axisY.m_strLabelsNumberFormat;

													int majorTickLength = 0;
													int minorTickLength = 0;
													color = axisY.m_labelsFontColor;


													if (axisY.m_labelsFont.m_fontWinforms == null)
													{
														//Note: Due to external Font in axisY.m_labelsFont, there is an issue with drawing labels (antialias for example), if this data or current visibleRange has changed.
														//To fix this, font object is reassigned.
														axisY.m_labelsFont.LSE();  //Create it again
													}

													Font labelFont = axisY.m_labelsFont.m_fontWinforms;


													//line, text location of start of the axisY 
													PointFloat loc = new PointFloat();
													// With manual placement the position is a percentage
													// of the width between the margins; for example,
													// with a left margin of 50, a width of 850, a right
													// margin of 50 and 50 %, the result is 50 + 0.5 ×
													// 750 = 425, plus m_iPositionOffset.
													if (yLabelPlacement == YAxisAutoPlacement.Off)
													{
														//The "Left" or "Right" of the Y axis
														iAxisTickX = m_viewXY.m_iMarginLeft + MathRoutines.RoundToInt(axisY.m_dPositionInPercents / 100 * (double)(GraphRectWidth - m_viewXY.m_iMarginRight - m_viewXY.m_iMarginLeft)) +
															axisY.m_iPositionOffset;
													}
													else
													{
														//NOTE: When AutoAligned layout is used, YAxisOffsets stores already final positions of the axes so that next axis can continue from them (by adding their thickness)
														iAxisTickX = (int)m_viewXY.m_listYAxes_Tick_X_Pos[i];  //Better if this is independent from axisY.m_dPositionInPercents!, i.e. not based on m_viewXY.m_iMarginLeft.
													}

													//AxisY Thickness
													if (axisY.m_enumAlignment == AlignmentHorizontal.Left)
													{
														iAxisTickX -= (int)axisY.m_dAxisThickness;
													}
													else if (axisY.m_enumAlignment == AlignmentHorizontal.Center)
													{
														iAxisTickX -= (int)axisY.m_dAxisThickness / 2;
													}


													double[] dataValues = null;
													// For custom ticks QRC supplies the tick values and,
													// by reference, the label flags, custom values,
													// colours and tick space. If FM is still null, these
													// values are replaced below by TSC.
													if (axisY.m_bCustomTicksEnabled)
													{
														dataValues = axisY.QRC(ref bDataLabels, ref dDataCustomValues, ref iDataCustomColors, drawGrid, drawAxes, ref dTickSpace);
													}


													//Major ticks
													//==========================================
													if (axisY.m_majorTickStyle != null)
													{
														//Box
														if (axisY.m_bCustomTicksEnabled)
														{
															// With custom ticks the tick length comes from
															// dTickSpace returned by QRC instead of the tick
															// style; either way, a hidden tick style forces the
															// length to 0 so labels sit right at the axis.
															majorTickLength = (int) dTickSpace;
														}
														else
														{
															majorTickLength = axisY.m_majorTickStyle.m_iLineLength;
														}

														if (axisY.m_majorTickStyle.m_bVisible == false)
														{
															majorTickLength = 0;
														}

														// Near: ticks end at the axis body's right edge and
														// extend left; for example, with position 419,
														// thickness 6 and length 8, the tick spans 417..425,
														// and with a gap of 3 the label anchor is 414.
														if (axisY.m_majorTickStyle.m_enumAlignment == Alignment.Near)
														{
															//NO NEGATIVE LINE WIDTH YET.
															iX1 = iAxisTickX - majorTickLength + (int)axisY.m_dAxisThickness;
															iX2 = iX1 + majorTickLength;
															iActualAxisX = iX1 - (int)axisY.m_fLabelTickGap;

															//NOTE: Why labels (text, not ticks) is moved here?
															axisY.SJ.X = iActualAxisX;
															if (axisY.m_bLabelsVisible)
															{
																axisY.SJ.X -= axisY.DG;
															}
														}
														else if (axisY.m_majorTickStyle.m_enumAlignment == Alignment.Far)
														{
															// Far: ticks start at the axis position and extend
															// right, and labels begin one gap past the tick's
															// end.
															iX1 = iAxisTickX;
															iX2 = iAxisTickX + majorTickLength;
															iActualAxisX = iX2 + (int)axisY.m_fLabelTickGap;
															axisY.SJ.X = iX1;
														}
														else //Center
														{
															// Center: the tick is centred on the middle of the
															// axis body, while the label anchor stays at the
															// axis position.
															iX1 = iAxisTickX - majorTickLength / 2 + (int)(axisY.m_dAxisThickness / 2);
															iX2 = iX1 + majorTickLength;
															iActualAxisX = iAxisTickX; //Main vertical line - not centerized - DON'T ASK
															axisY.SJ.X = iX1;
														}
													}
													else
													{
														// Without a major tick style the tick length stays
														// 0, and the axis area is widened to the left by the
														// gap and DG only when labels are shown.
														iX1 = iAxisTickX;
														iX2 = iX1 + majorTickLength;
														iActualAxisX = iAxisTickX;
														axisY.SJ.X = iX1;
														if (axisY.m_bLabelsVisible)
														{
															axisY.SJ.X -= axisY.m_fLabelTickGap + axisY.DG;
														}
													}

													{
														//textbox starting position for labels
														//label space is (m_majorTickStyle.m_iLineLength, m_fLabelTickGap)
														if (axisY.m_bLabelsVisible)
														{
															// The axis area is never narrower than the axis
															// body; for example, a tick of 8, a gap of 3 and DG
															// 40 give 51, while a hidden-label axis of thickness
															// 12 with tick 8 gives 12.
															axisY.SJ.Width = Math.Max(majorTickLength + axisY.m_fLabelTickGap + axisY.DG, axisY.m_dAxisThickness);
														}
														else
														{
															axisY.SJ.Width = Math.Max(majorTickLength, axisY.m_dAxisThickness);
														}
													}

													loc.X = iActualAxisX; //Actual Axis tick (feet)


													//Minor Ticks
													if (axisY.m_minorTickStyle != null)
													{
														// Minor tick spans follow the same Near, Far and
														// Center rules as the major ticks; their visibility
														// is checked only when they are drawn.
														minorTickLength = axisY.m_minorTickStyle.m_iLineLength;

														if (axisY.m_minorTickStyle.m_enumAlignment == Alignment.Near)
														{
															iMinorX1 = iAxisTickX - minorTickLength + (int)axisY.m_dAxisThickness;
															iMinorX2 = iMinorX1 + minorTickLength;
														}
														else if (axisY.m_minorTickStyle.m_enumAlignment == Alignment.Far)
														{
															iMinorX1 = iAxisTickX;
															iMinorX2 = iMinorX1 + minorTickLength;
														}
														else //Center
														{
															iMinorX1 = iAxisTickX - minorTickLength / 2 + (int)(axisY.m_dAxisThickness / 2);
															iMinorX2 = iMinorX1 + minorTickLength;
														}
													}

													bool bLog = axisY.m_scaleType == ScaleType.Logarithmic;

													float top = 0;
													float height = 0;
													// top and height give the vertical pixel extent of
													// this axis's graph segment; every Y position below
													// is confined to it.
													axisY.GetGraphSegmentTopAndHeight(out top, out height);


													//NEW values needed for visualization of segments
													//==========================================

													if (height >= 1.0f)
													{
														//Update Y title nib rects
														{
															// A negative DG is treated as unset and takes the
															// width returned by NSC, so the label width used in
															// the layout above becomes valid from the next pass.
															axisY.RF = axisY.NSC(true);
															if (axisY.DG < 0)
															{
																axisY.DG = axisY.RF;
															}
														}


														//if axis is asigned with custom ticks, then don't calculate ticks
														//===============================================================================

														if (axisY.FM == null)
														{
															dataValues = axisY.TSC(height, ref strYLabelsNumberFormat, ref strYLabelsTimeFormat, ref strDataAnyText, TV);
														}
														else if (axisY.m_bCustomTicksEnabled == false)
														{
															//use data values of calculated ticks
															dataValues = axisY.FM;
															strYLabelsTimeFormat = axisY.IM;
															strYLabelsNumberFormat = axisY.HM;
															strDataAnyText = axisY.GM;
														}

														// The chosen values and formats are stored on the
														// axis as WF, YF and ZF.
														axisY.WF = dataValues;
														axisY.YF = strYLabelsTimeFormat;
														axisY.ZF = strYLabelsNumberFormat;

														int valueLength = 0;
														if (dataValues != null)
														{
															valueLength = dataValues.Length;
														}
														// Each tick value owns two consecutive entries in
														// points, so value k's screen position is read from
														// points[2k]; p advances by 2 per value to keep that
														// pairing.
														int arrayLength = valueLength * 2;

														//Needed to get axisY first and last ticks for later drawing
														PointFloat[] points = new PointFloat[arrayLength];

														//===============================================================================
														int p = 0;
														RectangleF majorClip = RectangleF.Empty;

														axisY.SJ.Y = top;
														axisY.SJ.Height = height;

														//Double.MaxValue && Double.MinValue cannot be used as labels are based on them
														bool bCustomTicks = axisY.m_bCustomTicksEnabled && !axisY.m_bDivisionReduction;

														// GetGraphAxisLabelAmount_TickDivision returns the
														// label step and, by reference, a tick division
														// count and the pixel height one label occupies,
														// which is used to thin custom-tick labels.
														int labelClippingHeight = 0;
														int divideTicks = 0;

														int divider = GetGraphAxisLabelAmount_TickDivision(axisY, axisY.m_dMinimum, axisY.m_dMaximum, strYLabelsNumberFormat, strYLabelsTimeFormat, dataValues, valueLength, labelFont, TV, height, ref divideTicks, ref labelClippingHeight);
														// Int32.MaxValue marks that no custom-tick label has
														// been placed yet, so the first non-empty one is
														// always shown.
														int lastLabelY = Int32.MaxValue;
														
														for (int ynodeIndex = 0; ynodeIndex < valueLength; ynodeIndex++)
														{
															double axisYValue = dataValues[ynodeIndex];

															// value from axisY to points
															SHD(iX1, iX2, dDataCustomValues, axisY, top, height, points, p, axisYValue, ynodeIndex);

															// Labels are built only in the axes pass and only
															// for values inside [m_dMinimum, m_dMaximum]; values
															// outside still get points for grid lines and
															// strips. IMC text takes priority, and formatting is
															// the fallback when it returns empty.
															if (drawAxes && axisY.m_bLabelsVisible && axisY.m_dMinimum <= axisYValue && axisYValue <= axisY.m_dMaximum)
															{
																strLabelText = axisY.IMC(axisYValue);
																if (String.IsNullOrEmpty(strLabelText))
																{
																	strLabelText = axisY.FormatAxisValue(axisYValue, strYLabelsTimeFormat, strYLabelsNumberFormat);
																}
																loc.Y = (int)Math.Round(points[p].Y);

																bool enableTick = false;
																if (!String.IsNullOrEmpty(strLabelText))
																{
																	// Custom ticks without division reduction show every
																	// label. Otherwise, a label is shown only when it
																	// lies more than labelClippingHeight beyond the last
																	// shown one, upwards on a normal axis and downwards
																	// on a reversed one. For example, with the last
																	// label at y 300 and a height of 14, y 290 is hidden
																	// and y 280 is shown.
																	if (axisY.m_bCustomTicksEnabled)
																	{
																		if (bCustomTicks || lastLabelY == Int32.MaxValue)
																		{
																			enableTick = true;
																		}
																		else if (!axisY.m_bReversed && loc.Y < (lastLabelY - labelClippingHeight))
																		{
																			enableTick = true;
																		}
																		else if (axisY.m_bReversed && loc.Y > (lastLabelY + labelClippingHeight))
																		{
																			enableTick = true;
																		}

																		if (enableTick)
																		{
																			lastLabelY = (int)loc.Y;
																		}
																	}
																	else if (bCustomTicks || ((ynodeIndex % divider) == 0) || ((ynodeIndex == valueLength - 1) && (divider == 1)))
																	{
																		enableTick = true;
																	}
																}

																if (enableTick)
																{
																	// Label text is aligned like the major ticks, so
																	// Near labels end at their anchor and Far labels
																	// start at it; Center is used when the axis has no
																	// tick style.
																	Alignment textAlign = Alignment.Center;
																	if (axisY.m_majorTickStyle != null)
																	{
																		textAlign = axisY.m_majorTickStyle.m_enumAlignment;
																	}

																	drawItemList.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(loc, null, strLabelText, loc, labelFont, color,
																	   textAlign, Alignment.Far, axisY.m_dLabelsAngle, ref majorClip));
																}
															}

															p += 2;
														}


														//Minor ticks
														//===========================================================================
														axisY.JM = null;
														if (((axisY.m_minorGrid != null && axisY.m_minorGrid.m_bVisible) || (axisY.m_minorTickStyle != null && axisY.m_minorTickStyle.m_bVisible)) && axisY.m_bCustomTicksEnabled == false)
														{
															{
																if (!bLog)
																{
																	//get minor tick locations and sizes
																	axisY.JM = KKD(dataValues, axisY, axisY.m_dMinimum, axisY.m_dMaximum, 1, 1, iMinorX1, iMinorX2, top, top + height);
																}
																else
																{
																	axisY.JM = LKD(points, dataValues, false, axisY.m_iMinorDivCount, iMinorX1, iMinorX2, top, top + height, axisY.m_bReversed, axisY.m_dLogBase, axisY);
																}
															}
														}
												
														//make Axis graphical presentation
														float clipTop = 0;
														// rectGraph spans the plot horizontally between QZ
														// and SZ and this axis's segment vertically, then is
														// limited to the view background so strips and grid
														// lines stay inside it.
														axisY.GetGraphSegmentTopAndHeight(out clipTop, out height);
														RectangleF rectGraph = new RectangleF((int)QZ, clipTop, GraphRectWidth - QZ - SZ, height);
														rectGraph.Intersect(m_viewXY.m_rectBackground);

														////Grid STRIPS SETUP
														int arrayLength2 = points.Length;
														if (drawGrid)
														{
															//Layered and other layouts: only the grid axis gets the strips
															if ((gridStrips == XYAxisGridStrips.Both || gridStrips == XYAxisGridStrips.Y)
																&& (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented || i == yGridAxisIndex))
															{
																if (axisY.m_bCustomTicksEnabled)
																{
																	// Custom ticks are taken in pairs (0 and 1, 2 and 3,
																	// and so on), and each pair makes one band. For
																	// example, ticks at 0, 10, 20 and 30 give the bands
																	// 0–10 and 20–30, and an odd last tick is left
																	// unpaired.
																	int dataCount = axisY.AG.Count;
																	if (dataCount > 1)
																	{
																		for (int m = 0; m < dataCount; m++)
																		{
																			Arction.Wpf.SemibindableCharting.Axes.CustomAxisTick item = axisY.AG[m];
																			float startY = (int)axisY.APC(item.m_dValue, top, height);
																			m++;

																			if (m < dataCount)
																			{
																				Arction.Wpf.SemibindableCharting.Axes.CustomAxisTick endItem = axisY.AG[m];
																				float endY = (int)axisY.APC(endItem.m_dValue, top, height);

                                                                                float y1 = 0.0f;
                                                                                float y2 = 0.0f;
                                                                                bool dataValid = false;

																				//allow drawing between values in all cases
                                                                                if (dataValues.BC(item.m_dValue) && dataValues.BC(endItem.m_dValue))
																				{
                                                                                    y1 = startY;
                                                                                    y2 = endY;

                                                                                    dataValid = true;
																				}
                                                                                else if (dataValues.BC(item.m_dValue) && !dataValues.BC(endItem.m_dValue)) 
																				{
                                                                                    y1 = startY;
                                                                                    y2 = (int)axisY.APC(axisY.m_dMaximum, top, height);

                                                                                    dataValid = true;
																				}
                                                                                else if (!dataValues.BC(item.m_dValue) && dataValues.BC(endItem.m_dValue))
																				{
                                                                                    y1 = (int)axisY.APC(axisY.m_dMinimum, top, height);
                                                                                    y2 = endY;
                                                                                    dataValid = true;
																				}

                                                                                if (dataValid)
																				{
                                                                                    RectangleF outRect = new RectangleF();
                                                                                    outRect.X = QZ;
                                                                                    outRect.Width = GraphRectWidth - SZ - QZ;

                                                                                    outRect.Height = Math.Abs(y1 - y2);
                                                                                    outRect.Y = Math.Min(y1, y2);

                                                                                    m_lstElementGridRects.Add(outRect);
																				}
																			}
																		}
																	}
																}
																else if (arrayLength2 > 2)
																{
																	// BK is kept on the axis between passes and takes
																	// the first data value when it is 0 or when JB holds
																	// for it, so it remembers which values started a
																	// strip last time.
																	int n = 0;
                                                                    while ((ChartTools.JB(axisY.BK) || axisY.BK == 0) && n < dataValues.Length)
                                                                    {
                                                                        axisY.BK = dataValues[n++];
                                                                    }

                                                                    // The strip period is two tick spacings. If the
                                                                    // first tick's phase in the period differs from BK's
                                                                    // by more than an eighth of a period, strips start
                                                                    // at the second tick, which keeps the striping on
                                                                    // the same values while scrolling. For example, with
                                                                    // period 20, BK 20 and first tick 10, |10 − 0| > 2.5
                                                                    // means start at index 2; a first tick of 40 gives
                                                                    // 0, so index 0 is used.
                                                                    double stripPeriod = (dataValues[1] - dataValues[0]) * 2;
                                                                    int stripIndex = 0;
                                                                    if (stripPeriod / 8 < Math.Abs(Math.Abs(dataValues[0] % stripPeriod) - Math.Abs(axisY.BK % stripPeriod)))
                                                                    {
                                                                        axisY.BK = dataValues[1];
                                                                        stripIndex = 2;
                                                                    }
                                                                    else
                                                                    {
                                                                        axisY.BK = dataValues[0];
                                                                    }

                                                                    RectangleF outRect = new RectangleF();
                                                                    outRect.X = QZ;
                                                                    outRect.Y = RZ;
                                                                    outRect.Width = GraphRectWidth - SZ - QZ;

                                                                    int startIndex = stripIndex;
                                                                    // The non-custom path clears the shared list, so
                                                                    // only this axis's strips are drawn here; at least
                                                                    // two ticks are guaranteed, so points[2] and
                                                                    // dataValues[1] exist.
                                                                    m_lstElementGridRects.Clear();

                                                                    arrayLength2 = points.Length;
                                                                    outRect.Y = points[2].Y; //use first strip
                                                                   
                                                                    float height1 = Math.Abs(points[0].Y - points[2].Y);
                                                                    // direction is −1 on a normal axis because larger
                                                                    // values lie higher on screen, that is at smaller Y;
                                                                    // height1 is the pixel spacing between the first two
                                                                    // ticks.
                                                                    float direction = axisY.m_bReversed ? 1f : -1f;
                                                                    
                                                                    // Each rectangle spans one tick interval, ending at
                                                                    // points[startIndex] and starting two entries
                                                                    // earlier. Adding 4 skips one interval, which makes
                                                                    // the bands alternate. Before the first tick and
                                                                    // past the last, edges are projected from height1 so
                                                                    // strips still reach the segment edges. The loop
                                                                    // stops once a band leaves the clipTop..clipTop +
                                                                    // height range.
                                                                    while ((clipTop <= (outRect.Y + outRect.Height)) && ((height + clipTop) >= outRect.Y && startIndex <= (arrayLength2 + 2)))
                                                                    {
                                                                        float preY = 0;  
                                                                        float nowY = 0;
                                                                        nowY = startIndex < arrayLength2 ? points[startIndex].Y : outRect.Y + (outRect.Height + (2*height1)) * direction;

                                                                        preY = (startIndex <= 2 || startIndex > arrayLength2) ? nowY - (height1 * direction) : points[startIndex - 2].Y;
                                                                        outRect.Height = Math.Abs(preY - nowY);
                                                                        outRect.Y = Math.Min(nowY, preY);
                                                                        m_lstElementGridRects.Add(outRect);
                                                                        startIndex += 4;
                                                                    }
																}

																if (m_lstElementGridRects.Count > 0)
																{
																	// All strips of this axis are drawn in one call with
																	// the axis grid colour, clipped to rectGraph; the
																	// previous clip is restored afterwards so later
																	// drawing is unaffected.
																	RectangleF currentClip = m_rd.GetClipRect();
																	{
																		m_rd.SetClipRect(rectGraph);
																		object drawGridData = m_rd.MakeRectListDrawData(m_lstElementGridRects.ToArray(), axisY.m_colorGrid, axisY.m_colorGrid, m_viewXY.m_gradientStripDirection, m_viewXY.m_gradientStripAnglePhi, 
																			axisY.m_colorGrid);

																		m_rd.DrawWithDrawData(drawGridData);

																		DrawData.Dispose(drawGridData);

																		m_rd.SetClipRect(currentClip);
																	}
																}
															}
														}
														//LINES SETUP
														//MAKE TICK GRID LINES.
														PointFloat[] myDrawPoints = THD(points, top, top + height);

														if (drawGrid)
														{
															//grids
															RectangleF previousClip = m_rd.GetClipRect();
															m_rd.SetClipRect(rectGraph);

															//Minor grid
															if (axisY.m_minorGrid != null && axisY.m_minorGrid.m_bVisible && !axisY.m_bCustomTicksEnabled)
															{
																if (axisY.MI == null)
																{
																	m_rd.MakeLineDrawData(ref axisY.MI, MKD(axisY.JM, false, axisY.m_minorGrid), true, 1, unchecked((LinePattern)MathRoutines
																		.OneBits), 1, 0, axisY.m_minorGrid.m_color.ToArgb(), LineJointMitering.Extended, true, false);
																}

																m_rd.DrawWithDrawData(axisY.MI);
															}

															//Major grid
															if (axisY.m_majorGrid != null && axisY.m_majorGrid.m_bVisible)
															{
																if (axisY.NI == null)
																{
																	// For custom ticks the line data is built with
																	// colour 0 and the segments array from VSC, which
																	// receives the custom colours and label flags;
																	// non-custom grids use one colour from the major
																	// grid.
																	if (axisY.m_bCustomTicksEnabled)
																	{
																		int[] segments = axisY.VSC(myDrawPoints, iDataCustomColors, bDataLabels, m_viewXY, GraphRectPartialHeight, GraphRectWidth, axisY.m_majorGrid);
																		m_rd.MakeLineDrawData(MKD(myDrawPoints, false, axisY.m_majorGrid), true, (float)1f, unchecked((LinePattern)MathRoutines.OneBits),
																			1, new LineAntialias(), 0, LineJointMitering.Extended, true, false, segments, ref axisY.NI);
																	}
																	else
																	{
																		m_rd.MakeLineDrawData(ref axisY.NI, MKD(myDrawPoints, false, axisY.m_majorGrid), true, (float)1f, unchecked((LinePattern)MathRoutines.OneBits),
																			 1, new LineAntialias(), axisY.m_majorGrid.m_color.ToArgb(), LineJointMitering.Extended, true, false);
																	}
																}

																m_rd.DrawWithDrawData(axisY.NI);
															}
															m_rd.SetClipRect(previousClip);
														}



														if (drawAxes)
														{
															//AXIS
															//DRAW AXIS MAIN LINE.
															int drawingLineOffset = iAxisTickX;
															RectangleF axisRect = new RectangleF();
															float clickOffset = 0;
															if (axisY.m_enumAlignment == AlignmentHorizontal.Left)
															{
																drawingLineOffset += (int)axisY.m_dAxisThickness;
																axisRect.X = drawingLineOffset - (int)axisY.m_dAxisThickness;
																clickOffset = drawingLineOffset - axisY.m_scaleNib.m_size.m_fWidth;
															}
															else if (axisY.m_enumAlignment == AlignmentHorizontal.Center)
															{
																drawingLineOffset += (int)axisY.m_dAxisThickness / 2;
																axisRect.X = (float)drawingLineOffset - (float)axisY.m_dAxisThickness / 2;
																clickOffset = (float)drawingLineOffset - (float)axisY.m_scaleNib.m_size.m_fWidth / 2;
															}
															else if (axisY.m_enumAlignment == AlignmentHorizontal.Right)
															{
																axisRect.X = drawingLineOffset;
																clickOffset = drawingLineOffset;
															}
															axisRect.Width = (float)axisY.m_dAxisThickness;
															axisRect.Y = top;
															axisRect.Height = height;

															// PJ receives the axis body rectangle for this pass.
															axisY.PJ = axisRect;

															int stripIndex = 0;
															if (axisY.ML != null && axisY.ML.m_palette != null && axisY.ML.m_palette.m_listSteps != null)
															{
																stripIndex = axisY.ML.m_palette.m_listSteps.Count;
															}

															// enableStrips is recomputed per axis here, so only
															// this axis's own palette decides whether the
															// palette effect wraps its body drawing.
															enableStrips = axisY.m_bUsePalette && stripIndex > 0;

															//Active LUT
															if (enableStrips)
															{
																//Step 2, pCurrentTechnique->Apply(0); Can be done once, commit state?
																m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.PaletteStep, stripCount));

																if (m_rd.CurrentEffectLoaded())
																{
																	m_rd.CurrentEffectSetTechnique("Step");
																	EffectUpdateLUTValues(axisY, axisY.ML.m_palette);

																	m_rd.CurrentEffectBegin();
																	m_rd.CurrentEffectBeginPass(0);
																}
															}

															m_rd.DrawRect(axisRect, axisY.m_axisColor);
															
															// A highlighted axis gets an inner rectangle inset
															// by one pixel on each side, blended 50 toward white
															// for Simple or toward colorBlink for Blink; blinker
															// is incremented on every Blink draw.
															if (axisY.IsHighlighted())
															{
																if (axisY.m_mouseHighlight == MouseOverHighlight.Simple)
																{
																	m_rd.DrawRect(new RectangleF(axisRect.X + 1, axisRect.Y + 1, axisRect.Width - 2, axisRect.Height - 2), axisY.m_axisColor.CalculateGradient(Color.White, 50));
																}
																else if (axisY.m_mouseHighlight == MouseOverHighlight.Blink)
																{
																	blinker++;
																	m_rd.DrawRect(new RectangleF(axisRect.X + 1, axisRect.Y + 1, axisRect.Width - 2, axisRect.Height - 2), axisY.m_axisColor.CalculateGradient(colorBlink, 50));
																}
															}
															
															if (enableStrips)
															{
																m_rd.CurrentEffectEndPass();
																m_rd.CurrentEffectEnd();
															}
															//Draw each tick for each line from axisTop to axisBottom.

															if (axisY.m_minorTickStyle != null && axisY.JM != null && axisY.JM.Length > 0 && axisY.m_minorTickStyle.m_bVisible && axisY.m_bCustomTicksEnabled == false)
															{
																//make tickcolor of color array
																if (axisY.LI == null)
																{
																	PointFloat[] yTicks = THD(axisY.JM, top, top + height);
																	axisY.LI = m_rd.MakeLineDrawData(yTicks, true, 1, unchecked((LinePattern)MathRoutines.OneBits), 1, new LineAntialias(), axisY.m_minorTickStyle.m_color.ToArgb(), LineJointMitering.Extended, true, false);
																}
																m_rd.DrawWithDrawData(axisY.LI);
															}

															//Draw tickMajor to each tick
															if (axisY.m_majorTickStyle != null && points != null && arrayLength2 > 0 && axisY.m_majorTickStyle.m_bVisible)
															{
																// Custom-tick major ticks use per-tick colours from
																// iDataCustomColors. Calculated ticks dispose PL and
																// rebuild it on every pass with the tick style
																// colour.
																if (axisY.m_bCustomTicksEnabled)
																{
																	m_rd.MakeLineDrawData(myDrawPoints, true, (float)1f, unchecked((LinePattern)MathRoutines.OneBits),
																		   1, new LineAntialias(), 0, LineJointMitering.Extended, true, false, iDataCustomColors, ref axisY.PL);
																}
																else
																{
																	DrawData.DisposeAndNull(ref axisY.PL);
																	axisY.PL = m_rd.MakeLineDrawData(myDrawPoints, true, (float)1f, unchecked((LinePattern)MathRoutines.OneBits),
																		 1, new LineAntialias(), axisY.m_majorTickStyle.m_color.ToArgb(), LineJointMitering.Extended, true, false);
																}

																m_rd.DrawWithDrawData(axisY.PL);
															}


															//data strip
															if (isAtRightSide)
															{
																// The two scale nibs sit at the top and bottom of
																// the segment. RJ is the top nib on a normal axis
																// and the bottom one on a reversed axis, and QJ is
																// the other.
																RectangleF rect1 = new RectangleF(clickOffset, top, axisY.m_scaleNib.m_size.Width, axisY.m_scaleNib.m_size.Height);
																RectangleF rect2 = new RectangleF(clickOffset, top + height - axisY.m_scaleNib.m_size.Height, axisY.m_scaleNib.m_size.Width, axisY.m_scaleNib.m_size.Height);

																//Reverse when axis reversed
																if (axisY.m_bReversed)
																{
																	axisY.RJ = rect2;
																}
																else
																{
																	axisY.RJ = rect1;
																}

																m_rd.DrawRect(axisY.RJ, axisY.m_scaleNib.m_color);


																// The border colour is the nib colour blended 50
																// toward black. When SH or OJ match the H state, it
																// is blended toward white for Simple highlight or
																// toward colorBlink for Blink instead. It is drawn
																// as an inner rectangle inset by one pixel.
																Color rectColorBorder = axisY.m_scaleNib.m_color.CalculateGradient(Color.Black, 50);

																if (axisY.SH == AxisXYBase.ac.H || axisY.OJ == AxisXYBase.u.H)
																{
																	if (axisY.m_mouseHighlight == MouseOverHighlight.Simple)
																	{
																		rectColorBorder = axisY.m_scaleNib.m_color.CalculateGradient(Color.White, 50);
																	}
																	else if (axisY.m_mouseHighlight == MouseOverHighlight.Blink)
																	{
																		blinker++;
																		rectColorBorder = axisY.m_scaleNib.m_color.CalculateGradient(colorBlink, 50);
																	}
																}

																m_rd.DrawRect(new RectangleF(axisY.RJ.X + 1, axisY.RJ.Y + 1, axisY.RJ.Width - 2, axisY.RJ.Height - 2), rectColorBorder);

																if (axisY.m_bReversed)
																{
																	axisY.QJ = rect1;
																}
																else
																{
																	axisY.QJ = rect2;
																}

																m_rd.DrawRect(axisY.QJ, axisY.m_scaleNib.m_color);

																rectColorBorder = axisY.m_scaleNib.m_color.CalculateGradient(Color.Black, 50);

																// QJ uses the same colour rules as RJ, but the match
																// is on the F states.
																if (axisY.SH == AxisXYBase.ac.F || axisY.OJ == AxisXYBase.u.F)
																{
																	if (axisY.m_mouseHighlight == MouseOverHighlight.Simple)
																	{
																		rectColorBorder = axisY.m_scaleNib.m_color.CalculateGradient(Color.White, 50);
																	}
																	else if (axisY.m_mouseHighlight == MouseOverHighlight.Blink)
																	{
																		blinker++;
																		rectColorBorder = axisY.m_scaleNib.m_color.CalculateGradient(colorBlink, 50);
																	}
																}

																m_rd.DrawRect(new RectangleF(axisY.QJ.X + 1, axisY.QJ.Y + 1, axisY.QJ.Width - 2, axisY.QJ.Height - 2), rectColorBorder);
															}
															

															//Reset title clipping graphics
															if (axisY.m_title != null)
															{
																// The title rectangle is cleared on each axes pass,
																// so a hidden title or a skipped axis does not keep
																// the previous frame's rectangle.
																axisY.m_title.m_rectDraw = Rectangle.Empty;
															}

															//Now here the title setup
															if (axisY.m_title != null && axisY.m_title.m_bVisible)
															{
																drawingLineOffset = iAxisTickX;
																int axisTitleOffset = axisY.m_title.m_iDistanceFromAxis;

																// With title auto placement, the title is moved off
																// the axis by the tick length plus gap, plus DG when
																// labels are visible. For example, 8 + 3 + 40 moves
																// it 51 pixels left or right. Custom ticks use KMC
																// when it is longer than the tick. The title's own
																// distance is set to 0 for FID and restored right
																// after.
																if (yTitleAutoPlacement)
																{
																	YAxisTitleAlignmentHorizontal axisTitleAlignment = axisY.m_title.m_enumHorizAlign;

																	//Define Axis width
																	int drawLenght = 0;
																	if (axisY.m_majorTickStyle != null && axisY.m_majorTickStyle.m_bVisible)
																	{
																		drawLenght = axisY.m_majorTickStyle.m_iLineLength;
																	}

																	int customTickWidth = 0;
																	if (axisY.m_bCustomTicksEnabled)
																	{
																		customTickWidth = axisY.KMC();                                                                                                          
																		if (drawLenght < customTickWidth)
																		{
																			drawLenght = customTickWidth;
																		}
																	}

																	int dataLabelGap = (int) (drawLenght + axisY.m_fLabelTickGap);
																	if (axisY.m_bLabelsVisible)
																	{
																		dataLabelGap += (int)axisY.DG;
																	}

																	if (axisTitleAlignment == YAxisTitleAlignmentHorizontal.Right)
																	{
																		drawingLineOffset += dataLabelGap;
																	}
																	else if (axisTitleAlignment == YAxisTitleAlignmentHorizontal.Left)	//Left
																	{
																		drawingLineOffset -= dataLabelGap;
																	}

																	//Reset axis distance only, offset is based on major the tick length
																	axisY.m_title.m_iDistanceFromAxis = 0;
																}

																//asetetaan y sijainti samanticksin mukaan
																// draw Y axisY Title
																Arction.RenderingDefinitions.BatchTextDrawItem titleItem = FID(axisY, axisY.m_title, drawingLineOffset, top, top + height, ref axisTitleDrawList, ref leftLabelDrawList);
																axisY.m_title.m_iDistanceFromAxis = axisTitleOffset;
																// The title's measured size XDB is cached and
																// measured with TV only while it is empty. The
																// background rectangle is centred on the location
																// from QBD and is then drawn by IHD with the title's
																// fill, border and angle.
																PointFloat titleLoc = QBD(titleItem, TV);

																if (axisY.m_title.XDB == RectangleF.Empty)
																{
																	axisY.m_title.XDB = TV(axisY.m_title.m_strTitleText, axisY.m_title.m_font.m_fontWinforms);
																}

																float posX = titleLoc.X - axisY.m_title.XDB.Width / 2f;
																float posY = titleLoc.Y - axisY.m_title.XDB.Height / 2f;
																float width = axisY.m_title.XDB.Width;
																float height2 = axisY.m_title.XDB.Height;
                                                                RectangleF backInfo = new RectangleF(posX, posY, width, height2);
																
																// m_rectDraw keeps an integer copy of the background
																// rectangle, truncated toward zero, before TQD is
																// called.
																axisY.m_title.m_rectDraw = new Rectangle(new System.Drawing.Point((int)backInfo.Location.X, (int)backInfo.Location.Y), new System.Drawing.Size((int)backInfo.Size.Width, (int)backInfo.Size.Height));
																axisY.m_title.TQD();

																IHD(backInfo, new PointFloat(0.5f, 0.5f), axisY.m_title.m_fill, false, RectangleF.Empty, axisY.m_title.m_dAngle, axisY.m_title.m_border.m_style, axisY.m_title.m_border.m_fWidth, 
																	axisY.m_title.m_border.m_color1, axisY.m_title.m_border.m_color2, false);

																// Only the title that equals VUB.Item and has
																// highlighting enabled gets its text colour replaced
																// by MHD.
																if (axisY.m_title == m_viewXY.VUB.Item && axisY.m_title.m_mouseHighlight != MouseOverHighlight.None)
																{
																	titleItem.m_color = MHD(axisY.m_title);
																}
															}

															//Reset units graphics clipping attributes
															if (axisY.m_units != null)
															{
																axisY.m_units.m_rectDraw = Rectangle.Empty;
															}

															if (axisY.m_units != null && axisY.m_units.m_bVisible)
															{
																drawingLineOffset = iAxisTickX;
																int axisTitleOffset = axisY.m_units.m_iDistanceFromAxis;

																// The units label follows the same auto placement as
																// the title, except that custom tick widths from KMC
																// are not considered.
																if (yTitleAutoPlacement)
																{
																	YAxisTitleAlignmentHorizontal axisTitleAlignment = axisY.m_units.m_enumHorizAlign;

																	//Define Axis width
																	int drawLenght = 0;
																	if (axisY.m_majorTickStyle != null && axisY.m_majorTickStyle.m_bVisible)
																	{
																		drawLenght = axisY.m_majorTickStyle.m_iLineLength;
																	}
																	
																	int dataLabelGap = (int) (drawLenght + axisY.m_fLabelTickGap);
																	if (axisY.m_bLabelsVisible)
																	{
																		dataLabelGap += (int)axisY.DG;
																	}

																	if (axisTitleAlignment == YAxisTitleAlignmentHorizontal.Left)
																	{
																		drawingLineOffset -= dataLabelGap;
																	}
																	else if (axisTitleAlignment == YAxisTitleAlignmentHorizontal.Right)	//Right
																	{
																		drawingLineOffset += dataLabelGap;
																	}
																	//Reset axis distance only, offset is based on major the tick length
																	axisY.m_units.m_iDistanceFromAxis = 0;
																}


																//Y axisY units
																Arction.RenderingDefinitions.BatchTextDrawItem unitItem = FID(axisY, axisY.m_units, drawingLineOffset, top, top + height, ref axisTitleDrawList, ref leftLabelDrawList);
																axisY.m_units.m_iDistanceFromAxis = axisTitleOffset;

																// The units font is recreated with LSE when it is
																// missing, before the units text is measured with
																// it.
																if (axisY.m_units.m_font.m_fontWinforms == null)
																{
																	axisY.m_units.m_font.LSE();
																}

																if (axisY.m_units.XDB == RectangleF.Empty)
																{
																	axisY.m_units.XDB = TV(axisY.m_units.m_strTitleText, axisY.m_units.m_font.m_fontWinforms);
																}

																PointFloat unitLoc = QBD(unitItem, TV);

																float posX = unitLoc.X - axisY.m_units.XDB.Width / 2f;
																float posY = unitLoc.Y - axisY.m_units.XDB.Height / 2f;
																float width = axisY.m_units.XDB.Width;
																float height2 = axisY.m_units.XDB.Height;
																RectangleF backInfo = new RectangleF(posX, posY, width, height2);

																axisY.m_units.m_rectDraw = new Rectangle(new System.Drawing.Point((int)backInfo.Location.X, (int)backInfo.Location.Y), new System.Drawing.Size((int)backInfo.Size.Width, (int)backInfo.Size.Height));
																axisY.m_units.TQD();

																IHD(backInfo, new PointFloat(0.5f, 0.5f), axisY.m_units.m_fill, false, RectangleF.Empty, axisY.m_units.m_dAngle, axisY.m_units.m_border.m_style, axisY.m_units.m_border.m_fWidth, axisY.m_units.m_border.m_color1, axisY.m_units.m_border.m_color2, false);

																if (axisY.m_units == m_viewXY.VUB.Item && axisY.m_units.m_mouseHighlight != MouseOverHighlight.None)
																{
																	unitItem.m_color = MHD(axisY.m_units);
																}
															}
														}


														//AxisY's miniscale
														if (axisY.m_miniScale != null)
														{
															// Miniscales are drawn in the axes pass with the
															// clip set to RectangleF.Empty, and the previous
															// clip is restored afterwards.
															if (drawAxes && axisY.m_miniScale.m_bVisible)
															{
																RectangleF prevClip = m_rd.GetClipRect();

																m_rd.SetClipRect(RectangleF.Empty);

																int stackedLabelYOffset = 0;
																int woff = 0;

																//This will allow all other labels to be come in small columns , which would be CHAOS!
																if (yAxesLayout == YAxesLayout.Layered)
																{
																	int j = 0; 
																	int cc = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
																	for (; j < cc; j++)
																	{
																		if (m_viewXY.m_listYAxes[j] != axisY)
																		{
																			if (m_viewXY.m_listYAxes[j].m_miniScale.m_enumHorizAlign == axisY.m_miniScale.m_enumHorizAlign && m_viewXY.m_listYAxes[j].m_miniScale.m_enumVertAlign == axisY.m_miniScale.m_enumVertAlign)
																			{
																				stackedLabelYOffset += 1;
																			}
																		}
																		else
																		{
																			woff = j;
																		}
																	}
																}

																int labelXOffset = 0;
																int labelYOffset = 0;
																// Miniscales that share a corner are spread in steps
																// of twice their preferred width. For example, with
																// width 20, two other matching axes and woff 1: Left
																// gives 40, Center gives −60 + 40 + 20 = 0, and
																// Right gives 40 − 80 = −40. labelYOffset stays 0.
																if (stackedLabelYOffset > 0)
																{
																	if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Left)
																	{
																		labelXOffset = woff * axisY.m_miniScale.m_preferredSize.Width * 2;
																	}
																	else if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Center)
																	{
																		labelXOffset = -(stackedLabelYOffset + 1) * axisY.m_miniScale.m_preferredSize.Width * 2 / 2 + woff * axisY.m_miniScale.m_preferredSize.Width * 2 + axisY.m_miniScale.m_preferredSize.Width;
																	}
																	else if (axisY.m_miniScale.m_enumHorizAlign == AlignmentHorizontal.Right)
																	{
																		labelXOffset = woff * axisY.m_miniScale.m_preferredSize.Width * 2 - (stackedLabelYOffset) * axisY.m_miniScale.m_preferredSize.Width * 2;
																	}
																}


																WHD(axisY, top, top + height, labelXOffset, labelYOffset, ref rightLabelDrawList);
																m_rd.SetClipRect(prevClip);
															}
														}
													}
												}
											}
										}

										// Tick labels are drawn only after every axis has been
										// processed, under the current clip, and then passed to
										// the auto label locator together with the miniscale and
										// title batches.
										m_rd.DrawRotatedStringBatch(drawItemList, false);
										m_viewXY.m_autoLabelLocator.KNE(drawItemList);

										//Title last, independent on the axis draw order
										m_viewXY.m_autoLabelLocator.KNE(rightLabelDrawList);
										m_viewXY.m_autoLabelLocator.KNE(axisTitleDrawList);

										//Draw the unit ticks, if any
										//Reset clipping, because all below is from samespace than the Y labels
										RectangleF currentClipping = m_rd.GetClipRect();
										m_rd.SetClipRect(RectangleF.Empty);

										if (rightLabelDrawList.Count > 0)
										{
											m_rd.DrawRotatedStringBatch(rightLabelDrawList, false);
										}

										// RCC is emptied on every pass, and this pass's left-side
										// items from FID are added to it, so RCC holds only the
										// current frame's entries.
										if (m_viewXY.RCC != null)
										{
											m_viewXY.RCC.Clear();
										}

										if (axisTitleDrawList.Count > 0)
										{
											m_rd.DrawRotatedStringBatch(axisTitleDrawList, false);
										}

										if (leftLabelDrawList.Count > 0)
										{
											m_viewXY.RCC.AddRange(leftLabelDrawList);
										}

										//Reset back
										m_rd.SetClipRect(currentClipping);
										// GB is called on all four batch lists once they have been
										// drawn or handed on.
										drawItemList.GB();
										rightLabelDrawList.GB();
										axisTitleDrawList.GB();
										leftLabelDrawList.GB();
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
                // Any failure in any axis ends the pass for the remaining axes and is reported as
                // a warning with the exception text and stack trace instead of being thrown.
                IIC(MessageSeverity.Warning, MessageType.Unknown, this, ex.ToString(), ex.StackTrace, false, ex);
			}
		}
    }
}
