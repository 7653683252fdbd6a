/*
 * Lays out and draws one X axis of the XY view in a single pass. It derives the axis baseline, the
 * tick slot extents and the clip rectangle, then converts each major tick value to a pixel
 * position. Tick labels that fit without overlapping are queued into the caller's batch lists;
 * they are not drawn here. Minor tick positions are derived from the major ticks, and these feed
 * grid strips, grid lines, tick lines, scale nibs, scale breaks, titles and units, each drawn only
 * when its flag asks for it. Per-call values travel through an AxisXRenderContext. Cached line
 * draw data, nib rectangles, the clip rectangle and the strip anchor value are stored on the axis
 * and read again on later calls.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewXY;

using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.Wpf.Charting
{
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
	{
		/// <summary>
		/// Renders an X axis: tick marks, tick labels, grid lines, grid strips, axis bar, scale nibs, title and units.
		/// </summary>
		/// <param name="axis">X axis.</param>
		/// <param name="tickLevel">Tick level, 0 for primary and 1 for secondary.</param>
		/// <param name="pixelOffset">Axis base position in pixels.</param>
		/// <param name="plotOffset">Plot height used with the axis position in percents.</param>
		/// <param name="axisOrderIndex">Index of the axis.</param>
		/// <param name="axisMin">Visible range minimum.</param>
		/// <param name="axisMax">Visible range maximum.</param>
		/// <param name="viewportLayout">Viewport segment, or null.</param>
		private void FillAxes(AxisX axis, int tickLevel, int totalPixelWidth, float pixelOffset, float plotOffset, int axisOrderIndex, double axisMin, double axisMax, bool bAllowHighlight, bool bDrawScaleNibs, bool bDrawAxis, bool bDrawGrid, bool bDrawTitles, ref List<BatchTextDrawItem> listLabelsMajor, ref List<BatchTextDrawItem> listLabelsMinor, ref List<BatchTextDrawItem> listLabelsAxes, ViewportLayout viewportLayout = null)
		{
			// The context carries the visible range, label placement and measured text widths that
			// the label loop and AddEndPointLabel share.
			AxisXRenderContext context = new AxisXRenderContext();
			context.Axis = axis;
			context.Minimum = axisMin;
			context.Maximum = axisMax;
			context.DrawAxis = bDrawAxis;

			// A hidden axis returns before any render state or axis field is touched, so its clip
			// rectangle and cached draw data keep their earlier values.
			if (axis.m_bVisible == false)
				return;

			// The cull mode set here stays in force for every draw call that follows in this
			// method.
			m_rd.SetRenderState(RenderState.CullMode, Cull.CounterClockwise);

			AxisLayout xAxisLayout = m_viewXY.m_axisLayout;
			XAxisAutoPlacement XAxisAutoPlacement = XAxisAutoPlacement.Off;

			if (xAxisLayout != null)
			{
				XAxisAutoPlacement = xAxisLayout.m_XAxisAutoPlacement;
			}

			// With auto placement off, the baseline is pixelOffset plus the axis percent position
			// of plotOffset. For example, offset 40, plot 300 and 50 % give 40 + 150 = 190. With
			// auto placement on, pixelOffset is used as is; either way the cast truncates to a
			// whole pixel.
			float Y = (int)((XAxisAutoPlacement == XAxisAutoPlacement.Off) ? pixelOffset + (float)(axis.m_dPositionInPercents / 100.0 * plotOffset) : pixelOffset);

			int majorTickLineLenght = 0;
			int minorTickLineLenght = 0;
			// This pixel gap separates the tick slot from the labels; it is used above the slot
			// for Near labels and below it for Far labels.
			int tickLabelDividerGap = (int)axis.m_dLabelTickGap;
			double[] tickArr = null;
			bool[] customTickArrMajor = null;
			double[] customTickArrLength = null;
			int[] customTickDirX = null;
			double customTicksGap = 0;

			// Custom ticks are refreshed only when flagged as changed, and this must happen before
			// the rendering array is requested below.
			if (axis.m_bCustomTicksEnabled && axis.m_bCustomTicksChanged)
			{
				axis.RefreshCustomTicks();
			}
			if (axis.m_bCustomTicksEnabled)
			{
				// Besides the tick values, this fills the per-tick major flags, lengths and
				// directions, and the gap that becomes the major slot length.
				tickArr = axis.GetRenderingTickArray(axisMin, axisMax, ref customTickArrMajor, ref customTickArrLength, ref customTickDirX, bDrawGrid, bDrawAxis, ref customTicksGap);
			}

			if (axis.m_majorTickStyle != null)
			{
				if (axis.m_bCustomTicksEnabled == true)
				{
					// With custom ticks, the major slot length comes from the gap returned above
					// rather than from the tick style's line length.
					majorTickLineLenght = (int)customTicksGap;
				}
				else
				{
					majorTickLineLenght = axis.m_majorTickStyle.m_iLineLength;
				}
				// An invisible major tick style collapses the major slot to zero length, so ticks
				// and labels sit directly on the bar edge.
				if (axis.m_majorTickStyle.m_bVisible == false)
					majorTickLineLenght = 0;
			}

			if (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible)
			{
				minorTickLineLenght = axis.m_minorTickStyle.m_iLineLength;
			}

			int axisThicknessOffset = 0;
			// This offset moves from the baseline to the top edge of the bar: a full thickness up
			// for Top, half for Center, and zero for Bottom.
			if (axis.m_enumAlignment == AlignmentVertical.Top)
				axisThicknessOffset = -(int)axis.m_dAxisThickness;
			else if (axis.m_enumAlignment == AlignmentVertical.Center)
				axisThicknessOffset = (int)(-axis.m_dAxisThickness / 2.0);

			// The clip rectangle always spans the plot width between the left and right margins.
			axis.m_rectClipRect.X = m_iMarginLeft;
			axis.m_rectClipRect.Width = m_iRenderWidth - m_iMarginLeft - m_iMarginRight;

			// With labels, the height is thickness plus the gap on both sides plus the tallest
			// label, for example 3 + 2·2 + 14 = 21. Without labels it is thickness plus one gap.
			if (axis.m_bLabelsVisible)
				axis.m_rectClipRect.Height = (int)(axis.m_dAxisThickness + 2.0 * axis.m_dLabelTickGap + axis.m_dMaxLabelHeight);
			else
				axis.m_rectClipRect.Height = (int)(axis.m_dAxisThickness + axis.m_dLabelTickGap);

			// Raising the height to the longest tick keeps long ticks inside the clip rectangle.
			axis.m_rectClipRect.Height = Math.Max(axis.m_rectClipRect.Height, majorTickLineLenght);
			axis.m_rectClipRect.Height = Math.Max(axis.m_rectClipRect.Height, minorTickLineLenght);

			// y becomes the top end of the major tick slot. By default, which covers Far
			// alignment, the slot starts at the top edge of the bar.
			float y = (int)(Y + axisThicknessOffset);

			if (axis.m_majorTickStyle != null)
			{
				// Calculate position for tick lines (at least the upper/left edge) & clipping rect
				if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
				{
					// Center alignment centres the tick on the middle of the bar. For example, Y =
					// 100, length 8, thickness 4 and Bottom alignment give 100 − 4 + 0 + 2 = 98,
					// so the tick spans 98..106 around the bar middle at 102.
					y = Y - majorTickLineLenght / 2 + axisThicknessOffset + (int)(axis.m_dAxisThickness / 2);

					axis.m_rectClipRect.Y = (int)(y);
				}
				else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
				{
					// Near alignment ends the tick at the bottom of the bar so that it extends
					// upward, and the clip rectangle is placed directly above the baseline.
					y = Y - majorTickLineLenght + axisThicknessOffset + (int)axis.m_dAxisThickness;
					axis.m_rectClipRect.Y = (int)Y - axis.m_rectClipRect.Height;
				}
				else
				{
					axis.m_rectClipRect.Y = (int)(y);
				}
			}
			else
			{
				axis.m_rectClipRect.Y = (int)(y);
				// Without a major style the length is still zero, so y stays at the top edge of
				// the bar.
				y = (int)Y - majorTickLineLenght + axisThicknessOffset;
			}

			// Major tick lines end at this lower edge, and Far labels are placed below it.
			float lineMajorSlotLower = (float)(y + majorTickLineLenght);

			// Labels default to the baseline, which is where Center keeps them; Near moves them
			// the gap above the slot, and Far moves them the gap below it.
			context.LabelY = Y;
			if (axis.m_enumLabelsPos == Alignment.Near)
				context.LabelY = y - tickLabelDividerGap;

			if (axis.m_enumLabelsPos == Alignment.Far)
				context.LabelY = lineMajorSlotLower + tickLabelDividerGap;

			// The minor slot follows the same alignment rules as the major slot, but uses the
			// minor line length.
			float lineMinorSlotStart = Y + axisThicknessOffset;

			if (axis.m_minorTickStyle != null)
			{
				// Calculate position for tick lines (at least the upper/left edge)
				if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center)
				{
					lineMinorSlotStart = Y - minorTickLineLenght / 2 + axisThicknessOffset + (int)(axis.m_dAxisThickness / 2);
				}
				else if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
				{
					lineMinorSlotStart = Y - minorTickLineLenght + axisThicknessOffset + (int)axis.m_dAxisThickness;
				}
			}

			// Minor tick lines end at this lower edge.
			float lineMinorSlotLower = (float)(lineMinorSlotStart + minorTickLineLenght);

			int pointIndex = 0;
			string pStr;
			TickLabelFormat tickFormat;
			// Level 0 uses the primary format and tick set, and level 1 the secondary ones. Custom
			// ticks keep the array fetched above. With no secondary tick sets, tickArr stays null,
			// labelCount is 0 and no major ticks are produced.
			if (tickLevel == 0)
			{
				tickFormat = axis.m_tickData.m_primaryFormat;
				if (!axis.m_bCustomTicksEnabled)
					tickArr = axis.m_tickData.m_primaryTickSets[axis.m_iPrimaryTickSetIndex].m_dTicks;
			}
			else
			{
				tickFormat = axis.m_tickData.m_secondaryFormat;
				if (!axis.m_bCustomTicksEnabled && axis.m_tickData.m_secondaryTickSets.Count > 0)
					tickArr = axis.m_tickData.m_secondaryTickSets[axis.m_iSecondaryTickSetIndex].m_dTicks;
			}

			pStr = tickFormat.m_strFormat;
			context.FormatType = tickFormat.m_formatType;
			// The maximum label width is refreshed here because lastLabelEdge is seeded from it
			// below.
			axis.m_iLabelMaxWidth = axis.GetMaxLabelWidth(true);
			bool logarithmic = axis.m_scaleType == ScaleType.Logarithmic;

			// The plot span defaults to the area between the margins.
			context.PlotWidth = m_iRenderWidth - m_iMarginLeft - m_iMarginRight;
			context.PlotLeft = m_iMarginLeft;
			context.PlotRight = m_iRenderWidth - m_iMarginRight;
			// For a viewport segment, the left edge is the segment's left edge and the right edge
			// is the smaller of the plot right and the segment right (+0.5 before truncation).
			if (viewportLayout != null)
			{
				context.PlotLeft = (int)viewportLayout.m_rect.Left;
				context.PlotRight = (int)(context.PlotRight < viewportLayout.m_rect.Right ? context.PlotRight : viewportLayout.m_rect.Right + 0.5f);
				context.PlotWidth = context.PlotRight - context.PlotLeft;
			}

			int labelCount = 0;
			if (tickArr != null)
				labelCount = tickArr.Length;

			// Each tick takes two consecutive points, the top and bottom ends of its line. Tick
			// lines and grid lines consume the points as segment pairs, and grid strips read every
			// even element.
			PointFloat[] arrPoints = new PointFloat[labelCount * 2];
			context.LabelPos = default(PointFloat);
			context.Font = axis.m_labelFont;
			context.LabelColor = axis.m_labelColor;
			context.TextBounds = RectangleRD.Empty;
			context.MeasuredCharCount = 0;
			context.MeasuredWidth = 0;
			int labelsInRange = 0;

			// The returned interval is the step between labelled ticks. The call also fills the
			// measured character count and width, from which each label's width is estimated
			// below.
			int labelInterval = CalculateLabelInterval(axis, axisMin, axisMax, pStr, context.FormatType, tickArr, labelCount, context.Font, m_measureStringAccurate, ref context.MeasuredCharCount, ref context.MeasuredWidth);

			// lastLabelEdge is the outer edge of the last accepted label. It starts half a maximum
			// label width left of zero so the first label passes; when reversed, it starts past
			// the right edge because labels are accepted from right to left.
			int lastLabelEdge = -axis.m_iLabelMaxWidth / 2;
			if (axis.m_bReversed)
			{
				if (viewportLayout != null)
					lastLabelEdge = (int)(viewportLayout.m_rect.Right + axis.m_iLabelMaxWidth / 2);
				else
					lastLabelEdge = m_iRenderWidth + axis.m_iLabelMaxWidth / 2;
			}

			// Only custom ticks without division reduction skip the overlap test.
			bool showAllLabels = axis.m_bCustomTicksEnabled && !axis.m_bDivisionReduction;
			// Two accepted labels must be at least this many pixels apart.
			context.LabelGap = 4;
			context.PositionScale = tickFormat.m_positionScale;

			//
			// Major tick points and labels
			//
			for (int tickIndex = 0; tickIndex < labelCount; tickIndex++)
			{
				double axisValue = tickArr[tickIndex];
				// The value is mapped through the scaled range to a float pixel; the rounded
				// integer is used for the tick line and the label.
				context.TickPositionF = (float)axis.GetRenderingPositionPixels(axisMin, axis.ToScaleValue(axisMin), axis.ToScaleValue(axisMax), axisValue, context.PositionScale, context.PlotWidth, context.PlotLeft, context.PlotRight);
				context.TickPosition = MathRoutines.RoundToInt(context.TickPositionF);

				arrPoints[pointIndex].X = context.TickPosition;
				arrPoints[pointIndex].Y = y;
				arrPoints[pointIndex + 1].X = context.TickPosition;
				// A custom tick shorter than the slot moves its bottom end up by the difference.
				// For example, slot 10, tick 6 and lower edge 110 give 106, so the top of the tick
				// stays at y.
				if (axis.m_bCustomTicksEnabled && customTickArrLength.Length != 0)
					arrPoints[pointIndex + 1].Y = lineMajorSlotLower - (majorTickLineLenght - (float)customTickArrLength[tickIndex]);
				else
					arrPoints[pointIndex + 1].Y = lineMajorSlotLower;

				// Labels are considered only for ticks inside the visible range, and only these
				// are counted for the end point threshold.
				if (bDrawAxis && axis.m_bLabelsVisible && axisMin <= axisValue && axisValue <= axisMax)
				{
					labelsInRange++;
					// A custom tick label takes precedence; the formatted axis value is the
					// fallback.
					context.Label = axis.GetCustomTickLabel(axisValue);
					if (string.IsNullOrEmpty(context.Label))
						context.Label = axis.FormatAxisValue(axisValue, context.FormatType, pStr, true);

					if (!string.IsNullOrEmpty(context.Label))
					{
						// The width is estimated proportionally to the string length. For example,
						// 5 chars with 60 px measured over 10 chars gives 30 px. If nothing was
						// measured, the width is 0 and the label is dropped.
						if (context.MeasuredCharCount > 0)
							context.LabelWidth = (int)(context.Label.Length * context.MeasuredWidth / context.MeasuredCharCount);
						else
							context.LabelWidth = 0;

						if (context.LabelWidth > 0)
						{
							int halfWidth = context.LabelWidth / 2;
							bool addLabel = false;
							// For custom ticks, the first tick is always labelled. Any later label
							// is accepted when its near edge plus the gap clears the last accepted
							// edge, allowing one pixel of tolerance.
							if (axis.m_bCustomTicksEnabled)
							{
								if (showAllLabels || tickIndex == 0)
								{
									// An accepted custom label moves lastLabelEdge to its far
									// side: the left edge when reversed, the right edge otherwise.
									addLabel = true;
								}
								else if (axis.m_bReversed)
								{
									if (context.TickPosition + halfWidth + context.LabelGap < lastLabelEdge + 1)
										addLabel = true;
								}
								else if (lastLabelEdge - 1 < context.TickPosition - halfWidth - context.LabelGap)
								{
									addLabel = true;
								}

								if (addLabel)
								{
									if (axis.m_bReversed)
										lastLabelEdge = context.TickPosition - halfWidth;
									else
										lastLabelEdge = context.TickPosition + halfWidth;
								}
							}
							else if (showAllLabels || tickIndex % labelInterval == 0 || (tickIndex == labelCount - 1 && labelInterval == 1))
							{
								// Automatic ticks reach here only at every labelInterval-th index,
								// or at the last tick when the interval is 1. The same overlap
								// test then applies without the one-pixel tolerance.
								if (showAllLabels)
								{
									addLabel = true;
									if (axis.m_bReversed)
										lastLabelEdge = context.TickPosition - halfWidth;
									else
										lastLabelEdge = context.TickPosition + halfWidth;
								}
								else if (axis.m_bReversed)
								{
									if (context.TickPosition + halfWidth + context.LabelGap < lastLabelEdge)
									{
										addLabel = true;
										lastLabelEdge = context.TickPosition - halfWidth;
									}
								}
								else if (lastLabelEdge < context.TickPosition - halfWidth - context.LabelGap)
								{
									addLabel = true;
									lastLabelEdge = context.TickPosition + halfWidth;
								}
							}

							// Accepted labels are queued only if their tick lies within the plot
							// span, allowing one pixel on each side.
							if (addLabel && context.PlotLeft <= context.TickPosition + 1 && context.TickPosition - 1 <= context.PlotRight)
							{
								context.LabelPos.X = context.TickPosition;
								context.LabelPos.Y = MathRoutines.RoundToInt(context.LabelY);
								if (axis.m_bLabelsVisible)
								{
									// The label is not drawn here. It is appended, centred on the
									// tick, to the caller's major label list, and the call also
									// receives the context text bounds by reference.
									listLabelsMajor.Add(new BatchTextDrawItem(axis.m_majorTickStyle, axis.m_title, context.Label, context.LabelPos, context.Font, context.LabelColor, Arction.RenderingDefinitions.Alignment.Center, axis.m_enumLabelsPos, axis.m_dLabelsAngle, ref context.TextBounds));
								}
							}
						}
					}
				}
				// Steps to the next top/bottom point pair.
				pointIndex += 2;
			}

			//
			// End point labels
			//
			bool endPointsAllowed = axis.m_iEndPointMajorTickThreshold > -1 ? labelsInRange < axis.m_iEndPointMajorTickThreshold : true;
			// A threshold of −1 removes the limit. Otherwise, end labels appear only when fewer
			// in-range labels exist; for example, threshold 3 with 2 labels allows them.
			if (bDrawAxis && axis.m_bLabelsVisible && axis.m_bEndPointLabelsVisible && endPointsAllowed)
			{
				// A minimum end label is added when no tick label was placed or the first tick
				// lies above axisMin. The first queued label is passed so AddEndPointLabel can
				// compare against it; the index is −1 for an empty list.
				if (labelsInRange == 0 || axisMin < tickArr[0])
				{
					int firstIndex = listLabelsMajor.Count > 0 ? 0 : -1;
					BatchTextDrawItem firstItem = firstIndex >= 0 ? listLabelsMajor[firstIndex] : null;
					context.AddEndPointLabel(axisMin, firstItem, firstIndex, context.IsBeforeFirstLabel, ref listLabelsMajor);
				}
				// The maximum end label is handled the same way, using the last queued label and
				// the last tick value.
				if (labelsInRange == 0 || axisMax > tickArr[tickArr.Length - 1])
				{
					int lastIndex = listLabelsMajor.Count - 1;
					BatchTextDrawItem lastItem = lastIndex >= 0 ? listLabelsMajor[lastIndex] : null;
					context.AddEndPointLabel(axisMax, lastItem, lastIndex, context.IsAfterLastLabel, ref listLabelsMajor);
				}
			}

			//
			// Minor tick lines
			//
			PointFloat[] minorTickPoints = null;
			double[] ticksArrMinorOnMajor = null;
			// Minor tick points are needed when either the minor grid or the minor ticks are
			// visible, because both are drawn from the same points.
			if ((axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible) ||
				 (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible))
			{
				if (labelCount > 0)
				{
					// The logarithmic variant works from the major points and the log base and
					// also outputs an array that DrawEndPointLabel uses below. The linear variant
					// maps the tick values directly.
					if (logarithmic)
					{
						minorTickPoints = GetMinorTickLines(arrPoints, tickArr, true, axis.m_iMinorDivCount,
							 lineMinorSlotStart, lineMinorSlotLower, context.PlotLeft, context.PlotRight, axis.m_bReversed, axis.m_dLogBase, axis, out ticksArrMinorOnMajor);
					}
					else
					{
						minorTickPoints = GetMinorTickLines(tickArr, axis, axisMin, axisMax,
							 context.PositionScale, context.PlotWidth,
							 lineMinorSlotStart, lineMinorSlotLower,
							 context.PlotLeft, context.PlotRight).ToWpf();
					}
				}
			}

			//
			// Logarithmic end point labels
			//
			if (bDrawAxis && logarithmic && minorTickPoints != null && minorTickPoints.Length != 0 && listLabelsMajor.Count <= axis.m_iEndPointMajorTickThreshold && axis.m_bEndPointLabelsVisible)
			{
				// These labels need a logarithmic scale, existing minor points and no more queued
				// major labels than the threshold; with a threshold of −1 this block never runs.
				context.LabelPos.Y = context.LabelY;
				DrawEndPointLabel(context.FormatType, context.LabelPos, context.Font, context.LabelColor, context.TextBounds, 2, arrPoints, minorTickPoints, ticksArrMinorOnMajor, listLabelsMajor, axis, axis.m_title, Arction.RenderingDefinitions.Alignment.Center, axis.m_enumLabelsPos);
			}

			int pointsArrayLength = arrPoints.Length;

			//
			// Grid strips
			//
			if (xAxisLayout != null && axisOrderIndex == xAxisLayout.m_iXGridAxisIndex && bDrawGrid)
			{
				// Strips are drawn only by the axis whose order index matches the layout's grid
				// axis index, only when grid drawing is on, and only if the strip mode includes X.
				if (xAxisLayout.m_axisGridStrips == XYAxisGridStrips.Both || xAxisLayout.m_axisGridStrips == XYAxisGridStrips.X)
				{
					if (axis.m_bCustomTicksEnabled == true)
					{
						// Custom ticks form strips over tick pairs (0–1, 2–3, …), so at least two
						// ticks are required.
						int customTicksCount = axis.m_arrCustomTicks.Count;
						if (customTicksCount > 1)
						{
							m_gridRects.Clear();
							for (int tickIndex = 0; tickIndex < customTicksCount; tickIndex++)
							{
								CustomAxisTick tick = axis.m_arrCustomTicks[tickIndex];
								float startPosX = MathRoutines.RoundToInt((float)axis.GetRenderingPositionPixels(axisMin, axis.ToScaleValue(axisMin), axis.ToScaleValue(axisMax), tick.m_dValue, context.PositionScale, context.PlotWidth, context.PlotLeft, context.PlotRight));

								// This extra increment, together with the loop's own increment,
								// advances by one pair per pass, so every other interval is
								// filled.
								tickIndex += 1;
								if (tickIndex < customTicksCount)
								{
									CustomAxisTick nextTick = axis.m_arrCustomTicks[tickIndex];
									float endPosX = MathRoutines.RoundToInt((float)axis.GetRenderingPositionPixels(axisMin, axis.ToScaleValue(axisMin), axis.ToScaleValue(axisMax), nextTick.m_dValue, context.PositionScale, context.PlotWidth, context.PlotLeft, context.PlotRight));

									float tickPos1 = 0f;
									float tickPos2 = 0f;
									bool addAreaRect = false;
									// If only one tick of a pair is in the rendering array, the
									// strip is stretched to the pixel of the axis maximum or
									// minimum. If neither is, no strip is added.
									if (ExtensionsClass.ContainsValue(tickArr, tick.m_dValue) && ExtensionsClass.ContainsValue(tickArr, nextTick.m_dValue))
									{
										tickPos1 = startPosX;
										tickPos2 = endPosX;
										addAreaRect = true;
									}
									else if (ExtensionsClass.ContainsValue(tickArr, tick.m_dValue) && !ExtensionsClass.ContainsValue(tickArr, nextTick.m_dValue))
									{
										tickPos1 = startPosX;
										tickPos2 = MathRoutines.RoundToInt((float)axis.GetRenderingPositionPixels(axisMin, axis.ToScaleValue(axisMin), axis.ToScaleValue(axisMax), axis.m_dMaximum, context.PositionScale, context.PlotWidth, context.PlotLeft, context.PlotRight));
										addAreaRect = true;
									}
									else if (!ExtensionsClass.ContainsValue(tickArr, tick.m_dValue) && ExtensionsClass.ContainsValue(tickArr, nextTick.m_dValue))
									{
										tickPos1 = MathRoutines.RoundToInt((float)axis.GetRenderingPositionPixels(axisMin, axis.ToScaleValue(axisMin), axis.ToScaleValue(axisMax), axis.m_dMinimum, context.PositionScale, context.PlotWidth, context.PlotLeft, context.PlotRight));
										tickPos2 = endPosX;
										addAreaRect = true;
									}
									if (addAreaRect == true)
									{
										RectangleRD rectArea = new RectangleRD();
										// Each strip spans the full plot height between the top
										// and bottom margins.
										rectArea.Y = m_iMarginTop;
										rectArea.Height = m_iRenderHeight - m_iMarginBottom - m_iMarginTop;
										rectArea.Width = Math.Abs(tickPos1 - tickPos2);
										rectArea.X = Math.Min(tickPos1, tickPos2);
										m_gridRects.Add(rectArea);
									}
								}
							}
						}
					}
					else if (pointsArrayLength > 2)
					{
						int arrIndex = 0;
						int arrLength = tickArr.Length;
						// If the stored anchor is NaN or zero, the first non-zero tick value
						// becomes the anchor. If all ticks are zero, the last one is used.
						while ((ChartTools.IsNaN(axis.m_dGridEvenOddFirstValue) || axis.m_dGridEvenOddFirstValue == 0.0) && arrIndex < arrLength)
						{
							axis.m_dGridEvenOddFirstValue = tickArr[arrIndex++];
						}
						// The strip pattern repeats every two tick spacings. If the first tick's
						// phase differs from the anchor's by more than 1/8 of that period,
						// striping starts at the second tick. For example, ticks 0, 10, 20 with
						// anchor 10 give a period of 20 and a phase difference of 10 > 2.5.
						double tickMajorDif = (tickArr[1] - tickArr[0]) * 2;
						int xPositionEvenOddIndex = 0;
						if (tickMajorDif / 8 < Math.Abs(Math.Abs(tickArr[0] % tickMajorDif) - Math.Abs(axis.m_dGridEvenOddFirstValue % tickMajorDif)))
						{
							// The anchor is written back to the axis so the next call compares the
							// phase against it; xPositionEvenOddIndex 2 means striping starts at
							// the second tick's point.
							axis.m_dGridEvenOddFirstValue = tickArr[1];
							xPositionEvenOddIndex = 2;
						}
						else
						{
							axis.m_dGridEvenOddFirstValue = tickArr[0];
						}

						RectangleRD rectArea = new RectangleRD();
						rectArea.Y = m_iMarginTop;
						rectArea.Height = m_iRenderHeight - m_iMarginBottom - m_iMarginTop;

						int evenOddIndex = xPositionEvenOddIndex;
						m_gridRects.Clear();
						float minPos = context.PlotLeft;
						float maxPos = context.PlotRight;
						int total = arrPoints.Length;
						// The pixel spacing between the first two ticks is used to extrapolate
						// strips beyond either end of the tick array, and the direction flips when
						// reversed.
						rectArea.X = arrPoints[2].X;
						float distToTick1 = Math.Abs(arrPoints[0].X - arrPoints[2].X);
						float reverseMultiplier = axis.m_bReversed ? -1 : 1;
						// Each pass fills one strip from point evenOddIndex−2 to evenOddIndex and
						// then skips one interval by stepping 4. Index 0 yields a strip one
						// spacing before the first tick. The loop ends once the strip leaves the
						// plot span or the index passes total+2.
						while (minPos <= rectArea.X + rectArea.Width && maxPos >= rectArea.X && evenOddIndex <= (total + 2))
						{
							float startPosX = 0;
							float endPosX = 0;
							endPosX = evenOddIndex < total ? arrPoints[evenOddIndex].X : rectArea.X + (rectArea.Width + 2 * distToTick1) * reverseMultiplier;
							startPosX = evenOddIndex < 2 || evenOddIndex > total ? endPosX - distToTick1 * reverseMultiplier : arrPoints[evenOddIndex - 2].X;

							rectArea.Width = Math.Abs(endPosX - startPosX);
							rectArea.X = Math.Min(startPosX, endPosX);
							m_gridRects.Add(rectArea);
							evenOddIndex += 4;
						}
					}

					if (m_gridRects.Count > 0)
					{
						// The current clip is saved, narrowed to the segment or the plot rectangle
						// for the strips, and restored afterwards.
						RectangleRD viewPortRect = m_rd.GetClipRect();
						if (viewportLayout != null)
						{
							m_rd.SetClipRect(viewportLayout.m_rect);
						}
						else
						{
							m_rd.SetClipRect(new RectangleRD(m_iMarginLeft, m_iMarginTop, context.PlotWidth, m_iRenderHeight - m_iMarginTop - m_iMarginBottom));
						}
						DrawData axisXGridStripsDrawData = m_rd.MakeRectListDrawData(m_gridRects.ToArray(), axis.m_gridStripFill, axis.m_gridStripFill, default(Arction.RenderingDefinitions.Direction), 0f, axis.m_gridStripFill);
						m_rd.DrawWithDrawData(axisXGridStripsDrawData);
						m_rd.SetClipRect(viewPortRect);
						// Strip draw data is rebuilt and disposed on every call; it is not cached.
						DrawData.Dispose(axisXGridStripsDrawData);
					}
				}
			}

			//
			// Grid drawing
			//
			if (bDrawGrid == true)
			{
				// The minor grid is drawn only for automatic ticks.
				if (axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible && axis.m_bCustomTicksEnabled == false)
				{
					Arction.RenderingDefinitions.PointFloat[] arrPointMinorDatas = ClipTickPoints(minorTickPoints, context.PlotLeft, context.PlotRight).ToRenderingEng();

					if (tickLevel == 0)
					{
						// With scale breaks, the primary minor grid is rebuilt on each call
						// because its points differ per segment; otherwise, existing cached draw
						// data is reused as is.
						if (axis.HasScaleBreaks(tickLevel))
							DrawData.DisposeAndNull(ref axis.m_minorGridDrawDataPrimary);
						if (axis.m_minorGridDrawDataPrimary == null)
						{
							m_rd.MakeLineDrawData(ref axis.m_minorGridDrawDataPrimary, GetArrayOfNumbers(arrPointMinorDatas, true, axis.m_minorGrid), true, 1f, ~default(Arction.RenderingDefinitions.LinePattern), 1, default(Arction.RenderingDefinitions.LineAntialias), axis.m_minorGrid.m_lineColor.ToArgb(), default(Arction.RenderingDefinitions.LineJointMitering), true, false);
						}
					}
					else if (tickLevel == 1 && axis.m_minorGridDrawDataSecondary == null)
					{
						m_rd.MakeLineDrawData(ref axis.m_minorGridDrawDataSecondary, GetArrayOfNumbers(arrPointMinorDatas, true, axis.m_minorGrid), true, 1f, ~default(Arction.RenderingDefinitions.LinePattern), 1, default(Arction.RenderingDefinitions.LineAntialias), axis.m_minorGrid.m_lineColor.ToArgb(), default(Arction.RenderingDefinitions.LineJointMitering), true, false);
					}
					if (tickLevel == 0)
					{
						// For a segment, a stencil of the segment rectangle confines the grid, and
						// the stencil is disabled once drawing is done.
						if (viewportLayout != null)
						{
							DrawData clipDrawData = m_rd.MakeRectangleRotatedDrawData(viewportLayout.m_rect, 0, ColorRD.White);
							m_rd.DrawDataAsStencil(clipDrawData);
							DrawData.DisposeAndNull(ref clipDrawData);
						}
						m_rd.DrawWithDrawData(axis.m_minorGridDrawDataPrimary);
					}
					else
					{
						m_rd.DrawWithDrawData(axis.m_minorGridDrawDataSecondary);
					}
					if (viewportLayout != null)
					{
						m_rd.DisableStencil();
					}
				}

				if (axis.m_majorGrid != null && axis.m_majorGrid.m_bVisible)
				{
					// The half-pixel tolerance keeps grid lines at the exact plot edges after
					// rounding.
					Arction.RenderingDefinitions.PointFloat[] arrPointMajorDatas = ClipTickPoints(arrPoints, context.PlotLeft - 0.5f, context.PlotRight + 0.5f).ToRenderingEng();

					if (tickLevel == 0 && axis.m_majorGridDrawDataPrimary == null)
					{
						// For custom ticks, per-line lengths come from
						// CreateTickArrayForRendering, which uses the segment width when a segment
						// is given; the colour argument here is 0.
						if (axis.m_bCustomTicksEnabled)
						{
							int[] customGridLineLengthsArr = null;

							if (viewportLayout != null)
							{
								customGridLineLengthsArr = axis.CreateTickArrayForRendering(arrPointMajorDatas, customTickDirX, customTickArrMajor, m_viewXY, m_iRenderHeight, (int)viewportLayout.m_rect.Width, axis.m_majorGrid);
							}
							else customGridLineLengthsArr = axis.CreateTickArrayForRendering(arrPointMajorDatas, customTickDirX, customTickArrMajor, m_viewXY, m_iRenderHeight, m_iRenderWidth, axis.m_majorGrid);

							m_rd.MakeLineDrawData(GetArrayOfNumbers(arrPointMajorDatas, true, axis.m_majorGrid), true, 1f, ~default(Arction.RenderingDefinitions.LinePattern), 1, default(Arction.RenderingDefinitions.LineAntialias), 0, default(Arction.RenderingDefinitions.LineJointMitering), true, false, customGridLineLengthsArr, ref axis.m_majorGridDrawDataPrimary);
						}
						else
						{
							m_rd.MakeLineDrawData(ref axis.m_majorGridDrawDataPrimary, GetArrayOfNumbers(arrPointMajorDatas, true, axis.m_majorGrid), true, 1f, ~default(Arction.RenderingDefinitions.LinePattern), 1, default(Arction.RenderingDefinitions.LineAntialias), axis.m_majorGrid.m_lineColor.ToArgb(), default(Arction.RenderingDefinitions.LineJointMitering), true, false);
						}
					}
					else if (tickLevel == 1 && axis.m_majorGridDrawDataSecondary == null)
					{
						m_rd.MakeLineDrawData(ref axis.m_majorGridDrawDataSecondary, GetArrayOfNumbers(arrPointMajorDatas, true, axis.m_majorGrid), true, 1f, ~default(Arction.RenderingDefinitions.LinePattern), 1, default(Arction.RenderingDefinitions.LineAntialias), axis.m_majorGrid.m_lineColor.ToArgb(), default(Arction.RenderingDefinitions.LineJointMitering), true, false);
					}
					if (tickLevel == 0)
					{
						if (viewportLayout != null)
						{
							DrawData clipDrawData = m_rd.MakeRectangleRotatedDrawData(viewportLayout.m_rect, 0, ColorRD.White);
							m_rd.DrawDataAsStencil(clipDrawData);
							DrawData.DisposeAndNull(ref clipDrawData);
						}
						m_rd.DrawWithDrawData(axis.m_majorGridDrawDataPrimary);

						if (viewportLayout != null)
						{
							m_rd.DisableStencil();
						}
					}
					else
					{
						// The secondary major grid is confined to the segment with its own
						// stencil.
						if (viewportLayout != null)
						{
							DrawData clipDrawData = m_rd.MakeRectangleRotatedDrawData(viewportLayout.m_rect, 0, ColorRD.White);
							m_rd.DrawDataAsStencil(clipDrawData);
							DrawData.DisposeAndNull(ref clipDrawData);
						}
						m_rd.DrawWithDrawData(axis.m_majorGridDrawDataSecondary);

						if (viewportLayout != null)
						{
							m_rd.DisableStencil();
						}
					}
				}
			}

			context.TickPosition = context.PlotLeft;

			//
			// Axis bar, ticks and scale nibs
			//
			if (bDrawAxis)
			{
				// The bar sits below the baseline for Bottom, straddles it for Center and sits
				// above it for Top. The nib top is aligned the same way, using the nib height.
				RectangleRD axisRect = new RectangleRD();
				float nibY = 0f;
				if (axis.m_enumAlignment == AlignmentVertical.Bottom)
				{
					axisRect.Y = Y;
					nibY = axisRect.Y;
				}
				else if (axis.m_enumAlignment == AlignmentVertical.Center)
				{
					axisRect.Y = Y - (float)axis.m_dAxisThickness / 2f;
					nibY = Y - (float)axis.m_scaleNib.m_size.Height / 2f;
				}
				else if (axis.m_enumAlignment == AlignmentVertical.Top)
				{
					axisRect.Y = Y - (float)axis.m_dAxisThickness;
					nibY = Y - (float)axis.m_scaleNib.m_size.Height;
				}
				axisRect.Width = context.PlotWidth;
				axisRect.Height = (float)axis.m_dAxisThickness;

				// In a segment, the bar starts at the segment's left edge and is trimmed to
				// PlotRight. The stencil covers the segment's columns over the full chart height,
				// masking bar and ticks until it is disabled below.
				if (viewportLayout != null)
				{
					axisRect.X = viewportLayout.m_rect.Left;
					if (context.PlotRight < axisRect.Right)
					{
						axisRect.Width = context.PlotRight - axisRect.Left;
					}
					RectangleRD stencilRect = viewportLayout.m_rect;
					stencilRect.Y = 0f;
					stencilRect.Height = m_iFullHeight;
					DrawData stencilDrawData = m_rd.MakeRectangleRotatedDrawData(stencilRect, 0, ColorRD.White);
					m_rd.DrawDataAsStencil(stencilDrawData);
					DrawData.DisposeAndNull(ref stencilDrawData);
				}
				else
				{
					axisRect.X = m_iMarginLeft;
				}

				// The bar rectangle is stored on the axis before drawing.
				axis.m_rectAxis = axisRect;
				m_rd.DrawRect(axisRect, axis.m_axisColor);

				// When hovered or dragged with scrolling allowed, the bar gets a 1 px inset
				// overlay blended 50 toward white (Simple) or the blink colour (Blink); Blink also
				// advances the blink counter.
				if ((axis.m_mouseOverPart == AxisXYBase.AxisPart.Axis || axis.m_draggedPart == AxisXYBase.DragTarget.Axis) && axis.m_bAllowMouseScrolling && bAllowHighlight)
				{
					if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
					{
						m_rd.DrawRect(new RectangleRD(axisRect.X + 1f, axisRect.Y + 1f, axisRect.Width - 2f, axisRect.Height - 2f), axis.m_axisColor.CalculateGradient(ColorRD.White, 50));
					}
					else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
					{
						m_iBlinkCounter++;
						m_rd.DrawRect(new RectangleRD(axisRect.X + 1f, axisRect.Y + 1f, axisRect.Width - 2f, axisRect.Height - 2f), axis.m_axisColor.CalculateGradient(m_blinkColor, 50));
					}
				}

				if (minorTickPoints != null && minorTickPoints.Length != 0 && axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled)
				{
					List<DrawData> minorTickDrawDatas;
					if (tickLevel == 0)
						minorTickDrawDatas = axis.m_minorTickDrawDatasPrimary;
					else
						minorTickDrawDatas = axis.m_minorTickDrawDatasSecondary;

					// The per-level lists are padded with nulls so that axisOrderIndex is always a
					// valid slot.
					while (minorTickDrawDatas.Count - 1 < axisOrderIndex)
						minorTickDrawDatas.Add(null);

					// Minor tick draw data is built when its slot is empty, and always for
					// segments because clipping differs per segment; an existing entry is disposed
					// before it is replaced.
					if (minorTickDrawDatas[axisOrderIndex] == null || viewportLayout != null)
					{
						PointFloat[] minorTickLinePoints = ClipTickPoints(minorTickPoints, context.PlotLeft, context.PlotRight);
						if (minorTickDrawDatas[axisOrderIndex] != null)
							DrawData.Dispose(minorTickDrawDatas[axisOrderIndex]);
						minorTickDrawDatas[axisOrderIndex] = m_rd.MakeLineDrawData(minorTickLinePoints.ToRenderingEng(), true, 1f, ~default(Arction.RenderingDefinitions.LinePattern), 1, default(Arction.RenderingDefinitions.LineAntialias), axis.m_minorTickStyle.m_lineColor.ToArgb(), default(Arction.RenderingDefinitions.LineJointMitering), true, false);
					}
					m_rd.DrawWithDrawData(minorTickDrawDatas[axisOrderIndex]);
				}

				if (arrPoints != null && arrPoints.Length != 0 && axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible)
				{
					List<DrawData> majorTickDrawDatas;
					DrawData customTickDrawData = null;
					if (tickLevel == 0)
						majorTickDrawDatas = axis.m_majorTickDrawDatasPrimary;
					else
						majorTickDrawDatas = axis.m_majorTickDrawDatasSecondary;

					while (majorTickDrawDatas.Count - 1 < axisOrderIndex)
						majorTickDrawDatas.Add(null);

					// Custom major ticks are built into a local draw data that is disposed right
					// after drawing, so only automatic ticks use the per-axis slot.
					if (majorTickDrawDatas[axisOrderIndex] == null)
					{
						Arction.RenderingDefinitions.PointFloat[] majorTickLinePoints = ClipTickPoints(arrPoints, context.PlotLeft, context.PlotRight).ToRenderingEng();
						if (axis.m_bCustomTicksEnabled)
						{
							m_rd.MakeLineDrawData(majorTickLinePoints, true, 1f, ~default(Arction.RenderingDefinitions.LinePattern), 1, default(Arction.RenderingDefinitions.LineAntialias), 0, default(Arction.RenderingDefinitions.LineJointMitering), true, false, customTickDirX, ref customTickDrawData);
						}
						else
						{
							majorTickDrawDatas[axisOrderIndex] = m_rd.MakeLineDrawData(majorTickLinePoints, true, 1f, ~default(Arction.RenderingDefinitions.LinePattern), 1, default(Arction.RenderingDefinitions.LineAntialias), axis.m_majorTickStyle.m_lineColor.ToArgb(), default(Arction.RenderingDefinitions.LineJointMitering), true, false);
						}
					}
					if (axis.m_bCustomTicksEnabled)
					{
						m_rd.DrawWithDrawData(customTickDrawData);
						ExtensionsClass.SafeDispose(customTickDrawData);
					}
					else
					{
						m_rd.DrawWithDrawData(majorTickDrawDatas[axisOrderIndex]);
						DrawData.Dispose(majorTickDrawDatas);
					}
				}

				if (viewportLayout != null)
				{
					m_rd.DisableStencil();
				}

				// The minimum nib shows when axisMin equals m_dMinimum or m_dMinimum plus the
				// range (m_dMaximum); the maximum nib shows when axisMax equals m_dMaximum or
				// m_dMaximum plus the range.
				double range = axis.m_dMaximum - axis.m_dMinimum;
				bool minimumShown = axisMin == axis.m_dMinimum || axisMin == axis.m_dMinimum + range;
				bool maximumShown = axisMax == axis.m_dMaximum || axisMax == axis.m_dMaximum + range;
				if (bDrawScaleNibs && (minimumShown || maximumShown))
				{
					RectangleRD nibRectLeft = new RectangleRD(axisRect.X, nibY, (float)axis.m_scaleNib.m_size.Width, (float)axis.m_scaleNib.m_size.Height);
					RectangleRD nibRectRight = new RectangleRD(axisRect.X + axisRect.Width - (float)axis.m_scaleNib.m_size.Width, nibY, (float)axis.m_scaleNib.m_size.Width, (float)axis.m_scaleNib.m_size.Height);
					// Nibs sit at the bar ends, and reversal swaps which end holds the minimum and
					// which holds the maximum.
					if (axis.m_bReversed)
					{
						if (maximumShown)
							axis.m_rectMaxNib = nibRectLeft;
						if (minimumShown)
							axis.m_rectMinNib = nibRectRight;
					}
					else
					{
						if (maximumShown)
							axis.m_rectMaxNib = nibRectRight;
						if (minimumShown)
							axis.m_rectMinNib = nibRectLeft;
					}

					// Each nib is drawn as a line-coloured rectangle with a 1 px inset fill, which
					// by default is the line colour blended 50 toward black.
					ColorRD nibColor = axis.m_scaleNib.m_lineColor.CalculateGradient(ColorRD.Black, 50);
					if (maximumShown)
					{
						m_rd.DrawRect(axis.m_rectMaxNib, axis.m_scaleNib.m_lineColor);
						if (axis.m_mouseOverPart == AxisXYBase.AxisPart.MaximumNib || axis.m_draggedPart == AxisXYBase.DragTarget.MaximumNib)
						{
							if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								nibColor = axis.m_scaleNib.m_lineColor.CalculateGradient(ColorRD.White, 50);
							}
							else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								m_iBlinkCounter++;
								nibColor = axis.m_scaleNib.m_lineColor.CalculateGradient(m_blinkColor, 50);
							}
						}
						m_rd.DrawRect(new RectangleRD(axis.m_rectMaxNib.X + 1f, axis.m_rectMaxNib.Y + 1f, axis.m_rectMaxNib.Width - 2f, axis.m_rectMaxNib.Height - 2f), nibColor);
					}
					if (minimumShown)
					{
						m_rd.DrawRect(axis.m_rectMinNib, axis.m_scaleNib.m_lineColor);
						if (axis.m_mouseOverPart == AxisXYBase.AxisPart.MinimumNib || axis.m_draggedPart == AxisXYBase.DragTarget.MinimumNib)
						{
							if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								nibColor = axis.m_scaleNib.m_lineColor.CalculateGradient(ColorRD.White, 50);
							}
							else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								m_iBlinkCounter++;
								nibColor = axis.m_scaleNib.m_lineColor.CalculateGradient(m_blinkColor, 50);
							}
						}
						m_rd.DrawRect(new RectangleRD(axis.m_rectMinNib.X + 1f, axis.m_rectMinNib.Y + 1f, axis.m_rectMinNib.Width - 2f, axis.m_rectMinNib.Height - 2f), nibColor);
					}
				}

				// A scale break is drawn only for a segment with a valid break index whose style
				// is not the default.
				if (axis.HasScaleBreaks(tickLevel) && viewportLayout != null && viewportLayout.m_iScaleBreakIndex >= 0)
				{
					ScaleBreak scaleBreak = axis.m_scaleBreaks[viewportLayout.m_iScaleBreakIndex];
					if (scaleBreak.m_style != default(ScaleBreakStyle))
					{
						DrawScaleBreak(axis, viewportLayout, scaleBreak);
					}
				}
			}

			//
			// Title
			//
			if (bDrawTitles == true)
			{
				// The title and units positions start from the axis baseline.
				float titleBaseY = Y;
				bool bXAxisTitleAutoPlacement = false;

				if (xAxisLayout != null)
				{
					bXAxisTitleAutoPlacement = xAxisLayout.m_bXAxisTitleAutoplacement;
				}
				// Only the part of a tick below the bar counts: the full length for Far, half for
				// Center and none for Near. The larger of the major and minor values is used.
				int majorTickHeight = 0;
				int minorTickHeight = 0;
				int tickHeight = 0;
				if (axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible == true)
				{
					if (axis.m_majorTickStyle.Alignment == Alignment.Far)
						majorTickHeight = axis.m_majorTickStyle.m_iLineLength;
					else if (axis.m_majorTickStyle.Alignment == Alignment.Center)
						majorTickHeight = axis.m_majorTickStyle.m_iLineLength / 2;
					else
						majorTickHeight = 0; // it's the near alignment
				}
				if (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible == true)
				{
					if (axis.m_minorTickStyle.Alignment == Alignment.Far)
						minorTickHeight = axis.m_minorTickStyle.m_iLineLength;
					else if (axis.m_minorTickStyle.Alignment == Alignment.Center)
						minorTickHeight = axis.m_minorTickStyle.m_iLineLength / 2;
					else
						minorTickHeight = 0; // it's the near alignment
				}
				tickHeight = Math.Max(majorTickHeight, minorTickHeight);
				if (axis.m_title != null)
				{
					if (axis.m_title.m_bVisible == true)
					{
						axis.m_title.m_rectTextBounds = RectangleRD.Empty;

						int distanceFromAxis = axis.m_title.m_iDistanceFromAxis;
						if (bXAxisTitleAutoPlacement == true)
						{
							// heightAdder = max(thickness, tickHeight) + gap + heatmap label
							// height, plus the label height if labels are visible. For example, 2,
							// 6, 3, 0 and 14 give 23. Top moves the title down by this minus the
							// text height, and Bottom moves it up.
							int heightAdder = (int)(Math.Max(axis.m_dAxisThickness, tickHeight) + axis.m_dLabelTickGap + axis.m_maxHeatmapLabelHeight);
							if (axis.m_bLabelsVisible)
								heightAdder += (int)axis.m_dMaxLabelHeight;

							if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
							{
								titleBaseY += heightAdder - axis.m_title.m_fOrigTextHeight;
							}
							else if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
							{
								titleBaseY -= heightAdder;
							}
							// The distance from the axis is zeroed only while the batch item is
							// built and is restored right after.
							axis.m_title.m_iDistanceFromAxis = 0;
						}

						// The text is measured once and cached until the stored bounds are reset
						// to empty.
						if (axis.m_title.m_rectTextBoundsOrig == RectangleRD.Empty)
						{
							axis.m_title.m_rectTextBoundsOrig = m_measureStringAccurate(axis.m_title.m_strTitleText, axis.m_title.m_font);
						}

						// The item is added to the axes list for the caller, while listLabelsMinor
						// is passed through by reference.
						BatchTextDrawItem titleBatchItem = AddAxisTitleBatchDrawItem(axis, axis.m_title, titleBaseY, ref listLabelsMinor, false);

						listLabelsAxes.Add(titleBatchItem);

						axis.m_title.m_iDistanceFromAxis = distanceFromAxis;

						// A highlighted title with highlighting enabled gets a shaded colour
						// instead of its own.
						if (m_viewXY.m_mouseInteraction.m_highlightedObject == axis.m_title && axis.m_title.m_mouseHighlight != MouseOverHighlight.None)
						{
							titleBatchItem.m_color = GetTitleColorShade(axis.m_title);
						}

						PointFloat titlePoint = RenderAxisTitle(titleBatchItem, m_measureStringAccurate);

						// The bounds are centred on the returned title point using the cached
						// measured size. The stored copy is truncated to whole pixels, while the
						// border is drawn around the float bounds.
						RectangleRD titleBounds = new RectangleRD(titlePoint.X - axis.m_title.m_rectTextBoundsOrig.Width / 2f, titlePoint.Y - axis.m_title.m_rectTextBoundsOrig.Height / 2f, axis.m_title.m_rectTextBoundsOrig.Width, axis.m_title.m_rectTextBoundsOrig.Height);
						axis.m_title.m_rectTextBounds = new RectangleRD((int)titleBounds.Left, (int)titleBounds.Top, (int)titleBounds.Width, (int)titleBounds.Height);

						DrawLabelBorder(titleBounds, new PointFloat(0.5f, 0.5f), axis.m_title.m_fill, false, RectangleRD.Empty, axis.m_title.m_dAngle, axis.m_title.m_border.m_style, (float)axis.m_title.m_border.m_dWidth, axis.m_title.m_border.m_border, axis.m_title.m_border.m_color, false);
					}
				}

				//
				// Units label
				//
				if (axis.m_units != null)
				{
					if (axis.m_units.m_bVisible == true)
					{
						axis.m_units.m_rectTextBounds = RectangleRD.Empty;

						// Units restart from the baseline. Their heightAdder uses the units
						// height, and Top adds it in full without subtracting the text height.
						titleBaseY = Y;
						int distanceFromAxis = axis.m_units.m_iDistanceFromAxis;
						if (bXAxisTitleAutoPlacement == true)
						{
							int heightAdder = (int)(Math.Max((int)axis.m_dAxisThickness, tickHeight) + axis.m_dLabelTickGap + axis.m_unitsHeight);
							if (axis.m_bLabelsVisible)
								heightAdder += (int)axis.m_dMaxLabelHeight;
							if (axis.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
							{
								titleBaseY += heightAdder;
							}
							else if (axis.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
							{
								titleBaseY -= heightAdder;
							}
							axis.m_units.m_iDistanceFromAxis = 0;
						}
						if (axis.m_units.m_rectTextBoundsOrig == RectangleRD.Empty)
						{
							axis.m_units.m_rectTextBoundsOrig = m_measureStringAccurate(axis.m_units.m_strTitleText, axis.m_units.m_font);
						}

						// The final argument marks this item as the units label rather than the
						// title.
						BatchTextDrawItem unitsBatchItem = AddAxisTitleBatchDrawItem(axis, axis.m_units, titleBaseY, ref listLabelsMinor, true);

						listLabelsAxes.Add(unitsBatchItem);

						axis.m_units.m_iDistanceFromAxis = distanceFromAxis;

						if (m_viewXY.m_mouseInteraction.m_highlightedObject == axis.m_units && axis.m_units.m_mouseHighlight != MouseOverHighlight.None)
						{
							unitsBatchItem.m_color = GetTitleColorShade(axis.m_units);
						}

						PointFloat titlePoint = RenderAxisTitle(unitsBatchItem, m_measureStringAccurate);

						RectangleRD titleBounds = new RectangleRD(titlePoint.X - axis.m_units.m_rectTextBoundsOrig.Width / 2f, titlePoint.Y - axis.m_units.m_rectTextBoundsOrig.Height / 2f, axis.m_units.m_rectTextBoundsOrig.Width, axis.m_units.m_rectTextBoundsOrig.Height);
						axis.m_units.m_rectTextBounds = new RectangleRD((int)titleBounds.Left, (int)titleBounds.Top, (int)titleBounds.Width, (int)titleBounds.Height);

						DrawLabelBorder(titleBounds, new PointFloat(0.5f, 0.5f), axis.m_units.m_fill, false, RectangleRD.Empty, axis.m_units.m_dAngle, axis.m_units.m_border.m_style, (float)axis.m_units.m_border.m_dWidth, axis.m_units.m_border.m_border, axis.m_units.m_border.m_color, false);
					}
				}
			}
		}
	}
}
