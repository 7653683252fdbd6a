/*
 * Lays out horizontal bar series and places chart-level and series-level event markers for the XY
 * view. For bars, KPC collects values into groups keyed by location or by index. JPC then gives
 * each group a vertical centre and a group width. IPC turns each group's values into rectangles
 * and appends them to each series' rectangle list; it reads the centres that JPC wrote, so JPC
 * must run first. LPC and MPC compute marker screen positions, keep the marker's data-space point
 * in sync, and sort markers into lists by clipping mode. Each list is then drawn under its own
 * clip rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;

#pragma warning disable
namespace Arction.WPF.LightningChartUltimate
{
	public sealed partial class LightningChartUltimate : ContentControl, IChartNode
	{
		/// <summary>
		/// Builds one rectangle per bar for every group and appends it to the owning series' XIB
		/// list. The value runs along the X axis; the group centre F and the thickness fix the
		/// vertical span. Grouping and stacking options choose the layout, and baseCoord is the X
		/// coordinate where bars start. The groupCount argument is replaced by groups.Count.
		/// </summary>
		private int IPC(Arction.WPF.LightningChartUltimate.Axes.AxisX axisX, Arction.WPF.LightningChartUltimate.Axes.AxisY axisY, int groupCount, float baseCoord, List<A.KH> groups, int groupWidth)
		{
			int groupIndex = 0;
			int fitBarWidth = 0;
			float thickness = 0f;
			float negativeWidth = 0f;
			float positiveWidth = 0f;
			float negativeX = 0f;
			float positiveX = 0f;
			groupCount = groups.Count;
			for (int i = 0; i < groupCount; i++)
			{
				A.KH group = groups[i];
				int barCount = group.C.Count;
				if (this.m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
				{
					// Fit-width bar sizes are computed from the first group only, so later groups
					// reuse the same fitBarWidth even when their bar count differs.
					if (groupIndex == 0)
					{
						// The spacing gaps are removed first and the rest is shared evenly, using
						// integer division. For example, groupWidth 100, 3 bars and spacing 5 give
						// (100 - 10) / 3 = 30 per bar, and G becomes 90.
						fitBarWidth = (groupWidth - (barCount - 1) * this.m_viewXY.m_barViewOptions.m_iBarSpacing) / barCount;
						group.G = fitBarWidth * barCount;
					}
				}
				if (this.m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.NoStack)
				{
					// barY is the top of the first bar, chosen so the bars plus their gaps are
					// centred on group.F. With the numbers above, the block is 3*30 + 2*5 = 100
					// high, so barY = F - 50. On a reversed Y axis the first bar starts at the
					// bottom slot and later bars move upward.
					float barY;
					if (this.m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
					{
						if (axisY.m_bReversed)
						{
							barY = group.F + (float)((barCount * fitBarWidth + (barCount - 1) * this.m_viewXY.m_barViewOptions.m_iBarSpacing) / 2) - (float)fitBarWidth;
						}
						else
						{
							barY = group.F - (float)((barCount * fitBarWidth + (barCount - 1) * this.m_viewXY.m_barViewOptions.m_iBarSpacing) / 2);
						}
					}
					else if (axisY.m_bReversed)
					{
						// With variable thicknesses, G serves as the total bar height. When the
						// axis is reversed, the start is moved up by the average bar height, G
						// divided by the bar count.
						barY = group.F + (float)((group.G + (barCount - 1) * this.m_viewXY.m_barViewOptions.m_iBarSpacing) / 2) - (float)(group.G / group.C.Count);
					}
					else
					{
						barY = group.F - (float)((group.G + (barCount - 1) * this.m_viewXY.m_barViewOptions.m_iBarSpacing) / 2);
					}
					for (int j = 0; j < barCount; j++)
					{
						if (this.m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
						{
							thickness = (float)fitBarWidth;
						}
						else
						{
							thickness = (float)group.C[j].m_iBarThickness;
						}
						double value = group.B[j].Value;
						float valueCoord = axisX.ValueToCoord(value);
						// Positive and negative values lay out the same way. The rectangle always
						// spans from the smaller to the larger of the value coordinate and
						// baseCoord, so its width is never negative even on a reversed X axis.
						if (0.0 <= value)
						{
							if (valueCoord > baseCoord)
							{
								positiveX = baseCoord;
								positiveWidth = valueCoord - baseCoord;
							}
							else
							{
								positiveX = valueCoord;
								positiveWidth = baseCoord - valueCoord;
							}
							group.C[j].XIB.Add(new RectangleF(positiveX, barY, positiveWidth, thickness));
							// After each bar, barY steps by thickness plus spacing. It steps
							// downward when the Y axis is reversed, which keeps the bar order
							// visually the same.
							if (axisY.m_bReversed)
							{
								if (this.m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
								{
									barY -= (float)(fitBarWidth + this.m_viewXY.m_barViewOptions.m_iBarSpacing);
								}
								else
								{
									barY -= thickness + (float)this.m_viewXY.m_barViewOptions.m_iBarSpacing;
								}
							}
							else
							{
								barY += thickness + (float)this.m_viewXY.m_barViewOptions.m_iBarSpacing;
							}
						}
						else
						{
							if (valueCoord > baseCoord)
							{
								negativeX = baseCoord;
								negativeWidth = valueCoord - baseCoord;
							}
							else
							{
								negativeX = valueCoord;
								negativeWidth = baseCoord - valueCoord;
							}
							group.C[j].XIB.Add(new RectangleF(negativeX, barY, negativeWidth, thickness));
							if (axisY.m_bReversed)
							{
								if (this.m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
								{
									barY -= (float)(fitBarWidth + this.m_viewXY.m_barViewOptions.m_iBarSpacing);
								}
								else
								{
									barY -= thickness + (float)this.m_viewXY.m_barViewOptions.m_iBarSpacing;
								}
							}
							else
							{
								barY += thickness + (float)this.m_viewXY.m_barViewOptions.m_iBarSpacing;
							}
						}
					}
				}
				else if (this.m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Stack)
				{
					// Positive and negative values are stacked separately from the coordinate of
					// zero. stackPositiveX and negativeX are the running outer edges of each
					// stack, and positiveSum and negativeSum hold the running value totals.
					double positiveSum = 0.0;
					double negativeSum = 0.0;
					positiveWidth = 0f;
					negativeWidth = 0f;
					float stackPositiveX;
					negativeX = stackPositiveX = axisX.ValueToCoord(0.0);
					for (int k = 0; k < barCount; k++)
					{
						float barY;
						if (this.m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
						{
							// In stacked modes every bar in a group shares one band centred on
							// group.F. In fit-width mode the band is the full groupWidth;
							// otherwise it is each series' own bar thickness.
							barY = group.F - (float)groupWidth / 2f;
							thickness = (float)groupWidth;
						}
						else
						{
							barY = group.F - (float)group.C[k].m_iBarThickness / 2f;
							thickness = (float)group.C[k].m_iBarThickness;
						}
						double value2 = group.B[k].Value;
						float previousNegativeX;
						if (0.0 <= value2)
						{
							positiveSum += value2;
							float previousPositiveX = stackPositiveX;
							if (!axisX.m_bReversed)
							{
								// Width is first taken from the bar's own value. It is then
								// corrected so the stack's far edge lands exactly on
								// ValueToCoord(positiveSum). This stops rounding from building up
								// along the stack, and the width is truncated to whole pixels.
								positiveWidth = axisX.ValueToCoord(value2) - baseCoord;
								float correction = axisX.ValueToCoord(positiveSum) - (stackPositiveX + positiveWidth);
								positiveWidth += correction;
								positiveWidth = (float)((int)positiveWidth);
								group.C[k].XIB.Add(new RectangleF(stackPositiveX, barY, positiveWidth, thickness));
								stackPositiveX += positiveWidth;
							}
							else
							{
								// On a reversed X axis, positive stacks grow toward smaller
								// coordinates. The edge is moved left by the width, the width is
								// corrected against the coordinate of the running sum, and the new
								// edge is recomputed from the previous edge so it stays
								// whole-pixel aligned.
								positiveWidth = baseCoord - axisX.ValueToCoord(value2);
								stackPositiveX -= positiveWidth;
								float reversedCorrection = axisX.ValueToCoord(positiveSum) - stackPositiveX;
								positiveWidth -= reversedCorrection;
								positiveWidth = (float)((int)positiveWidth);
								stackPositiveX = (float)((int)(previousPositiveX - positiveWidth));
								group.C[k].XIB.Add(new RectangleF(stackPositiveX, barY, positiveWidth, thickness));
							}
						}
						else
						{
							negativeSum += value2;
							previousNegativeX = negativeX;
							if (!axisX.m_bReversed)
							{
								// Negative stacks grow leftward on a normal axis. The edge moves
								// left by the width, and the width is corrected so the edge
								// matches the coordinate of negativeSum. The rectangle then starts
								// at the new, truncated left edge.
								negativeWidth = baseCoord - axisX.ValueToCoord(value2);
								negativeX -= negativeWidth;
								float correction = axisX.ValueToCoord(negativeSum) - negativeX;
								negativeWidth -= correction;
								negativeWidth = (float)((int)negativeWidth);
								negativeX = (float)((int)(previousNegativeX - negativeWidth));
								group.C[k].XIB.Add(new RectangleF(negativeX, barY, negativeWidth, thickness));
							}
							else
							{
								negativeWidth = axisX.ValueToCoord(value2) - baseCoord;
								// On a reversed axis, negative stacks grow to the right. The
								// rectangle starts at the current edge, its width is corrected so
								// the far edge meets the coordinate of negativeSum, and the edge
								// then advances by the truncated width.
								float reversedCorrection = negativeX + negativeWidth - axisX.ValueToCoord(negativeSum);
								negativeWidth -= reversedCorrection;
								negativeWidth = (float)((int)negativeWidth);
								negativeX = (float)((int)negativeX);
								group.C[k].XIB.Add(new RectangleF(negativeX, barY, negativeWidth, thickness));
								negativeX = (float)((int)(previousNegativeX + negativeWidth));
							}
						}
					}
				}
				else if (this.m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.StackStretchToSum)
				{
					// Every bar is stretched so the group's absolute values together fill
					// m_dStackSum. stretchEdge is the whole-pixel start just past baseCoord, one
					// pixel less when the Y axis is reversed.
					float stretchEdge = (float)((int)(baseCoord + 1f));
					if (axisY.m_bReversed)
					{
						stretchEdge -= 1f;
					}
					double scaledSum = 0.0;
					double absoluteSum = 0.0;
					for (int l = 0; l < barCount; l++)
					{
						float barY;
						if (this.m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth)
						{
							barY = group.F - (float)groupWidth / 2f;
							thickness = (float)groupWidth;
						}
						else
						{
							barY = group.F - (float)group.C[l].m_iBarThickness / 2f;
							thickness = (float)group.C[l].m_iBarThickness;
						}
						double absoluteValue = Math.Abs(group.B[l].Value);
						absoluteSum += absoluteValue;
						// H is the sum of the group's absolute values. When it is zero or close to
						// it, every scaled total stays 0, which avoids dividing by zero.
						if (group.H <= Double.Epsilon)
						{
							scaledSum = 0.0;
						}
						else
						{
							// The running absolute total is scaled to the target sum. For example,
							// values 1 and -3 with H = 4 and m_dStackSum = 100 give scaled totals
							// 25 and 100. The bars then span 0–25 and 25–100 on the X axis.
							scaledSum = absoluteSum * this.m_viewXY.m_barViewOptions.m_dStackSum / group.H;
						}
						if (!axisX.m_bReversed)
						{
							positiveX = stretchEdge;
							positiveWidth = (float)((int)axisX.ValueToCoord(scaledSum)) - positiveX;
							stretchEdge += positiveWidth;
						}
						else
						{
							positiveX = (float)((int)axisX.ValueToCoord(scaledSum));
							positiveWidth = stretchEdge - positiveX;
							stretchEdge -= positiveWidth;
						}
						group.C[l].XIB.Add(new RectangleF(positiveX, barY, positiveWidth, thickness));
						// The absolute value is stored in YIB next to each rectangle, because the
						// rectangle's width reflects the scaled share, not the raw value.
						group.C[l].YIB.Add(absoluteValue);
					}
				}
				groupIndex++;
			}
			return groupCount;
		}
		/// <summary>
		/// Gives every group a vertical centre in F and returns the group width in pixels. In
		/// ByLocation mode the incoming groupWidth is returned unchanged. In the index modes it is
		/// recomputed only when there is at least one group.
		/// </summary>
		private int JPC(Arction.WPF.LightningChartUltimate.Axes.AxisY axisY, int groupCount, List<A.KH> groups, int graphBottom, int groupWidth)
		{
			if (this.m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByLocation)
			{
				// The groups are sorted with APC before their locations are mapped to Y
				// coordinates and rounded to whole pixels.
				Comparison<A.KH> comparison = new Comparison<A.KH>(this.APC);
				groups.Sort(comparison);
				for (int i = 0; i < groupCount; i++)
				{
					groups[i].F = MathRoutines.RoundToInt(axisY.ValueToCoord(groups[i].A));
				}
			}
			else if (this.m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndex)
			{
				if (groupCount > 0)
				{
					// The plot height between the margins is split evenly. For example, RZ 500,
					// top margin 20 and bottom margin 30 with 3 groups give a width of 150 and
					// centres at 95, 245 and 395.
					groupWidth = (this.RZ - this.m_viewXY.m_iMarginTop - this.m_viewXY.m_iMarginBottom) / groupCount;
					for (int j = 0; j < groupCount; j++)
					{
						groups[j].F = this.m_viewXY.m_iMarginTop + j * groupWidth + groupWidth / 2;
					}
				}
			}
			else if (this.m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByIndexFitWidth && groupCount > 0)
			{
				int position = this.m_viewXY.m_iMarginTop + this.m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins;
				// Side margins and the gaps between groups are subtracted before the height is
				// split, and one more pixel is taken off. For example, RZ 500, margins 20 and 30,
				// gap 10, side margin 5 and 3 groups give (450 - 20 - 10) / 3 - 1 = 139.
				groupWidth = (this.RZ - this.m_viewXY.m_iMarginTop - this.m_viewXY.m_iMarginBottom - this.m_viewXY.m_barViewOptions.m_iIndexGroupingFitGroupDistance * (groupCount - 1) - this.m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins * 2) / groupCount - 1;
				// When the Y axis is reversed, placement starts from graphBottom and moves upward,
				// so group 0 sits at the bottom.
				if (axisY.m_bReversed)
				{
					position = graphBottom - this.m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins;
				}
				for (int k = 0; k < groupCount; k++)
				{
					if (axisY.m_bReversed)
					{
						groups[k].F = position - groupWidth / 2;
						// Each step moves by the width, the group gap and the one pixel that was
						// reserved above. With the numbers above, centres fall at 25 + 69 = 94,
						// then 244, then 394.
						position -= groupWidth + this.m_viewXY.m_barViewOptions.m_iIndexGroupingFitGroupDistance + 1;
					}
					else
					{
						groups[k].F = position + groupWidth / 2;
						position += groupWidth + this.m_viewXY.m_barViewOptions.m_iIndexGroupingFitGroupDistance + 1;
					}
				}
			}
			return groupWidth;
		}
		/// <summary>
		/// Fills groups from the bar series' values. A group's A holds the location or index, B
		/// holds the values, and C holds the series each value came from, index for index. G holds
		/// thickness and H the sum of absolute values. Series with null value arrays are skipped.
		/// </summary>
		private int KPC(List<SeriesXY.BarSeries> barSeriesList, int valueCount, int groupCount, List<A.KH> groups, int seriesCount)
		{
			int locationCount = 0;
			if (this.m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByLocation)
			{
				// Each distinct location is collected once, using a linear search and exact double
				// equality, and the list is then sorted. The groups are therefore built in
				// ascending location order.
				List<double> locations = new List<double>();
				foreach (SeriesXY.BarSeries barSeries in barSeriesList)
				{
					if (barSeries.m_aValues != null)
					{
						int length = barSeries.m_aValues.Length;
						BarSeriesValue[] values = barSeries.m_aValues;
						for (int i = 0; i < length; i++)
						{
							double location = values[i].Location;
							if (locations.IndexOf(location) < 0)
							{
								locations.Add(location);
							}
						}
					}
				}
				locations.Sort();
				locationCount = locations.Count;
				for (int j = 0; j < locationCount; j++)
				{
					A.KH group = new A.KH();
					group.A = locations[j];
					foreach (SeriesXY.BarSeries barSeries2 in barSeriesList)
					{
						if (barSeries2.m_aValues != null)
						{
							int length2 = barSeries2.m_aValues.Length;
							BarSeriesValue[] values2 = barSeries2.m_aValues;
							int k;
							for (k = 0; k < length2; k++)
							{
								// Only the first value of a series at a given location joins the
								// group; the break stops the scan. Here G is the largest bar
								// thickness among the series, not their sum.
								if (values2[k].Location == group.A)
								{
									double value = values2[k].Value;
									group.B.Add(values2[k]);
									group.C.Add(barSeries2);
									group.G = Math.Max(group.G, barSeries2.m_iBarThickness);
									if (value < 0.0)
									{
										group.H += -value;
										break;
									}
									group.H += value;
									break;
								}
							}
						}
					}
					groups.Add(group);
				}
			}
			else
			{
				// In the index modes, value position l is the group key. Each series that has a
				// value at l joins the group for l, or starts it. Here G adds up the thicknesses
				// of all joined bars.
				for (int l = 0; l < valueCount; l++)
				{
					bool found = false;
					for (int m = 0; m < seriesCount; m++)
					{
						SeriesXY.BarSeries barSeries3 = barSeriesList[m];
						if (barSeries3.m_aValues != null && l < barSeries3.m_aValues.Length)
						{
							double index = (double)l;
							found = false;
							// groupCount is refreshed before each search, so groups added earlier
							// in the loop are found.
							groupCount = groups.Count;
							double value = barSeries3.m_aValues[l].Value;
							for (int n = 0; n < groupCount; n++)
							{
								A.KH existingGroup = groups[n];
								if (existingGroup.A == index)
								{
									found = true;
									existingGroup.B.Add(barSeries3.m_aValues[l]);
									existingGroup.C.Add(barSeries3);
									existingGroup.G += barSeries3.m_iBarThickness;
									if (value < 0.0)
									{
										existingGroup.H += -value;
										break;
									}
									existingGroup.H += value;
									break;
								}
							}
							if (!found)
							{
								A.KH newGroup = new A.KH();
								newGroup.A = index;
								newGroup.B.Add(barSeries3.m_aValues[l]);
								newGroup.C.Add(barSeries3);
								newGroup.G += barSeries3.m_iBarThickness;
								if (value < 0.0)
								{
									newGroup.H += -value;
								}
								else
								{
									newGroup.H += value;
								}
								groups.Add(newGroup);
							}
						}
					}
				}
			}
			return groupCount;
		}
		/// <summary>
		/// Places the view's chart event markers for one X axis and page. Markers bound to the X
		/// axis are kept only if bound to this axisX; unbound markers start from X 0. Each marker
		/// goes into one of three lists by clip mode, and each list is drawn after the loop. The
		/// renderer's clip is set back to the graph-margin rectangle afterwards.
		/// </summary>
		private void LPC(Arction.WPF.LightningChartUltimate.Axes.AxisX axisX, double minimum, double maximum, int page)
		{
			List<A.HH> markersNoClip = new List<A.HH>();
			List<A.HH> markersClipGraph = new List<A.HH>();
			List<A.HH> markersClipXRange = new List<A.HH>(9);
			RectangleF renderGraphMargin = this.m_rd.TG();
			// The tighter clip is the overlap of the view's DFB rectangle and the current clip
			// rectangle. It is used for markers clipped inside the graph.
			RectangleF renderGraphMargin2 = RectangleF.Intersect(this.m_viewXY.DFB, renderGraphMargin);
			foreach (Arction.WPF.LightningChartUltimate.EventMarkers.ChartEventMarker chartEventMarker in this.m_viewXY.m_listChartEventMarkers)
			{
				// A marker bound to the X axis that has no IB yet is given its owners first, so
				// the IB comparison below can match it to this axis.
				if (chartEventMarker.IB == null && chartEventMarker.m_bBindToXAxis)
				{
					chartEventMarker.SetSubNodeOwners(this.m_viewXY);
				}
				if (chartEventMarker.m_bVisible)
				{
					float markerX;
					if (chartEventMarker.m_bBindToXAxis)
					{
						if (chartEventMarker.IB != axisX)
						{
							continue;
						}
						markerX = axisX.YFC(chartEventMarker.m_dXValue, minimum, maximum);
					}
					else
					{
						markerX = 0f;
					}
					float markerY;
					// The vertical anchor is a fixed screen position: the control's top or bottom
					// edge, the top or bottom of the graph area between the margins, or the middle
					// of the graph area. Any other value falls back to the middle.
					switch (chartEventMarker.m_enumVertPosition)
					{
					case ChartEventMarkerVerticalPosition.Top:
						markerY = 0f;
						break;
					case ChartEventMarkerVerticalPosition.GraphTop:
						markerY = (float)this.m_viewXY.m_iMarginTop;
						break;
					case ChartEventMarkerVerticalPosition.GraphCenter:
						markerY = ((float)this.RZ - (float)this.m_viewXY.m_iMarginBottom + (float)this.m_viewXY.m_iMarginTop) / 2f;
						break;
					case ChartEventMarkerVerticalPosition.GraphBottom:
						markerY = (float)this.RZ - (float)this.m_viewXY.m_iMarginBottom;
						break;
					case ChartEventMarkerVerticalPosition.Bottom:
						markerY = (float)this.RZ;
						break;
					default:
						markerY = ((float)this.RZ - (float)this.m_viewXY.m_iMarginBottom + (float)this.m_viewXY.m_iMarginTop) / 2f;
						break;
					}
					// When HB is set, the stored data point in GB drives the position. The offset
					// is subtracted here because it is added back below, so it ends up applied
					// once. Otherwise the screen position just computed is turned back into GB.
					if (chartEventMarker.HB)
					{
						if (chartEventMarker.m_bBindToXAxis)
						{
							markerX = axisX.ValueToCoord(chartEventMarker.GB.X) - (float)chartEventMarker.m_offset.m_iX;
						}
						else
						{
							markerX = chartEventMarker.T + chartEventMarker.V - (float)chartEventMarker.m_offset.m_iX + chartEventMarker.IC;
						}
						markerY = chartEventMarker.U + chartEventMarker.AB - (float)chartEventMarker.m_offset.m_iY + chartEventMarker.JC;
					}
					else
					{
						Arction.WPF.LightningChartUltimate.Axes.AxisX markerAxisX = axisX;
						Arction.WPF.LightningChartUltimate.Axes.AxisY markerAxisY = chartEventMarker.JB;
						// If no axis is present, the first X or Y axis in the view is used for the
						// reverse conversion.
						if (markerAxisX == null)
						{
							markerAxisX = this.m_viewXY.m_listXAxes[0];
						}
						if (markerAxisY == null)
						{
							markerAxisY = this.m_viewXY.m_listYAxes[0];
						}
						double xValue;
						markerAxisX.CoordToValue((int)markerX + chartEventMarker.IC, out xValue, chartEventMarker.m_bClipInsideGraph);
						double yValue;
						markerAxisY.CoordToValue(markerY, out yValue);
						chartEventMarker.GB = new PointDouble2D(xValue, yValue);
					}
					markerX += (float)chartEventMarker.m_offset.m_iX;
					markerY += (float)chartEventMarker.m_offset.m_iY;
					// Clipping inside the graph takes priority over clipping to the X range.
					// Before each NPC call the clip rectangle is switched to match the list being
					// filled, and then restored.
					if (chartEventMarker.m_bClipInsideGraph)
					{
						this.m_rd.SG(renderGraphMargin2);
						this.NPC(markerX, markerY, chartEventMarker, page, ref markersClipGraph, chartEventMarker.m_bClipInsideXRange || chartEventMarker.m_bClipInsideGraph, false);
						this.m_rd.SG(renderGraphMargin);
					}
					else if (!chartEventMarker.m_bClipInsideXRange)
					{
						this.m_rd.SG(Rectangle.Empty);
						this.NPC(markerX, markerY, chartEventMarker, page, ref markersNoClip, chartEventMarker.m_bClipInsideXRange || chartEventMarker.m_bClipInsideGraph, false);
						this.m_rd.SG(renderGraphMargin);
					}
					else
					{
						this.m_rd.SG(renderGraphMargin);
						this.NPC(markerX, markerY, chartEventMarker, page, ref markersClipXRange, chartEventMarker.m_bClipInsideXRange || chartEventMarker.m_bClipInsideGraph, false);
					}
					// DM and EM keep the whole-pixel top-left of the symbol rectangle for the page
					// being drawn.
					if (page == 0)
					{
						chartEventMarker.DM = (int)chartEventMarker.m_rectSymbolPage0.X;
						chartEventMarker.EM = (int)chartEventMarker.m_rectSymbolPage0.Y;
					}
					else
					{
						chartEventMarker.DM = (int)chartEventMarker.m_rectSymbolPage1.X;
						chartEventMarker.EM = (int)chartEventMarker.m_rectSymbolPage1.Y;
					}
				}
			}
			// Lists are drawn in a fixed order: unclipped, then X-range, then graph-clipped. Each
			// is drawn under the same clip rectangle that was set when it was filled.
			if (0 < markersNoClip.Count)
			{
				this.m_rd.SG(Rectangle.Empty);
				this.m_rd.QJ(markersNoClip);
				this.m_rd.SG(renderGraphMargin);
			}
			if (0 < markersClipXRange.Count)
			{
				this.m_rd.SG(renderGraphMargin);
				this.m_rd.QJ(markersClipXRange);
			}
			if (0 < markersClipGraph.Count)
			{
				this.m_rd.SG(renderGraphMargin2);
				this.m_rd.QJ(markersClipGraph);
				this.m_rd.SG(renderGraphMargin);
			}
		}
		/// <summary>
		/// Places the event markers of one series that has both an X axis (IB) and a Y axis (JB).
		/// Only point-line and stock series give a marker list and a resolver; for any other series
		/// the list is empty and nothing is drawn. Errors found while placing are reported once,
		/// after the markers are drawn.
		/// </summary>
		private void MPC(double minimum, double maximum, SeriesXY.SeriesBaseXY series, int page, int renderPass)
		{
			if (series.JB == null || series.IB == null)
			{
				return;
			}
			PointFloat pointFloat = default(PointFloat);
			series.JB.GetGraphSegmentTopAndHeight(out float graphSegmentTop, out float graphSegmentHeight);
			series.JB.GetGraphSegmentTopAndHeight(out graphSegmentTop, out graphSegmentHeight);
			bool resolverDataError = false;
			bool notTrackableError = false;
			List<A.HH> markersNoClip = new List<A.HH>();
			List<A.HH> markersClipGraph = new List<A.HH>();
			IList<EventMarkers.SeriesEventMarker> markers = new List<EventMarkers.SeriesEventMarker>();
			// The resolver is called with a rounded X pixel and the page. It returns whether
			// points were found, plus the top, bottom and nearest-X coordinates used for tracking.
			LightningChartUltimate.QC resolver = null;
			bool resolverDataInvalid = false;
			if (series is SeriesXY.PointLineSeriesBase)
			{
				SeriesXY.PointLineSeriesBase pointLineSeriesBase = series as SeriesXY.PointLineSeriesBase;
				markers = pointLineSeriesBase.m_listSeriesEventMarkers;
				resolver = new LightningChartUltimate.QC(pointLineSeriesBase.DPB);
				resolverDataInvalid = pointLineSeriesBase.YF;
			}
			else if (series is SeriesXY.StockSeries)
			{
				SeriesXY.StockSeries stockSeries = series as SeriesXY.StockSeries;
				markers = stockSeries.m_listSeriesEventMarkers;
				resolver = new LightningChartUltimate.QC(stockSeries.DPB);
			}
			bool isTrackable = series is SeriesXY.ITrackable;
			bool isHighLow = series is SeriesXY.HighLowSeriesBase;
			RectangleF renderGraphMargin = this.m_rd.TG();
			foreach (EventMarkers.SeriesEventMarker seriesEventMarker in markers)
			{
				if (seriesEventMarker.m_bVisible)
				{
					// Markers without both owners are given them before their positions are worked
					// out.
					if (seriesEventMarker.A == null || seriesEventMarker.B == null)
					{
						seriesEventMarker.SetSubNodeOwners(series);
					}
					double xValue = 0.0;
					LineSeriesCoordinateSolveResult lineSeriesCoordinateSolveResult = default(LineSeriesCoordinateSolveResult);
					lineSeriesCoordinateSolveResult.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
					lineSeriesCoordinateSolveResult.CoordTop = 0f;
					lineSeriesCoordinateSolveResult.CoordBottom = 0f;
					bool solved = false;
					// The X value comes from the stored data point when HB is set, otherwise from
					// m_dXValue. It is converted to a screen X using the visible range.
					if (seriesEventMarker.HB)
					{
						xValue = seriesEventMarker.GB.X;
					}
					else
					{
						xValue = seriesEventMarker.m_dXValue;
					}
					pointFloat.X = series.IB.YFC(xValue, minimum, maximum);
					if (seriesEventMarker.m_enumHorizPosition == SeriesEventMarkerHorizontalPosition.TrackSeries)
					{
						lineSeriesCoordinateSolveResult = resolver(MathRoutines.RoundToInt(pointFloat.X), page);
						solved = true;
						// X snapping to the nearest data point happens only on page 0 in render
						// pass 1. It also requires the marker to be unclipped or inside the
						// visible X span. When HB is set, the snapped pixel is written back into
						// GB.X.
						if (lineSeriesCoordinateSolveResult.SolveStatus == LineSeriesSolveStatus.PointsFound && page == 0 && renderPass == 1)
						{
							if (!seriesEventMarker.m_bClipInsideGraph || (series.IB.m_enumScrollMode == AxisXScrollMode.Automatic && ((float)this.m_viewXY.m_iMarginLeft <= pointFloat.X && pointFloat.X < (float)this.SZ - (float)this.m_viewXY.m_iMarginRight)) || ((float)series.IB.CS.Left <= pointFloat.X && pointFloat.X <= (float)series.IB.CS.Right))
							{
								pointFloat.X = lineSeriesCoordinateSolveResult.NearestX;
								if (seriesEventMarker.HB)
								{
									Axes.AxisX seriesAxisX = series.IB;
									int coordX = (int)pointFloat.X;
									double nearestValue;
									seriesAxisX.CoordToValue(coordX, out nearestValue, false);
									seriesEventMarker.GB.X = nearestValue;
								}
							}
							else
							{
								// A marker that fails the visibility test is moved to
								// float.MinValue. The clip check below then leaves it out when
								// clipping inside the graph.
								pointFloat.X = float.MinValue;
							}
						}
					}
					switch (seriesEventMarker.m_enumVertPosition)
					{
					case SeriesEventMarkerVerticalPosition.TrackSeries:
						if (isTrackable)
						{
							// A clipped marker whose X lies outside [minimum, maximum] reuses the
							// Y cached in LHB from an earlier solve, so it keeps its height
							// off-screen. The resolver is called at most once per marker.
							if (!seriesEventMarker.m_bClipInsideGraph || (seriesEventMarker.m_dXValue >= minimum && seriesEventMarker.m_dXValue <= maximum))
							{
								if (!solved)
								{
									lineSeriesCoordinateSolveResult = resolver(MathRoutines.RoundToInt(pointFloat.X), page);
								}
								if (lineSeriesCoordinateSolveResult.SolveStatus == LineSeriesSolveStatus.PointsFound)
								{
									// High-low series track the top coordinate; other series use
									// the midpoint of the solved top and bottom.
									if (isHighLow)
									{
										pointFloat.Y = lineSeriesCoordinateSolveResult.CoordTop;
									}
									else
									{
										pointFloat.Y = (lineSeriesCoordinateSolveResult.CoordTop + lineSeriesCoordinateSolveResult.CoordBottom) / 2f;
									}
									seriesEventMarker.LHB = pointFloat.Y;
								}
							}
							else
							{
								pointFloat.Y = seriesEventMarker.LHB;
							}
							if (resolverDataInvalid)
							{
								resolverDataError = true;
							}
						}
						else
						{
							// A series that cannot be tracked puts the marker at (0, 0) and raises
							// the not-trackable error once, after the loop.
							pointFloat.Y = 0f;
							pointFloat.X = 0f;
							notTrackableError = true;
						}
						break;
					case SeriesEventMarkerVerticalPosition.AtYValue:
						// Y values and the zero level are mapped with the same visible range and
						// Y-axis segment as the series. The YAxis options are plain fractions of
						// that segment.
						pointFloat.Y = this.m_viewXY.YFC(xValue, seriesEventMarker.m_dYValue, graphSegmentTop, graphSegmentHeight, minimum, maximum, series.IB, series.JB).Y;
						break;
					case SeriesEventMarkerVerticalPosition.ZeroLevel:
						pointFloat.Y = this.m_viewXY.YFC(xValue, 0.0, graphSegmentTop, graphSegmentHeight, minimum, maximum, series.IB, series.JB).Y;
						break;
					case SeriesEventMarkerVerticalPosition.YAxisTop:
						pointFloat.Y = graphSegmentTop;
						break;
					case SeriesEventMarkerVerticalPosition.YAxisCenter:
						pointFloat.Y = graphSegmentTop + graphSegmentHeight / 2f;
						break;
					case SeriesEventMarkerVerticalPosition.YAxisBottom:
						pointFloat.Y = graphSegmentTop + graphSegmentHeight;
						break;
					default:
						pointFloat.Y = graphSegmentTop + graphSegmentHeight / 2f;
						break;
					}
					Axes.AxisX axisX = series.IB;
					Axes.AxisY axisY = series.JB;
					if (axisX == null && 0 <= series.m_iAssignXAxisIndex && series.m_iAssignXAxisIndex < this.m_viewXY.m_listXAxes.Count)
					{
						axisX = this.m_viewXY.m_listXAxes[series.m_iAssignXAxisIndex];
					}
					if (axisY == null && 0 <= series.m_iAssignYAxisIndex && series.m_iAssignYAxisIndex < this.m_viewXY.m_listYAxes.Count)
					{
						axisY = this.m_viewXY.m_listYAxes[series.m_iAssignYAxisIndex];
					}
					if (axisX == null || axisY == null)
					{
						return;
					}
					// With HB set, the stored Y value overrides the computed Y for untrackable
					// series and AtYValue markers only. Without HB, the final pixel position is
					// converted back into GB so the data point follows the drawn marker.
					if (seriesEventMarker.HB)
					{
						if (!isTrackable || seriesEventMarker.m_enumVertPosition == SeriesEventMarkerVerticalPosition.AtYValue)
						{
							pointFloat.Y = axisY.ValueToCoord(seriesEventMarker.GB.Y);
						}
					}
					else
					{
						double markerXValue;
						axisX.CoordToValue((int)pointFloat.X, out markerXValue, seriesEventMarker.m_bClipInsideGraph);
						double markerYValue;
						axisY.CoordToValue(pointFloat.Y, out markerYValue);
						seriesEventMarker.GB = new PointDouble2D(markerXValue, markerYValue);
					}
					pointFloat.X = pointFloat.X + (float)seriesEventMarker.m_offset.m_iX;
					pointFloat.Y = pointFloat.Y + (float)seriesEventMarker.m_offset.m_iY;
					// A clipped marker is drawn only if half its symbol width still reaches inside
					// the left and right graph margins.
					if (!seriesEventMarker.m_bClipInsideGraph || (pointFloat.X + seriesEventMarker.m_symbol.m_fWidth / 2f >= (float)this.m_viewXY.m_iMarginLeft && pointFloat.X - seriesEventMarker.m_symbol.m_fWidth / 2f <= (float)this.SZ - (float)this.m_viewXY.m_iMarginRight))
					{
						if (!seriesEventMarker.m_bClipInsideGraph)
						{
							this.m_rd.SG(Rectangle.Empty);
							this.NPC(pointFloat.X, pointFloat.Y, seriesEventMarker, page, ref markersNoClip, seriesEventMarker.m_bClipInsideGraph, false);
						}
						else
						{
							this.m_rd.SG(renderGraphMargin);
							this.NPC(pointFloat.X, pointFloat.Y, seriesEventMarker, page, ref markersClipGraph, seriesEventMarker.m_bClipInsideGraph, false);
						}
						if (page == 0)
						{
							seriesEventMarker.DM = (int)seriesEventMarker.m_rectSymbolPage0.X;
							seriesEventMarker.EM = (int)seriesEventMarker.m_rectSymbolPage0.Y;
						}
						else
						{
							seriesEventMarker.DM = (int)seriesEventMarker.m_rectSymbolPage1.X;
							seriesEventMarker.EM = (int)seriesEventMarker.m_rectSymbolPage1.Y;
						}
					}
				}
			}
			if (0 < markersNoClip.Count)
			{
				this.m_rd.SG(Rectangle.Empty);
				this.m_rd.QJ(markersNoClip);
			}
			if (0 < markersClipGraph.Count)
			{
				this.m_rd.SG(renderGraphMargin);
				this.m_rd.QJ(markersClipGraph);
			}
			// The clip is set back to the graph-margin rectangle whether or not any list was
			// drawn.
			this.m_rd.SG(renderGraphMargin);
			// Each error is raised at most once per call, even if many markers caused it.
			if (resolverDataError)
			{
				this.ZYC(ErrorType.InvalidSeriesResolverDataWithSeriesEventMarker, this, global::A.DK.B(23476), "", false);
			}
			if (notTrackableError)
			{
				this.ZYC(ErrorType.SeriesIsNotTrackable, this, global::A.DK.B(23948), "", false);
			}
		}
	}
}
