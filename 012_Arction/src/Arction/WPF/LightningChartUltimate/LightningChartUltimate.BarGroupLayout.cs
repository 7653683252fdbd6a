/*
 * Lays out the bars of an XY bar view as rectangles in three steps that share a list of A.KH
 * groups. BuildBarGroups fills the list: for each distinct location or each value index, it
 * gathers the series values that fall there, together with their series. ComputeGroupPositions
 * writes each group's horizontal coordinate into F and may recompute the group width.
 * ComputeBarRectangles reads F, G and H and that width, and builds one rectangle per bar. It
 * appends the rectangles and values to XIB and YIB of each bar's series, according to the stacking
 * mode: overlay, stack, or stretch to a fixed sum.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace Arction.WPF.LightningChartUltimate
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : ContentControl, IChartNode
	{
		/// <summary>
		/// Walks the groups in order and builds one rectangle per bar from the bar's horizontal
		/// slot and the vertical span that the result of axisY.YFC gives. The ref rect ends up
		/// holding the last rectangle built, and a group whose stacking mode matches no branch gets
		/// nothing appended.
		/// </summary>
		void ComputeBarRectangles(Arction.WPF.LightningChartUltimate.Axes.AxisX axisX, float graphTop, float graphHeight, Arction.WPF.LightningChartUltimate.Axes.AxisY axisY, int groupWidth, int groupCount, float zeroLevel, List<A.KH> groups, ref System.Drawing.RectangleF rect)
		{
			int processedGroups = 0;
			int fitBarWidth = 0;
			float barLeft, barWidth;
			float negTop, negHeight, posTop, posHeight;

			for (int groupIndex = 0; groupIndex < groupCount; groupIndex++)
			{
				A.KH group = groups[groupIndex];
				int barCount = group.C.Count;
				// Only the first group computes fitBarWidth, so every later group reuses the width
				// derived from the first group's bar count. Example: groupWidth 100, 3 bars and
				// spacing 5 give (100 - 10) / 3 = 30 and G = 90.
				if (m_viewXY.m_barViewOptions.m_enumGrouping == Arction.WPF.LightningChartUltimate.SeriesXY.BarsGrouping.ByIndexFitWidth && processedGroups == 0)
				{
					fitBarWidth = (groupWidth - (barCount - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing) / barCount;
					group.G = fitBarWidth * barCount;
				}
				// Overlay places the group's bars side by side, and each bar is measured from
				// zeroLevel rather than from the bar before it.
				if (m_viewXY.m_barViewOptions.m_enumStacking == Arction.WPF.LightningChartUltimate.SeriesXY.BarsStacking.Overlay)
				{
					if (m_viewXY.m_barViewOptions.m_enumGrouping == Arction.WPF.LightningChartUltimate.SeriesXY.BarsGrouping.ByIndexFitWidth)
					{
						if (axisX.m_bReversed)
						{
							// On a reversed X axis the walk starts at the rightmost bar's left
							// edge and moves leftward.
							barLeft = group.F + (barCount * fitBarWidth + (barCount - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing) / 2 - fitBarWidth;
						}
						else
						{
							// Starts half the total group span left of F. Example: fitBarWidth 30,
							// 3 bars and spacing 5 span 100, so the bars start at F-50, F-15 and
							// F+20.
							barLeft = group.F - (barCount * fitBarWidth + (barCount - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing) / 2;
						}
					}
					else
					{
						if (axisX.m_bReversed)
						{
							// Here the walk starts at the right end of the span, and each bar's
							// own thickness is subtracted before that bar is placed.
							barLeft = group.F + (group.G + (barCount - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing) / 2;
						}
						else
						{
							barLeft = group.F - (group.G + (barCount - 1) * m_viewXY.m_barViewOptions.m_iBarSpacing) / 2;
						}
					}

					for (int barIndex = 0; barIndex < barCount; barIndex++)
					{
						double value = group.B[barIndex].Value;

						float valueY = axisY.YFC(value, graphTop, graphHeight);

						if (m_viewXY.m_barViewOptions.m_enumGrouping == Arction.WPF.LightningChartUltimate.SeriesXY.BarsGrouping.ByIndexFitWidth)
						{
							barWidth = fitBarWidth;
						}
						else
						{
							barWidth = group.C[barIndex].m_iBarThickness;
							if (axisX.m_bReversed)
							{
								barLeft -= barWidth;
							}
						}
						// Both branches build the same span: from the smaller of valueY and
						// zeroLevel to the larger, starting half a unit earlier and one unit
						// longer (1.5 when valueY is the smaller).
						if (value < 0.0)
						{
							if (valueY > zeroLevel)
							{
								negTop = zeroLevel - 0.5f;
								negHeight = valueY - zeroLevel + 1f;
							}
							else
							{
								negTop = valueY - 0.5f;
								negHeight = zeroLevel - valueY + 1f + 0.5f;
							}
							// The rectangle is widened by half a unit on each side.
							rect = new System.Drawing.RectangleF(barLeft - 0.5f, negTop, barWidth + 1f, negHeight);
						}
						else
						{
							if (valueY > zeroLevel)
							{
								posTop = zeroLevel - 0.5f;
								posHeight = valueY - zeroLevel + 1f;
							}
							else
							{
								posTop = valueY - 0.5f;
								posHeight = zeroLevel - valueY + 1f + 0.5f;
							}
							rect = new System.Drawing.RectangleF(barLeft - 0.5f, posTop, barWidth + 1f, posHeight);
						}
						// Reversed fit-width mode steps back by spacing plus fitBarWidth. Reversed
						// non-fit mode steps back only by spacing, because each bar's thickness
						// was already subtracted before placing it.
						if (axisX.m_bReversed)
						{
							barLeft -= m_viewXY.m_barViewOptions.m_iBarSpacing;
							if (m_viewXY.m_barViewOptions.m_enumGrouping == Arction.WPF.LightningChartUltimate.SeriesXY.BarsGrouping.ByIndexFitWidth)
							{
								barLeft -= fitBarWidth;
							}
						}
						else
						{
							barLeft += m_viewXY.m_barViewOptions.m_iBarSpacing + barWidth;
						}
						group.C[barIndex].XIB.Add(rect);
						group.C[barIndex].YIB.Add(value);
					}
				}
				else
				{
					// Stack keeps separate running sums and bases for positive and negative
					// values, so each segment starts where the previous segment of the same sign
					// ended.
					if (m_viewXY.m_barViewOptions.m_enumStacking == Arction.WPF.LightningChartUltimate.SeriesXY.BarsStacking.Stack)
					{
						// Bases are truncated to whole units so that segment edges fall on integer
						// rows.
						float positiveBase = (int)zeroLevel;
						double positiveSum = 0.0;
						float negativeBase = (int)zeroLevel;
						double negativeSum = 0.0;

						for (int barIndex = 0; barIndex < barCount; barIndex++)
						{
							if (m_viewXY.m_barViewOptions.m_enumGrouping == Arction.WPF.LightningChartUltimate.SeriesXY.BarsGrouping.ByIndexFitWidth)
							{
								// All bars of a stack share one slot centred on F; fit-width mode
								// gives that slot the whole group width.
								barLeft = group.F - groupWidth / 2f;
								if (axisX.m_bReversed)
								{
									barLeft--;
								}
								barWidth = groupWidth;
							}
							else
							{
								if (axisX.m_bReversed)
								{
									barLeft = group.F - group.C[barIndex].m_iBarThickness / 2f - 1f;
								}
								else
								{
									barLeft = group.F - group.C[barIndex].m_iBarThickness / 2f;
								}
								barWidth = group.C[barIndex].m_iBarThickness;
							}
							double value = group.B[barIndex].Value;
							if (value < 0.0)
							{
								negativeSum += value;
								// The base moves by the full height, including the added unit, so
								// the next segment begins one row past this one.
								if (!axisY.m_bReversed)
								{
									negTop = negativeBase;
									negHeight = (int)(axisY.YFC(negativeSum, graphTop, graphHeight) - negTop + 1f);
									negativeBase += negHeight;
								}
								else
								{
									negTop = (int)axisY.YFC(negativeSum, graphTop, graphHeight);
									negHeight = (int)(negativeBase - negTop + 1f);
									negativeBase -= negHeight;
								}
								rect = new System.Drawing.RectangleF(barLeft - 0.5f, negTop, barWidth + 1f, negHeight);
							}
							else
							{
								positiveSum += value;
								if (!axisY.m_bReversed)
								{
									// Example, normal Y axis, zeroLevel 200: a first sum mapped to
									// 150 gives top 150, height 51 and base 149. A next sum mapped
									// to 120 gives top 120, height 30 and base 119, so the
									// segments do not overlap.
									posTop = (int)axisY.YFC(positiveSum, graphTop, graphHeight);
									posHeight = (int)(positiveBase - posTop + 1f);
									positiveBase -= posHeight;
								}
								else
								{
									posTop = positiveBase;
									posHeight = (int)(axisY.YFC(positiveSum, graphTop, graphHeight) - posTop + 1f);
									positiveBase += posHeight;
								}
								rect = new System.Drawing.RectangleF(barLeft - 0.5f, posTop, barWidth + 1f, posHeight);
							}
							group.C[barIndex].XIB.Add(rect);
							group.C[barIndex].YIB.Add(value);
						}
					}
					else
					{
						// Rescales the cumulative absolute values so that a full stack reaches
						// m_dStackSum, with H serving as the divisor.
						if (m_viewXY.m_barViewOptions.m_enumStacking == Arction.WPF.LightningChartUltimate.SeriesXY.BarsStacking.StackStretchToSum)
						{
							float stackBase = (int)(zeroLevel + 1f);
							if (axisY.m_bReversed)
							{
								stackBase--;
							}
							double scaledSum = 0.0;
							double absoluteSum = 0.0;

							for (int barIndex = 0; barIndex < barCount; barIndex++)
							{
								if (m_viewXY.m_barViewOptions.m_enumGrouping == Arction.WPF.LightningChartUltimate.SeriesXY.BarsGrouping.ByIndexFitWidth)
								{
									barLeft = group.F - groupWidth / 2f;
									if (axisX.m_bReversed)
									{
										barLeft--;
									}
									barWidth = groupWidth;
								}
								else
								{
									if (axisX.m_bReversed)
									{
										barLeft = group.F - group.C[barIndex].m_iBarThickness / 2f - 1f;
									}
									else
									{
										barLeft = group.F - group.C[barIndex].m_iBarThickness / 2f;
									}
									barWidth = group.C[barIndex].m_iBarThickness;
								}
								// Signs are dropped, so negative values stack the same way as
								// positive ones, and YIB receives the absolute value.
								double value = Math.Abs(group.B[barIndex].Value);
								absoluteSum += value;
								// A group whose total is zero maps every segment to 0, which
								// avoids dividing by zero.
								if (group.H <= double.Epsilon)
								{
									scaledSum = 0.0;
								}
								else
								{
									// Example: values 30, -10 and 60 give H 100; with m_dStackSum
									// 100 the cumulative scaled sums are 30, 40 and 100.
									scaledSum = (absoluteSum * m_viewXY.m_barViewOptions.m_dStackSum) / group.H;
								}
								if (!axisY.m_bReversed)
								{
									// Rounds the top to the nearest unit; the height is the
									// distance to the current base, and the base then moves to
									// that top.
									posTop = (int)(axisY.YFC(scaledSum, graphTop, graphHeight) + 0.5f);
									posHeight = stackBase - posTop;
									stackBase -= posHeight;
								}
								else
								{
									posTop = stackBase;
									posHeight = (int)(axisY.YFC(scaledSum, graphTop, graphHeight) - posTop + 1.5f);
									stackBase += posHeight;
								}
								rect = new System.Drawing.RectangleF(barLeft - 0.5f, posTop, barWidth + 1f, posHeight);

								group.C[barIndex].XIB.Add(rect);
								group.C[barIndex].YIB.Add(value);
							}
						}
					}
				}
				processedGroups++;
			}
		}
		/// <summary>
		/// Writes a coordinate into F for each group and returns a group width. In location mode,
		/// or when there are no groups, that width is the value passed in; otherwise it is derived
		/// from SZ minus the margins.
		/// </summary>
		int ComputeGroupPositions(Arction.WPF.LightningChartUltimate.Axes.AxisX axisX, int groupWidth, int groupCount, List<A.KH> groups)
		{
			int rightEdge = SZ - m_viewXY.m_iMarginRight;
			if (m_viewXY.m_barViewOptions.m_enumGrouping == Arction.WPF.LightningChartUltimate.SeriesXY.BarsGrouping.ByLocation)
			{
				// Sorts the groups with APC, then places each at axisX.ValueToCoord of its A,
				// rounded to an integer.
				Comparison<A.KH> comparison = APC;

				groups.Sort(comparison);

				for (int i = 0; i < groupCount; i++)
				{
					groups[i].F = (int)MathRoutines.RoundToInt(axisX.ValueToCoord(groups[i].A));
				}
			}
			else
			{
				if (m_viewXY.m_barViewOptions.m_enumGrouping == Arction.WPF.LightningChartUltimate.SeriesXY.BarsGrouping.BySequenceRelativeWidth)
				{
					if (groupCount > 0)
					{
						// Splits the space between the margins into equal slots and centres each
						// group in its slot. Example: SZ 600, margins 50 and 50, 5 groups give
						// width 100 and centres 100 to 500; reversed, the centres run 500 down to
						// 100 from rightEdge 550.
						groupWidth = (SZ - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) / groupCount;

						for (int o = 0; o < groupCount; o++)
						{
							if (axisX.m_bReversed)
							{
								groups[o].F = rightEdge - o * groupWidth - groupWidth / 2;
							}
							else
							{
								groups[o].F = m_viewXY.m_iMarginLeft + o * groupWidth + groupWidth / 2;
							}
						}
					}
				}
				else if (m_viewXY.m_barViewOptions.m_enumGrouping == Arction.WPF.LightningChartUltimate.SeriesXY.BarsGrouping.ByIndexFitWidth)
				{
					if (groupCount > 0)
					{
						// Example: SZ 600, margins 50 and 50, group distance 10, side margin 5 and
						// 4 groups give (600 - 100 - 30 - 10) / 4 - 1 = 114. The first centre is
						// 55 + 57 = 112, and the next slot starts at 180, since each step adds the
						// dropped unit back.
						groupWidth = (SZ - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight - m_viewXY.m_barViewOptions.m_iIndexGroupingFitGroupDistance * (groupCount - 1) - m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins * 2) / groupCount - 1;
						int position = m_viewXY.m_iMarginLeft + m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins;
						if (axisX.m_bReversed)
						{
							position = rightEdge - m_viewXY.m_barViewOptions.m_iIndexGroupFitSideMargins;
						}

						for (int x = 0; x < groupCount; x++)
						{
							if (axisX.m_bReversed)
							{
								groups[x].F = position - groupWidth / 2;
								position -= groupWidth + m_viewXY.m_barViewOptions.m_iIndexGroupingFitGroupDistance + 1;
							}
							else
							{
								groups[x].F = position + groupWidth / 2;
								position += groupWidth + m_viewXY.m_barViewOptions.m_iIndexGroupingFitGroupDistance + 1;
							}
						}
					}
				}
			}
			return groupWidth;
		}
		/// <summary>
		/// Returns the series count. For each group and series, the code appends the value and the
		/// series to B and C, adds the series thickness to G and adds the value's magnitude to H.
		/// </summary>
		int BuildBarGroups(List<Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries> seriesList, int valueCount, List<A.KH> groups)
		{
			int seriesCount = seriesList.Count;
			int locationCount = 0;

			if (m_viewXY.m_barViewOptions.m_enumGrouping == Arction.WPF.LightningChartUltimate.SeriesXY.BarsGrouping.ByLocation)
			{
				// IndexOf matches by exact double equality, so locations that are nearly but not
				// exactly equal become separate groups.
				List<double> locations = new List<double>();

				foreach (Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries series in seriesList)
				{
					if (series.m_aValues != null)
					{
						int length = series.m_aValues.Length;
						Arction.WPF.LightningChartUltimate.SeriesXY.BarSeriesValue[] values = series.m_aValues;
						int z;

						for (z = 0; z < length; z++)
						{
							double location = values[z].Location;
							if (locations.IndexOf(location) < 0)
							{
								locations.Add(location);
							}
						}
					}
				}
				// Ascending order of locations fixes the order of the groups.
				locations.Sort();
				locationCount = locations.Count;
				int locationIndex;
				for (locationIndex = 0; locationIndex < locationCount; locationIndex++)
				{
					A.KH group = new A.KH();
					group.A = locations[locationIndex];
					foreach (Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries series in seriesList)
					{
						if (series.m_aValues != null)
						{
							int length = series.m_aValues.Length;
							Arction.WPF.LightningChartUltimate.SeriesXY.BarSeriesValue[] values = series.m_aValues;
							for (int ay = 0; ay < length; ay++)
							{
								// Only the first value at this location from each series joins the
								// group; the break skips any later duplicates.
								if (values[ay].Location == group.A)
								{
									double value = values[ay].Value;
									group.B.Add(values[ay]);
									group.C.Add(series);
									group.G += series.m_iBarThickness;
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
				int valueIndex;
				// Groups the n-th value of every series under key n, for n below valueCount; a
				// series shorter than n adds nothing for that index.
				for (valueIndex = 0; valueIndex < valueCount; valueIndex++)
				{
					bool found = false;
					for (int seriesIndex = 0; seriesIndex < seriesCount; seriesIndex++)
					{
						Arction.WPF.LightningChartUltimate.SeriesXY.BarSeries series = seriesList[seriesIndex];
						// As in location grouping, series without values are skipped.
						if (series.m_aValues != null && valueIndex < series.m_aValues.Length)
						{
							double key = valueIndex;
							int existingCount = groups.Count;
							double value = series.m_aValues[valueIndex].Value;
							// Appends to an existing group with this key if one exists, otherwise
							// creates one below; groups are created in index order, so the list
							// stays sorted by key.
							for (int bg = 0; bg < existingCount; bg++)
							{
								A.KH existing = groups[bg];
								if (existing.A == key)
								{
									found = true;
									existing.B.Add(series.m_aValues[valueIndex]);
									existing.C.Add(series);
									existing.G += series.m_iBarThickness;
									if (value < 0.0)
									{
										existing.H += -value;
										break;
									}
									existing.H += value;
									break;
								}
							}
							if (!found)
							{
								A.KH created = new A.KH();
								created.A = key;
								created.B.Add(series.m_aValues[valueIndex]);
								created.C.Add(series);
								created.G += series.m_iBarThickness;
								if (value < 0.0)
								{
									created.H += -value;
								}
								else
								{
									created.H += value;
								}
								groups.Add(created);
							}
						}
					}
				}
			}
			return seriesCount;
		}
	}
}
