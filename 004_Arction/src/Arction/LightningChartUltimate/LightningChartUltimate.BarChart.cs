/*
 * Draws the bar series of an XY view for one X axis with GDI calls, one Y axis at a time. For each
 * Y axis it gathers the visible bar series bound to that axis pair, clears their per-draw
 * rectangle and value lists, works out sub-bar offsets and the overlay index, and lets
 * CalculateBarRectangles lay out the bars. Drawing then runs in passes: shadows for the gathered
 * series, then bar faces and their labels, then, when bar stacking is on, the labels that were
 * held back. The GDI clip rectangle is shared state that each step sets for itself and in most
 * places saves and restores. Bar fills are also changed for highlighting and gradient direction
 * and set back after drawing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using SharedDirect3D9;
using Arction.LightningChartUltimate.Implementation;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Legends;
using Arction.LightningChartUltimate.ColorPalettes;
using Arction.LightningChartUltimate.Labels;
using Arction.LightningChartUltimate.Coordinates;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.CursorXY;

namespace Arction.LightningChartUltimate
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
	{
		#region Render BarChart

		/// <summary>
		/// Renders bars and labels for every Y axis against the given X axis, inside rectGraph in
		/// pixels. Per-series results (bar rectangles, fills, label bounds) are kept on the series
		/// and the axis, so later code reads what this call leaves there.
		/// </summary>
		private void DrawBarsV2(AxisX axisX, System.Drawing.Rectangle rectGraph)
		{
			// These hold one Y axis's stack segment in pixels. They are reassigned per axis and
			// per series; all series drawn for an axis share that axis, so the values stay the
			// same within one axis iteration.
			float fStackSegmentTopPx = 0.0f;
			float fStackSegmentHeightPx = 0.0f;

			// Called once, before any axis is processed, with a rectangle covering the whole GDI
			// panel size.
			GDI.ExcludeClip(new System.Drawing.RectangleF(0, 0, this.m_iGdiPanelWidth, this.m_iGdiPanelHeight), 0, Color.White, Color.White, 0);

			// Reused: first the largest value count across the gathered series, later the number
			// of bar rectangles of the series being drawn.
			int iBars;
			List<Axes.AxisY> listYAxes = this.m_viewXY.m_listYAxes;
			for (int iYAxis = 0, iYAxisCount = listYAxes.Count; iYAxis < iYAxisCount; iYAxis++)
			{
				Axes.AxisY axisY = listYAxes[iYAxis];
				axisY.GetGraphSegmentTopAndHeight(out fStackSegmentTopPx, out fStackSegmentHeightPx);

				// Keeps the order of m_listBarSeries; the later passes index this list from 0 up
				// to the count returned below.
				List<Arction.LightningChartUltimate.SeriesXY.BarSeries> listBarSeries = new List<Arction.LightningChartUltimate.SeriesXY.BarSeries>();
				iBars = 0;
				int iOverlayBarsIndex = -1;
				int iOverlayBarsCount = 0;
				// Computed once per Y axis from its segment and handed on unchanged to
				// CalculateBarRectangles.
				float OVERLAYED_BARS_TOTAL_HEIGHT_PERCENTAGE = axisY.CalculateScalingCoefficientForOffsetCalculations(0, fStackSegmentTopPx, fStackSegmentHeightPx);
				foreach (BarSeries series in this.m_viewXY.m_listBarSeries)
				{
					// Only visible series whose Y axis is this axis and whose X axis is the given
					// one take part; the rest are left untouched on this pass.
					if ((series.m_bVisible == true) && (series.m_axisY == axisY) && (series.m_axisX == axisX))
					{
						series.m_listBarRect.Clear(); //This will make sure there's no remainder bars from last draw call
						// Cleared together with the rectangles; the gradient flip further down
						// reads this list by bar index, so it has to be refilled by the layout
						// step before then.
						series.m_listBarValues.Clear();
						listBarSeries.Add(series);
						if (series.m_aValues.Length > iBars)
						{
							iBars = series.m_aValues.Length;
						}
					}
				}
				{
					// The axis takes the new list before it is filled, so anything added to
					// subbarOffsets during this draw is also seen through
					// axisY.m_listSubBarOffsets.
					List<Grid> subbarOffsets = new List<Grid>();
					axisY.m_listSubBarOffsets = subbarOffsets;

					// The returned count bounds both drawing loops over listBarSeries, so it must
					// not exceed the number of gathered series.
					int count = DetermineMaximumBarsCount(listBarSeries, iBars, subbarOffsets);

					//Calculate number of overlayed bars
					iOverlayBarsCount = subbarOffsets.Count;
					iOverlayBarsIndex = DetermineOverlayedBarsIndex(axisX, iOverlayBarsIndex, iOverlayBarsCount, subbarOffsets);

					{
						RectangleF labelBoundingBoxPx = new RectangleF();
						// After this call each series' m_listBarRect and m_listBarValues are read
						// as the bars to draw, with index j pairing rectangle j, value j and fill
						// j.
						this.CalculateBarRectangles(axisX, fStackSegmentTopPx, fStackSegmentHeightPx, axisY, iOverlayBarsIndex, iOverlayBarsCount, OVERLAYED_BARS_TOTAL_HEIGHT_PERCENTAGE, subbarOffsets, ref labelBoundingBoxPx);

						// Reset first so an axis with no sub-bar offsets ends with both references
						// null rather than values from a previous draw.
						axisY.m_firstSubBarOffset = null;
						axisY.m_lastSubBarOffset = null;
						if (iOverlayBarsCount > 0)
						{
							axisY.m_firstSubBarOffset = subbarOffsets[0];
							axisY.m_lastSubBarOffset = subbarOffsets[subbarOffsets.Count - 1];
						}

						float fRectGraphLeft = rectGraph.Left;
						float fRectGraphRight = rectGraph.Right;
						float fRectGraphTop = rectGraph.Top;
						float fRectGraphBottom = rectGraph.Bottom;
						// Layered is used when the view has no axis layout object; only Stacked
						// and Segmented layouts limit clipping to a stack segment below.
						YAxesLayout enumGraphLayout = YAxesLayout.Layered;
						if (this.m_viewXY.m_axisLayout != null)
						{
							enumGraphLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;
						}

						{
							#region Render Shades

							// Render SHADE
							for (int i = 0; i < count; i++)
							{
								BarSeries series = listBarSeries[i];
								// Series without both axes get no shadow; the bar pass below has
								// no such check.
								if (series.m_axisX == null || series.m_axisY == null)
									continue;
								// Get AxisY related vertical new coordinates
								series.m_axisY.GetGraphSegmentTopAndHeight(out fStackSegmentTopPx, out fStackSegmentHeightPx);
								// SHADE
								GdiObject shadow;
								shadow = null;
								if (series.m_shadowInflate != null)
								{
									// When m_shadowInflate is set, a region is built from the
									// series over the X range, and it is excluded from the clip
									// before drawing.
									shadow = this.CreateBarExcludeRegion(series, axisX.m_dMinimum, axisX.m_dMaximum, fStackSegmentTopPx, fStackSegmentHeightPx);
								}
								if (series.m_shadow.m_bVisible == true)
								{
									// The clip in force is saved here and put back once the shadow
									// has been drawn.
									RectangleF ldcClip = GDI.ClipGetRectF();
									GDI.ClipSetRectF(m_viewXY.m_rectGraphArea);
									// One entry per bar rectangle so index j stays aligned with
									// m_listBarRect even for bars that are skipped.
									RectangleF[] shadowRects = new RectangleF[series.m_listBarRect.Count];
									for (int j = 0; j < series.m_listBarRect.Count; j++)
									{
										RectangleF currentBar = series.m_listBarRect[j];

										// Check if rectangle is in view bounds
										bool bBarNotVisible = Math.Max(currentBar.Right + series.m_shadow.m_offset.m_iX, currentBar.Right) < fRectGraphLeft
											|| fRectGraphRight < Math.Min(currentBar.Left, currentBar.Left + series.m_shadow.m_offset.m_iX)
											|| Math.Max(currentBar.Bottom, currentBar.Bottom + series.m_shadow.m_offset.m_iY) < fRectGraphTop
											|| fRectGraphBottom < Math.Min(currentBar.Top, currentBar.Top + series.m_shadow.m_offset.m_iY);

										// The test uses the union of the bar and its shifted
										// shadow. Example: bar Right 50, shadow offset X 5, graph
										// left 60 gives max(55, 50) = 55 < 60, so the bar counts
										// as out of view.
										if (!bBarNotVisible)
										{
											shadowRects[j].X = currentBar.X + series.m_shadow.m_offset.m_iX;
											shadowRects[j].Y = currentBar.Y + series.m_shadow.m_offset.m_iY;
											shadowRects[j].Width = currentBar.Width;
											shadowRects[j].Height = currentBar.Height;
										}
										else
										{
											// A skipped bar keeps a zero-width entry with X and Y
											// at their default of 0, rather than being removed, to
											// keep the indices aligned.
											shadowRects[j].Width = 0;
										}
									}


									// A single brush object covers all of the series' shadow
									// rectangles, drawn in the shadow color.
									GdiObject ldcBrushShadow = GDI.BrushSolid(shadowRects, series.m_shadow.m_color, series.m_shadow.m_color, Direction.None, 0, series.m_shadow.m_color);
									// With m_bLimitYToStackSegment on a Stacked or Segmented
									// layout, clipping is cut down to this axis's segment.
									// Example: graph top 20 and bottom 300, segment top 100 and
									// height 50 give a clip from y 100 to 150.
									if (series.m_bLimitYToStackSegment == true)
									{
										if (enumGraphLayout == YAxesLayout.Stacked || enumGraphLayout == YAxesLayout.Segmented)
										{
											RectangleF rectSegment = ((RectangleF)rectGraph);
											rectSegment.Y = (fStackSegmentTopPx);
											rectSegment.Height = (fStackSegmentHeightPx);
											rectSegment.Intersect(rectGraph);
											GDI.ClipSetRectF(rectSegment);
										}
										else
										{
											GDI.ClipSetRectF(rectGraph);
										}
									}
									else
									{
										GDI.ClipSetRectF(rectGraph);
									}

									if (shadow != null)
									{
										// Called with no argument and then with the shadow region,
										// before the render call.
										GDI.ExcludeClip();
										GDI.ExcludeClip(shadow);
									}
									GDI.Render(ldcBrushShadow);
									GDI.ClipSetRectF(ldcClip);
								}
								else
								{
									// A series whose shadow is hidden has its stored label bounds
									// set to null on this pass.
									series.m_rectLabelBounds = null;
								}
							}

							#endregion Render Shades

							#region Render Bars, Labels and 3D sides, where applicable

							// Render BARS and LABELS and 3D sides
							List<List<TextLine>> barLabelLineTextList = new List<List<TextLine>>();
							// These lists are filled together only for deferred labels (stacking
							// on) and are read by the same index after the bar loop, so they must
							// always grow in step.
							List<Arction.LightningChartUltimate.SeriesXY.BarSeries> barsWithLabelList = new List<Arction.LightningChartUltimate.SeriesXY.BarSeries>();
							List<RectangleF> barLabelBoundsList = new List<RectangleF>();
							List<RectangleF> barLabelClipList = new List<RectangleF>();
							List<bool> labelModeList = new List<bool>();
							for (int i = 0; i < count; i++)
							{
								BarSeries series = listBarSeries[i];

								// From here iBars is this series' own rectangle count, which also
								// bounds its label loop.
								iBars = series.m_listBarRect.Count;

								// Get AxisY related vertical new coordinates
								RectangleF rCurrentClip = GDI.ClipGetRectF();
								// rCurrentClip, captured just above, is restored once this series'
								// bars and labels are done.
								series.m_axisY.GetGraphSegmentTopAndHeight(out fStackSegmentTopPx, out fStackSegmentHeightPx);
								// SHADE
								GdiObject shadow;
								shadow = null;
								if (series.m_shadowInflate != null)
								{
									shadow = this.CreateBarExcludeRegion(series, axisX.m_dMinimum, axisX.m_dMaximum, fStackSegmentTopPx, fStackSegmentHeightPx);
								}
								// DRAW BARS AND LABELS
								if (iBars > 0)
								{

									// The highlight look applies when the series is flagged as
									// highlighted, or when the mouse is over it and a highlight
									// mode other than None is set.
									bool bIsMouseOverHighlighted = (series.m_bHighlighted == true) || ((series.m_mouseOverState != MouseOverState.None) && (series.m_mouseHighlight != MouseOverHighlight.None));
									// Backup original series gradient settings.
									Color colorBorder = series.m_colorBorder;
									// Create bar gradients.
									if (bIsMouseOverHighlighted == true)
									{
										ChartTools.CalcGradient(series.m_colorBorder, Color.Black, 50);
									}

									// Create (new) bar palettes if needed!
									while (series.m_listBarFills.Count < iBars)
									{
										// Copies of the series fill are added until there is at
										// least one fill per bar rectangle.
										Fill bitmapFill = Fill.CreateCopy(series.m_fill, true);
										series.m_listBarFills.Add(bitmapFill);
									}

									// Palette is recalculated, e.g. Mouse over
									if (series.m_listBarFills.Count > series.m_listBarRect.Count)
									{
										// Fills beyond the number of rectangles are removed, so
										// fill j matches rectangle j while the bars are drawn.
										for (int j = series.m_listBarRect.Count; j < series.m_listBarFills.Count; j++)
										{
											series.RemoveBarFills(series.m_listBarRect.Count, series.m_listBarFills.Count - series.m_listBarRect.Count);
										}
									}
									// Memory optimization
									int iPaletteSize = series.m_listBarFills.Count;
									// The saved colors come from the series' own fill, not from
									// each bar fill, and are the values written back to every bar
									// fill after drawing.
									Color colorFillOriginal = series.m_fill.m_color;
									Color colorFillGradientOriginal = series.m_fill.m_colorGradient;
									Color colorFillTintOriginal = series.m_fill.m_bitmapFill.m_imageTintColor;
									double ldbGradientDirection = series.m_fill.m_dGradientDirection;
									GradientFill gradientFillType = series.m_fill.m_enumGradientFillType;
									if (bIsMouseOverHighlighted == true)
									{
										if (series.m_mouseHighlight == MouseOverHighlight.Blink)
										{
											// The counter goes up once for each highlighted
											// blinking series on each draw.
											this.m_iBlinkCounter++;
											for (int j = 0; j < iPaletteSize; j++)
											{
												// Each bar fill's color, gradient color and bitmap
												// tint are derived from the original and the blink
												// color with a parameter of 50, while the gradient
												// fill type is copied from the series fill.
												series.m_listBarFills[j].m_color = ChartTools.CalcGradient(colorFillOriginal, this.m_colorBlink, 50);
												series.m_listBarFills[j].m_colorGradient = ChartTools.CalcGradient(colorFillGradientOriginal, this.m_colorBlink, 50);
												series.m_listBarFills[j].m_bitmapFill.m_imageTintColor = ChartTools.CalcGradient(colorFillTintOriginal, this.m_colorBlink, 50);
												series.m_listBarFills[j].m_enumGradientFillType = gradientFillType;
											}
										}
										else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
										{
											for (int j = 0; j < iPaletteSize; j++)
											{
												// Same as blinking but with the simple highlight
												// color, and the blink counter is not touched.
												series.m_listBarFills[j].m_color = ChartTools.CalcGradient(colorFillOriginal, DefaultColors.SimpleHighlightGradient, 50);
												series.m_listBarFills[j].m_colorGradient = ChartTools.CalcGradient(colorFillGradientOriginal, DefaultColors.SimpleHighlightGradient, 50);
												series.m_listBarFills[j].m_bitmapFill.m_imageTintColor = ChartTools.CalcGradient(colorFillTintOriginal, DefaultColors.SimpleHighlightGradient, 50);
												series.m_listBarFills[j].m_enumGradientFillType = gradientFillType;
											}
										}
									}

									// Rotate gradients
									int iBarPaletteCount = series.m_listBarFills.Count;
									List<double> originalRotations = null;
									if (0 < iBarPaletteCount)
									{
										// The current directions are saved so the flip below can
										// be undone once the bars have been drawn.
										originalRotations = new List<double>(iBarPaletteCount);
										for (int j = 0; j < iBarPaletteCount; j++)
										{
											originalRotations.Add(series.m_listBarFills[j].m_dGradientDirection);
										}
										for (int j = 0; j < iBarPaletteCount; j++)
										{
											// Bars with negative values get a mirrored gradient
											// taken from the series direction. Example: direction
											// 90 gives 360 - 90 = 270; direction 450 gives 360 -
											// (450 % 360) = 270.
											if (series.m_listBarValues[j] < 0)
											{
												series.m_listBarFills[j].m_dGradientDirection = 360.0 - (ldbGradientDirection % 360);
											}
										}
									}

									// The graph area is set as the clip first and then narrowed to
									// the stack segment when the series is limited to it.
									GDI.ClipSetRectF(rectGraph);
								
									if (series.m_bLimitYToStackSegment == true)
									{
										if (enumGraphLayout == YAxesLayout.Stacked || enumGraphLayout == YAxesLayout.Segmented)
										{
											RectangleF rectSegment = ((RectangleF)rectGraph);
											rectSegment.Y = (fStackSegmentTopPx);
											rectSegment.Height = (fStackSegmentHeightPx);
											rectSegment.Intersect(rectGraph);
											GDI.ClipSetRectF(rectSegment);
										}
										else
										{
											GDI.ClipSetRectF(rectGraph);
										}
									}
									else
									{
										GDI.ClipSetRectF(rectGraph);
									}

									if (shadow != null)
									{
										GDI.ExcludeClip();
										GDI.ExcludeClip(shadow);
									}
									// All bars of the series are drawn in one call, using
									// rectangle j with fill j and the series border color and
									// width.
									this.DrawBarRectangles(series.m_listBarRect, series.m_listBarFills, 0, series.m_fBorderWidth, series.m_colorBorder, false);

									// Set direction back
									if (originalRotations != null)
									{
										// Each fill gets back the gradient direction saved before
										// the flip for negative values.
										for (int j = 0; j < iBarPaletteCount; j++)
										{
											series.m_listBarFills[j].m_dGradientDirection = originalRotations[j];
										}
									}

									// Recover series setting back to original if we used the mouse over shades.
									if (bIsMouseOverHighlighted == true)
									{
										// The saved colors are written back to the series fill and
										// to every bar fill, so the next draw starts from the
										// un-highlighted colors.
										series.m_fill.m_color = colorFillOriginal;
										series.m_fill.m_colorGradient = colorFillGradientOriginal;
										for (int j = 0; j < iPaletteSize; j++)
										{
											series.m_listBarFills[j].m_color = colorFillOriginal;
											series.m_listBarFills[j].m_colorGradient = colorFillGradientOriginal;
											series.m_listBarFills[j].m_bitmapFill.m_imageTintColor = colorFillTintOriginal;
										}
									}
								}

								// Label formation for Bars
								for (int j = 0; j < iBars; j++)
								{
									// The label of rectangle j uses the text and value at index j
									// of m_aValues, so both must line up with the laid-out
									// rectangles.
									RectangleF rBar = series.m_listBarRect[j];
									if ((series.m_labelStyle.m_bVisible == true) && (series.m_aValues[j].Text != null) && (series.m_aValues[j].Text.Length > 0))
									{
										double dBarValue = series.m_aValues[j].Value;
										RectangleF rectBounds = series.m_aValues[j].m_rectGdiTextBounds;
										// For a non-zero angle the text box is replaced by the
										// width and height of its rotated extents. Example: a
										// 40×10 box at 90° becomes about 10×40.
										if (series.m_labelStyle.m_dAngle % 360 != 0)
										{
											float radians = SharpDX.MathUtil.DegreesToRadians((float)series.m_labelStyle.m_dAngle);
											float newWidth;
											float newHeight;
											float left;
											float right;
											float top;
											float bottom;
											
											RotationHelper.GetRotatedExtents(rectBounds.Width, rectBounds.Height, radians, out right, out left, out bottom, out top);
											newWidth = right - left;
											newHeight = bottom - top;
											rectBounds.Width = newWidth;
											rectBounds.Height = newHeight;
										}

										// Formulate location for label text
										Alignment labelAlignment = Alignment.Center;
										Alignment verticalAlignment = Alignment.Center;
										int iTextX = 0;
										float fTextY = 0;
										bool bSpecialVertical = false;
										bool bSpecialH = false;
										if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarCenter)
										{
											// Both the rounded vertical middle of the bar and
											// center alignment place the label over the bar's
											// center.
											fTextY = MathRoutines.RoundToInt(rBar.Y + (rBar.Height / 2));
											verticalAlignment = Alignment.Center;
										}
										else if ((series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop) || (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom))
										{
											// Check whether the label is placed at the top edge of the bar.
											bool bAtTop = false;
											// Local copies, because they are negated below when
											// the label sits on the lower edge, turning each later
											// subtraction into an addition.
											int iDistance = series.m_labelStyle.m_iDistance;
											float fBorderWidth = series.m_labelStyle.m_border.m_fWidth;
											// With no stacking or plain Stack, the sign of the
											// value also decides which edge is up. Example:
											// BarTop, axis not reversed, value -3 puts the label
											// at the lower edge. Other stacking modes decide from
											// alignment and axis reversal only.
											if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.None || m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Stack)
											{
												if (
													(series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop && series.m_axisY.m_bReversed == false && 0 <= dBarValue)
													||
													(series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop && series.m_axisY.m_bReversed == true && dBarValue < 0)
													||
													(series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom && series.m_axisY.m_bReversed == true && 0 <= dBarValue)
													||
													(series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom && series.m_axisY.m_bReversed == false && dBarValue < 0)
													)
												{
													bAtTop = true;
												}
											}
											else
											{
												bAtTop = ((series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop) && (series.m_axisY.m_bReversed == false))
													|| ((series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom) && (series.m_axisY.m_bReversed == true));
											}
											// Any stacking mode other than None sends the label to
											// the delayed pass, so the label is drawn after every
											// series' bars.
											bSpecialH = (m_viewXY.m_barViewOptions.m_enumStacking != BarsStacking.None);

											if (bAtTop == true)
											{
												fTextY = MathRoutines.RoundToInt(rBar.Y);
											}
											else
											{
												// Starts from the lower edge; inside labels move up
												// by the label height, and outside labels move down
												// by it.
												fTextY = MathRoutines.RoundToInt(rBar.Y + rBar.Height);
												if (series.m_labelStyle.m_bOutside == false)
												{
													fTextY -= rectBounds.Height;
												}
												else
												{
													fTextY += rectBounds.Height;
												}
												iDistance = -iDistance;
												fBorderWidth = -fBorderWidth;
											}

											// Outside labels use Near alignment and are moved away
											// by the distance and any outer border width; inside
											// labels use Far alignment and move the other way.
											if (series.m_labelStyle.m_bOutside == true)
											{
												verticalAlignment = Alignment.Near;
												fTextY -= iDistance;
												if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
												{
													fTextY -= fBorderWidth;
												}
											}
											else
											{
												verticalAlignment = Alignment.Far;
												fTextY += iDistance;
												if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
												{
													fTextY += fBorderWidth;
												}
											}
										}
										else if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentTop)
										{
											// Stack-segment alignments ignore the bar and use the
											// segment's edge; bSpecialVertical makes the label
											// step lift the graph clip.
											bSpecialVertical = true;
											fTextY = fStackSegmentTopPx;
											if (series.m_labelStyle.m_bOutside == true)
											{
												verticalAlignment = Alignment.Near;
												fTextY -= series.m_labelStyle.m_iDistance;
												if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
												{
													fTextY -= series.m_labelStyle.m_border.m_fWidth;
												}
											}
											else
											{
												verticalAlignment = Alignment.Far;
												fTextY += series.m_labelStyle.m_iDistance;
												if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
												{
													fTextY += series.m_labelStyle.m_border.m_fWidth;
												}
											}
										}
										else if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentBottom)
										{
											bSpecialVertical = true;
											fTextY = fStackSegmentTopPx + fStackSegmentHeightPx;
											if (series.m_labelStyle.m_bOutside == true)
											{
												verticalAlignment = Alignment.Far;
												fTextY += series.m_labelStyle.m_iDistance;
												if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
												{
													fTextY += series.m_labelStyle.m_border.m_fWidth;
												}
											}
											else
											{
												verticalAlignment = Alignment.Near;
												fTextY -= series.m_labelStyle.m_iDistance;
												if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
												{
													fTextY -= series.m_labelStyle.m_border.m_fWidth;
												}
											}
										}

										// Horizontal position follows the same scheme: a bar edge,
										// shifted outward for outside labels and inward for inside
										// ones, with the border width added only for outer
										// borders.
										if (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft)
										{
											iTextX = MathRoutines.RoundToInt(rBar.X);
											if (series.m_labelStyle.m_bOutside == true)
											{
												labelAlignment = Alignment.Near;
												iTextX -= series.m_labelStyle.m_iDistance;
												if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
												{
													iTextX -= (int)series.m_labelStyle.m_border.m_fWidth;
												}
											}
											else
											{
												labelAlignment = Alignment.Far;
												iTextX += series.m_labelStyle.m_iDistance;
												if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
												{
													iTextX += (int)series.m_labelStyle.m_border.m_fWidth;
												}
											}
										}
										else if (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarCenter)
										{
											iTextX = MathRoutines.RoundToInt(rBar.X + (rBar.Width / 2));
											labelAlignment = Alignment.Center;
										}
										else if (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight)
										{
											iTextX = MathRoutines.RoundToInt(rBar.X + rBar.Width);
											if (series.m_labelStyle.m_bOutside == true)
											{
												labelAlignment = Alignment.Far;
												iTextX += series.m_labelStyle.m_iDistance;
												if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
												{
													iTextX += (int)series.m_labelStyle.m_border.m_fWidth;
												}
											}
											else
											{
												labelAlignment = Alignment.Near;
												iTextX -= series.m_labelStyle.m_iDistance;
												if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
												{
													iTextX -= (int)series.m_labelStyle.m_border.m_fWidth;
												}
											}
										}
										// Offset label a fixed amount from the center
										iTextX += series.m_labelStyle.m_offset.m_iX;
										// The user offset is added last, after alignment, distance
										// and border adjustments.
										fTextY += series.m_labelStyle.m_offset.m_iY;
										RectangleF tempClip = GDIRectFEmpty;
										// For stack-segment alignments the clip in force is saved
										// and replaced by GDIRectFEmpty, then restored after the
										// label; all other labels are clipped to the graph area.
										if (bSpecialVertical == true)
										{
											// Save current clip region
											tempClip = GDI.ClipGetRectF();
											// Set clipping to render whole graph
											GDI.ClipSetRectF(GDIRectFEmpty);
										}
										else
										{
											// Use clipping to cull label and lines
											GDI.ClipSetRectF(rectGraph);
										}
										// Draw texts
										List<TextLine> listTextLines = new List<TextLine>();
										// A new font at 90% of the label font size is built for
										// each label and used both to measure and to draw it.
										Font fontTemporary = new Font(series.m_labelStyle.m_font.FontFamily, series.m_labelStyle.m_font.Size * 0.9f, series.m_labelStyle.m_font.Style);
										RectangleF tempTextRect = series.m_labelStyle.m_rectTextBounds;
										// The style's text bounds are overwritten with the
										// measured text so the TextLine and position below use
										// this label's size; the old value is put back after the
										// label.
										series.m_labelStyle.m_rectTextBounds = (RectangleF)GDI.TextRectF(series.m_aValues[j].Text, fontTemporary);
										TextLine textLine = new TextLine(series, null, series.m_aValues[j].Text, new PointFloat((float)iTextX, fTextY), fontTemporary, series.m_labelStyle.m_color, labelAlignment, verticalAlignment, series.m_labelStyle.m_dAngle, ref series.m_labelStyle.m_rectTextBounds);
										textLine.TextBounds = (RectangleF)GDI.TextRectF(series.m_aValues[j].Text, fontTemporary);
										// Get label label rectangle
										PointFloat rotation = GetRotatedTextPosition(textLine, GDI.TextRectF);
										// A rectangle of the measured text size is centered on the
										// rotated text position.
										RectangleF textRect = new RectangleF(rotation.X - (series.m_labelStyle.m_rectTextBounds.Width / 2), rotation.Y - (series.m_labelStyle.m_rectTextBounds.Height / 2), series.m_labelStyle.m_rectTextBounds.Width, series.m_labelStyle.m_rectTextBounds.Height);
										// Cull label line
										bool bLabelLineOutsideView = (textRect.Right < fRectGraphLeft) || (fRectGraphRight < textRect.Left) || (textRect.Bottom < 0) || (this.m_iGdiPanelHeight < textRect.Top);
										// Labels are culled horizontally against the graph area
										// but vertically only against the whole panel height.
										if (bLabelLineOutsideView == false)
										{
											// Save font and bounds for drawing of the shade after the loop.
											if (bSpecialH == true)
											{
												// With stacking, the label's series, bounds, saved
												// clip and mode are stored for the delayed pass
												// instead of being drawn now.
												barsWithLabelList.Add(series);
												barLabelBoundsList.Add(textRect);
												barLabelClipList.Add(tempClip);
												labelModeList.Add(bSpecialVertical);
											}
											else
											{
												// The background is clipped to the label rectangle,
												// cut to the stack segment when the series is
												// limited to it on a Stacked or Segmented layout.
												if (series.m_bLimitYToStackSegment == true)
												{
													if (enumGraphLayout == YAxesLayout.Stacked || enumGraphLayout == YAxesLayout.Segmented)
													{
														RectangleF rectSegment = ((RectangleF)rectGraph);
														rectSegment.Y = (fStackSegmentTopPx);
														rectSegment.Height = (fStackSegmentHeightPx);
														rectSegment.Intersect(textRect);
														GDI.ClipSetRectF(rectSegment);
													}
													else
													{
														GDI.ClipSetRectF(textRect);
													}
												}
												else
												{
													GDI.ClipSetRectF(textRect);
												}

												this.DrawLabelBackground(textRect, new PointFloat(0.5f, 0.5f), series.m_labelStyle.m_fill, !series.m_labelStyle.m_bOutside, m_viewXY.m_rectGraphArea, series.m_labelStyle.m_dAngle, series.m_labelStyle.m_border.m_style, series.m_labelStyle.m_border.m_fWidth, series.m_labelStyle.m_border.m_color1, series.m_labelStyle.m_border.m_color2);
											}

											if (series.m_labelStyle.m_shadow != null )
											{
												// Shadow text lines are added ahead of the main
												// line, so they are drawn first and sit under the
												// text.
												listTextLines.AddRange(series.m_labelStyle.m_shadow.CreateShadowTextLines(textLine));
											}
											listTextLines.Add(textLine);

											if (bSpecialH == true)
											{
												barLabelLineTextList.Add(listTextLines);
											}
											else
											{
												// The text itself is clipped to the stack segment
												// when limited; otherwise outside labels get
												// GDIRectFEmpty and inside labels are clipped to the
												// graph.
												if (series.m_bLimitYToStackSegment == true && (enumGraphLayout == YAxesLayout.Stacked || enumGraphLayout == YAxesLayout.Segmented))
												{
													RectangleF rectSegment = ((RectangleF)rectGraph);
													rectSegment.Y = (fStackSegmentTopPx);
													rectSegment.Height = (fStackSegmentHeightPx);
													rectSegment.Intersect(rectGraph);
													GDI.ClipSetRectF(rectSegment);
												}
												else
												{
													if (series.m_labelStyle.m_bOutside == true)
													{
														GDI.ClipSetRectF(GDIRectFEmpty);
													}
													else
													{
														GDI.ClipSetRectF(rectGraph);
													}
												}
												GDI.DrawTextLines(listTextLines);
											}
										}
										// Puts back the text bounds saved before this label was
										// measured.
										series.m_labelStyle.m_rectTextBounds = tempTextRect;
										if (bSpecialVertical == true)
										{
											GDI.ClipSetRectF(tempClip);
										}

									} // Formulate label text ("if (m_labelStyle.m_bVisible == true)")
								} // "for (int j; j < iBars; j++)"

								GDI.ClipSetRectF(rCurrentClip);
								// Called after each series' bars and labels, including a series
								// with no bars.
								series.EndRender();
							}

							#endregion Render Bars, Labels and 3D sides, where applicable

							#region Do special Labels

							//Draw delayed labels, we need to do it at this point so we don't cull the bar faces.
							int lSBarSeriesCount = barsWithLabelList.Count;
							// Held-back labels are drawn only after every series' bars, so no
							// later bar face covers them.
							if (0 < lSBarSeriesCount)
							{
								for (int i = 0; i < barsWithLabelList.Count; i++)
								{
									BarSeries series = barsWithLabelList[i];
									RectangleF rectTextBoundary = barLabelBoundsList[i];
									List<TextLine> listTextLines = barLabelLineTextList[i];
									// True for stack-segment alignments; those entries restore the
									// clip saved when the label was formed.
									bool hasToStick = labelModeList[i];
									RectangleF clipping = barLabelClipList[i];
									// THIS IS A HAX!!!
									if (series.m_bLimitYToStackSegment == true && (enumGraphLayout == YAxesLayout.Stacked || enumGraphLayout == YAxesLayout.Segmented))
									{
										// All series here share the current Y axis, so the segment
										// values left by the bar loop match this series' segment.
										RectangleF rectSegment = ((RectangleF)rectGraph);
										rectSegment.Y = (fStackSegmentTopPx);
										rectSegment.Height = (fStackSegmentHeightPx);
										rectSegment.Intersect(rectTextBoundary);
										GDI.ClipSetRectF(rectSegment);
									}
									else
									{
										GDI.ClipSetRectF(rectTextBoundary);
									}

									// The background is drawn under the same clip as in the direct
									// path, before the text lines that follow.
									this.DrawLabelBackground(rectTextBoundary, new PointFloat(0.5f, 0.5f), series.m_labelStyle.m_fill, !series.m_labelStyle.m_bOutside, m_viewXY.m_rectGraphArea, series.m_labelStyle.m_dAngle, series.m_labelStyle.m_border.m_style, series.m_labelStyle.m_border.m_fWidth, series.m_labelStyle.m_border.m_color1, series.m_labelStyle.m_border.m_color2);

									// THIS IS A HAX!!!
									if (series.m_bLimitYToStackSegment == true && (enumGraphLayout == YAxesLayout.Stacked || enumGraphLayout == YAxesLayout.Segmented))
									{
										RectangleF rectSegment = ((RectangleF)rectGraph);
										rectSegment.Y = (fStackSegmentTopPx);
										rectSegment.Height = (fStackSegmentHeightPx);
										rectSegment.Intersect(rectGraph);
										GDI.ClipSetRectF(rectSegment);
									}
									else
									{
										GDI.ClipSetRectF(rectGraph);
									}
									// Text is clipped to the stack segment or to the graph area,
									// not to the label rectangle used for the background.
									GDI.DrawTextLines(listTextLines);
									if (hasToStick == true)
									{
										GDI.ClipSetRectF(clipping);
									}
								}
							}
							#endregion Do special Labels
						}
					}
				}
			}
		}

		#endregion Render BarChart
	}
}
