/*
 * Draws one X axis of the XY view and queues its text. It works out the axis's vertical position
 * and the geometry of its ticks, then builds two points for each major tick from the values that
 * axis.HGC returns. It decides which tick labels fit without overlapping. Labels are not drawn
 * here: they are appended as A.HH objects to the lists the caller passes in. It then draws
 * alternating grid strips, grid lines, tick lines, the axis bar, scale nibs, the title and the
 * units. CalcXAxisLabelStep measures the formatted labels to set how many ticks fall between shown
 * labels. CreateXAxisTitleLabel and CreateYAxisTitleLabel place a title, store that position in
 * axis values in title.GB, and add the label to the list after its shadow labels.
 */
using System.Collections.Generic;
using System.Drawing;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Titles;
using Arction.WPF.LightningChartUltimate.Views.Layout;
using Arction.WPF.LightningChartUltimate.Views.PolarChart;
using Arction.WPF.LightningChartUltimate.Views.SmithChart;
using Arction.WPF.LightningChartUltimate.Views.ViewLabel;
using Arction.WPF.LightningChartUltimate.Views.ViewPie;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;

namespace Arction.WPF.LightningChartUltimate
{
	public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, IChartNode
	{
		/// <summary>
		/// segmentTop and segmentHeight bound the vertical segment that holds the axis. labels
		/// receives the tick labels. textLabels receives title and units labels plus their shadows,
		/// through CreateXAxisTitleLabel. titleLabels receives only the title and units labels. The
		/// draw flags switch off whole stages, but the cached tick arrays and formats are updated
		/// on every visible call.
		/// </summary>
		private void DrawXAxis(AxisX axis, float segmentTop, float segmentHeight, int axisIndex, double minimum, double maximum, bool highlightAxis, bool drawScaleNibs, bool drawAxis, bool drawGrid, bool drawTitles, ref List<A.HH> labels, ref List<A.HH> textLabels, ref List<A.HH> titleLabels)
		{
			if (!axis.m_bVisible)
			{
				return;
			}
			// cacheIndex is 0 when the range starts at the axis's own m_dMinimum and 1 otherwise.
			// It selects one of two slots for every cached item: tick arrays VC/WC, grid objects
			// WR/YR and XR/ZR, and tick lists SR/UR and TR/VR.
			int cacheIndex = 1;
			if (minimum == axis.m_dMinimum)
			{
				cacheIndex = 0;
			}
			AxisLayout axisLayout = m_viewXY.m_axisLayout;
			XAxisAutoPlacement autoPlacement = XAxisAutoPlacement.Off;
			if (axisLayout != null)
			{
				autoPlacement = axisLayout.m_XAxisAutoPlacement;
			}
			// With auto placement off, the axis sits at a percentage of the segment, truncated to
			// an int. For example, top 100, height 300 and 50 percent give 250. With auto
			// placement on, it sits at segmentTop.
			float axisPosY = (int)((autoPlacement == XAxisAutoPlacement.Off) ? ((float)segmentTop + (float)(axis.m_dPositionInPercents / 100.0 * (double)segmentHeight)) : segmentTop);
			int majorTickLength = 0;
			int minorTickLength = 0;
			int coordX = 0;
			// lastLabelEdge is the far edge of the last accepted label. It starts at -1, or at SZ
			// when reversed (set below), so the first label always passes the overlap test.
			int lastLabelEdge = -1;
			int labelWidth = 0;
			string labelText = default(string);
			int labelTickGap = axis.m_iLabelTickGap;
			if (axis.m_majorTickStyle != null)
			{
				majorTickLength = axis.m_majorTickStyle.m_iLineLength;
			}
			if (axis.m_minorTickStyle != null)
			{
				minorTickLength = axis.m_minorTickStyle.m_iLineLength;
			}
			// Shifts the axis band upward from axisPosY. Top moves it by the full thickness,
			// Center by half, and Bottom leaves it unmoved. For example, thickness 7 with Center
			// gives (int)-3.5 = -3.
			int alignmentOffset = 0;
			if (axis.m_enumAlignment == AlignmentVertical.Top)
			{
				alignmentOffset = (int)(0.0 - axis.m_dAxisThickness);
			}
			else if (axis.m_enumAlignment == AlignmentVertical.Center)
			{
				alignmentOffset = (int)(0.0 - axis.m_dAxisThickness / 2.0);
			}
			if (axis.m_bReversed)
			{
				lastLabelEdge = SZ;
			}
			// axis.JM spans from RW across SZ - RW - TW. Its height covers the band plus one label
			// gap, or the band, two gaps and CD when labels are visible. It is never less than
			// either tick length.
			axis.JM.X = RW;
			axis.JM.Width = SZ - RW - TW;
			if (axis.m_bLabelsVisible)
			{
				axis.JM.Height = (int)((double)axis.m_dAxisThickness + (double)(2 * axis.m_iLabelTickGap) + axis.CD);
			}
			else
			{
				axis.JM.Height = (int)((double)axis.m_dAxisThickness + (double)axis.m_iLabelTickGap);
			}
			axis.JM.Height = System.Math.Max(axis.JM.Height, majorTickLength);
			axis.JM.Height = System.Math.Max(axis.JM.Height, minorTickLength);
			// The major tick span depends on the tick alignment. Center centres the ticks on the
			// band. Near ends them at the band's lower edge (axisPosY + offset + thickness), so
			// they rise above it. Any other alignment starts them at the band's top.
			float majorTickTop = axisPosY + (float)alignmentOffset;
			if (axis.m_majorTickStyle != null)
			{
				if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
				{
					// Example: axisPosY 250, length 8, offset -3 and thickness 7 give 250 - 4 - 3
					// + 3 = 246, so the ticks span 246 to 254.
					majorTickTop = axisPosY - majorTickLength / 2 + alignmentOffset + (int)((double)axis.m_dAxisThickness / 2.0);
					axis.JM.Y = (int)majorTickTop;
				}
				else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
				{
					majorTickTop = axisPosY - (float)majorTickLength + alignmentOffset + (int)axis.m_dAxisThickness;
					// With Near ticks, JM is placed so that it ends exactly at axisPosY.
					axis.JM.Y = (float)(int)axisPosY - axis.JM.Height;
				}
				else
				{
					axis.JM.Y = (int)majorTickTop;
				}
			}
			else
			{
				// JM.Y is read before majorTickTop is reassigned. Without a major tick style,
				// majorTickLength is still 0, so both values are the same.
				axis.JM.Y = (int)majorTickTop;
				majorTickTop = axisPosY - (float)majorTickLength + (float)alignmentOffset;
			}
			float majorTickBottom = majorTickTop + (float)majorTickLength;
			// Near labels sit one gap above the top of the major ticks and Far labels one gap
			// below their bottom. Any other position leaves them on axisPosY.
			float labelY = axisPosY;
			if (axis.m_enumLabelsPos == Alignment.Near)
			{
				labelY = majorTickTop - (float)labelTickGap;
			}
			if (axis.m_enumLabelsPos == Alignment.Far)
			{
				labelY = majorTickBottom + labelTickGap;
			}
			// Minor ticks use the same alignment rules as major ticks. Any alignment other than
			// Center or Near keeps the band-top start.
			float minorTickTop = (float)(axisPosY + alignmentOffset);
			if (axis.m_minorTickStyle != null)
			{
				if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center)
				{
					minorTickTop = axisPosY - minorTickLength / 2 + (float)alignmentOffset + (int)((double)axis.m_dAxisThickness / 2.0);
				}
				else if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
				{
					minorTickTop = axisPosY - minorTickLength + alignmentOffset + (int)axis.m_dAxisThickness;
				}
			}
			float minorTickBottom = minorTickTop + minorTickLength;
			int pointIndex = 0;
			PointFloat[] majorTickPoints = null;
			string numberFormat = axis.m_strLabelsNumberFormat;
			string timeFormat = axis.m_strLabelsTimeFormat;
			string extraFormat = "";
			axis.QC = axis.WFC(true);
			bool logarithmic = axis.m_scaleType == ScaleType.Logarithmic;
			int axisWidth = SZ - RW - TW;
			// HGC returns the tick values. Through ref it may also replace the three format
			// strings, and the final formats are stored in XC and YC. A null result gives zero
			// ticks, so no tick points, labels or strips are made.
			double[] tickValues = axis.HGC(minimum, maximum, cacheIndex, axisWidth, ref numberFormat, ref timeFormat, ref extraFormat);
			if (cacheIndex == 0)
			{
				axis.VC = tickValues;
			}
			else
			{
				axis.WC = tickValues;
			}
			axis.XC = timeFormat;
			axis.YC = numberFormat;
			int tickCount = 0;
			if (tickValues != null)
			{
				tickCount = tickValues.Length;
			}
			int pointCount = 0;
			// Each tick takes two consecutive points at the same X, its top and its bottom. Tick i
			// is therefore at indexes 2i and 2i+1, which the strip code below relies on.
			pointCount = tickCount * 2;
			majorTickPoints = new PointFloat[pointCount];
			PointFloat labelPos = default(PointFloat);
			// The WinForms font is created lazily with VLD only when it is still null.
			if (axis.m_labelsFont.m_fontWinforms == null)
			{
				axis.m_labelsFont.VLD();
			}
			Font labelFont = axis.m_labelsFont.m_fontWinforms;
			Color labelColor = axis.m_labelsFontColor;
			RectangleF labelRect = RectangleF.Empty;
			float tickX = default(float);
			int maxLabelLength = 0;
			int maxLabelWidth = 0;
			// Returns the label step and, through ref, the longest label in characters and the
			// widest measured label in pixels. Together these estimate each label's width below.
			int labelStep = CalcXAxisLabelStep(axis, minimum, maximum, numberFormat, timeFormat, tickValues, tickCount, labelFont, new YC(m_rd.FJ), ref maxLabelLength, ref maxLabelWidth);
			// When custom ticks are on and division reduction is off, every in-range label is
			// shown with no overlap check.
			bool showAllLabels = axis.m_bCustomTicksEnabled && !axis.m_bDivisionReduction;
			// labelSpacing is the minimum gap in pixels kept between neighbouring labels.
			int labelSpacing = 4;
			int tickIndex = default(int);
			double tickValue = default(double);
			int halfLabelWidth = default(int);
			bool showLabel = default(bool);
			for (tickIndex = 0; tickIndex < tickCount; tickIndex++)
			{
				tickValue = tickValues[tickIndex];
				// The value from axis.YFC is the horizontal coordinate shared by both points of
				// the tick. The rounded copy is used for label placement and the overlap tests.
				tickX = axis.YFC(tickValue, minimum, maximum);
				coordX = MathRoutines.RoundToInt(tickX);
				majorTickPoints[pointIndex].X = tickX;
				majorTickPoints[pointIndex].Y = (float)majorTickTop;
				majorTickPoints[pointIndex + 1].X = (float)tickX;
				majorTickPoints[pointIndex + 1].Y = (float)majorTickBottom;
				if (drawAxis && axis.m_bLabelsVisible)
				{
					// Ticks outside minimum..maximum still get tick points but never a label.
					if (minimum <= tickValue && tickValue <= maximum)
					{
						// Text from axis.MTB takes precedence. The formatted tick value is used
						// only when that text is null or empty.
						labelText = axis.MTB(tickValue);
						if (string.IsNullOrEmpty(labelText))
						{
							labelText = axis.FormatAxisValue(tickValue, timeFormat, numberFormat);
						}
						if (!string.IsNullOrEmpty(labelText))
						{
							// Width is estimated in proportion to character count. For example, 4
							// characters with a widest label of 8 characters and 60 pixels gives
							// 30. When nothing was measured, the width is 0 and the label is
							// skipped.
							if (0 < maxLabelLength)
							{
								labelWidth = (int)((float)labelText.Length * (float)maxLabelWidth / maxLabelLength);
							}
							else
							{
								labelWidth = 0;
							}
							if (labelWidth > 0)
							{
								halfLabelWidth = labelWidth / 2;
								showLabel = false;
								// With custom ticks, the first tick (or every tick when
								// showAllLabels) is shown. Other labels must clear lastLabelEdge
								// by half their width plus the spacing. Example: edge 120, coordX
								// 150 and half-width 20 give 126 > 120, so the label is shown and
								// the edge moves to 170.
								if (axis.m_bCustomTicksEnabled)
								{
									if (showAllLabels || tickIndex == 0)
									{
										showLabel = true;
									}
									else if (axis.m_bReversed)
									{
										if (coordX + halfLabelWidth + labelSpacing < lastLabelEdge)
										{
											showLabel = true;
										}
									}
									else if (lastLabelEdge < coordX - halfLabelWidth - labelSpacing)
									{
										showLabel = true;
									}
									if (showLabel)
									{
										if (axis.m_bReversed)
										{
											lastLabelEdge = coordX - halfLabelWidth;
										}
										else
										{
											lastLabelEdge = coordX + halfLabelWidth;
										}
									}
								}
								else if (showAllLabels || tickIndex % labelStep == 0 || (tickIndex == tickCount - 1 && labelStep == 1))
								{
									if (showAllLabels)
									{
										showLabel = true;
										if (axis.m_bReversed)
										{
											lastLabelEdge = coordX - halfLabelWidth;
										}
										else
										{
											lastLabelEdge = coordX + halfLabelWidth;
										}
									}
									else if (axis.m_bReversed)
									{
										if (coordX + halfLabelWidth + labelSpacing < lastLabelEdge)
										{
											showLabel = true;
											lastLabelEdge = coordX - halfLabelWidth;
										}
									}
									else if (lastLabelEdge < coordX - halfLabelWidth - labelSpacing)
									{
										showLabel = true;
										lastLabelEdge = coordX + halfLabelWidth;
									}
								}
								if (showLabel)
								{
									// The label is anchored at the tick X and at labelY rounded to
									// the nearest pixel. It is queued in labels rather than drawn.
									labelPos.X = coordX;
									labelPos.Y = (int)((float)labelY + 0.5f);
									labels.Add(new global::A.HH(axis.m_majorTickStyle, axis.m_title, labelText, labelPos, labelFont, labelColor, Alignment.Center, axis.m_enumLabelsPos, axis.m_dLabelsAngle, ref labelRect));
								}
							}
						}
					}
				}
				// The index advances for every tick, labelled or not, so point pairs stay aligned
				// with tick indexes.
				pointIndex += 2;
			}
			PointFloat[] minorTickPoints = null;
			// Minor tick points are built only when the minor grid or the minor ticks are visible
			// and at least one major tick exists. Logarithmic scales call UPC, which also receives
			// the tick values and log base; linear scales call TPC. Both receive the margins and
			// the reversal flag.
			if ((axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible) || (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible))
			{
				if (tickCount > 0)
				{
					if (logarithmic)
					{
						minorTickPoints = UPC(majorTickPoints, tickValues, true, axis.m_iMinorDivCount, (float)minorTickTop, (float)minorTickBottom, m_viewXY.m_iMarginLeft, SZ - m_viewXY.m_iMarginRight, axis.m_bReversed, axis.m_dLogBase, axis);
					}
					else
					{
						minorTickPoints = TPC(majorTickPoints, true, axis.m_iMinorDivCount, (float)minorTickTop, (float)minorTickBottom, m_viewXY.m_iMarginLeft, SZ - m_viewXY.m_iMarginRight, axis.m_bReversed);
					}
				}
			}
			int majorPointCount = majorTickPoints.Length;
			// Grid strips are drawn only for the axis at m_iXGridAxisIndex, with strips set to X
			// or Both. The point count must exceed 2, and because points come in pairs this means
			// at least two ticks, so tickValues[1] below exists.
			if (axisLayout != null && 2 < majorPointCount && axisIndex == axisLayout.m_iXGridAxisIndex && (axisLayout.m_axisGridStrips == XYAxisGridStrips.Both || axisLayout.m_axisGridStrips == XYAxisGridStrips.X))
			{
				int valueIndex = 0;
				// While axis.SM is NaN or zero, it takes successive tick values.
				while ((double.IsNaN(axis.SM) || axis.SM == 0.0) && valueIndex < majorPointCount)
				{
					axis.SM = tickValues[valueIndex++];
				}
				// The strip period is two tick intervals because strips fill every other interval.
				// For example, ticks 10, 20, 30 give a period of 20. When the first tick's phase
				// in that period differs from axis.SM's by more than period/8, for instance SM 0
				// against first tick 10 (difference 10 > 2.5), strips shift by one tick spacing
				// and SM moves to the second tick.
				double stripPeriod = (tickValues[1] - tickValues[0]) * 2.0;
				float stripOffset = 0f;
				if (stripPeriod / 8.0 < System.Math.Abs(System.Math.Abs(tickValues[0] % stripPeriod) - System.Math.Abs(axis.SM % stripPeriod)))
				{
					stripOffset = System.Math.Abs(majorTickPoints[2].X - majorTickPoints[0].X);
					if ((double)stripOffset < 0.1)
					{
						stripOffset = System.Math.Abs(majorTickPoints[1].X - majorTickPoints[0].X);
					}
					axis.SM = tickValues[1];
				}
				else
				{
					axis.SM = tickValues[0];
				}
				// Strips take their rectangle from axisLayout.EJB, spanning from SW down to RZ -
				// UW. LW is emptied and refilled on every call.
				RectangleF strip = axisLayout.EJB;
				strip.Y = SW;
				strip.Height = RZ - UW - SW;
				int stripPointIndex = 0;
				LW.Clear();
				// In reversed order, tick X decreases, so the width is point 0 minus point 2.
				// Strips walk leftward until they pass RW. Every 4th point is the start of every
				// other tick. Past the last point, each strip steps by two widths.
				if (axis.m_bReversed)
				{
					strip.Width = majorTickPoints[0].X - majorTickPoints[2].X;
					strip.X = majorTickPoints[0].X + stripOffset;
					while ((float)RW < strip.X)
					{
						if (stripPointIndex < majorPointCount)
						{
							strip.X = majorTickPoints[stripPointIndex].X + stripOffset + strip.Width;
						}
						else
						{
							strip.X -= strip.Width * 2f;
						}
						LW.Add(strip);
						stripPointIndex += 4;
					}
				}
				else
				{
					// In normal order, strips walk rightward until X reaches SZ - TW. Each strip
					// starts at every other tick, then steps by two widths once the points run
					// out. The first pass overwrites the initial X with point 0.
					strip.X = majorTickPoints[0].X - stripOffset;
					strip.Width = majorTickPoints[2].X - majorTickPoints[0].X;
					float stripLimit = SZ - TW;
					while (strip.X < stripLimit)
					{
						if (stripPointIndex < majorPointCount)
						{
							strip.X = majorTickPoints[stripPointIndex].X - stripOffset;
						}
						else
						{
							strip.X += strip.Width * 2f;
						}
						LW.Add(strip);
						stripPointIndex += 4;
					}
				}
				if (0 < LW.Count)
				{
					// The clip is narrowed to the plot area so that strips extending past the ends
					// are cut, then the previous clip is restored.
					RectangleF oldClip = m_rd.TG();
					m_rd.SG(new RectangleF(RW, SW, axisWidth, RZ - SW - UW));
					m_rd.WI(m_rd.ZH(LW.ToArray(), axis.m_colorGrid, axis.m_colorGrid, Direction.None, 0f, axis.m_colorGrid));
					m_rd.SG(oldClip);
				}
			}
			if (drawGrid)
			{
				// The minor grid is skipped with custom ticks. The rendered grid is built once per
				// cache slot and reused while that field is non-null, so new tick positions appear
				// only once the field is null again.
				if (axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible && !axis.m_bCustomTicksEnabled)
				{
					LineStyle minorGridStyle = new LineStyle(null);
					minorGridStyle.m_enumAntiAliasing = LineAntialias.None;
					minorGridStyle.m_color = axis.m_minorGrid.m_color;
					minorGridStyle.m_enumPattern = LinePattern.Solid;
					minorGridStyle.m_iPatternScale = 1;
					minorGridStyle.m_fWidth = 1f;
					if (cacheIndex == 0 && axis.WR == null)
					{
						axis.WR = m_rd.ZG(VPC(minorTickPoints, true, axis.m_minorGrid), true, minorGridStyle, true, false);
					}
					else if (cacheIndex == 1 && axis.YR == null)
					{
						axis.YR = m_rd.ZG(VPC(minorTickPoints, true, axis.m_minorGrid), true, minorGridStyle, true, false);
					}
					if (cacheIndex == 0)
					{
						m_rd.WI(axis.WR);
					}
					else
					{
						m_rd.WI(axis.YR);
					}
				}
				// The major grid follows the same build-once rule per cache slot, using the major
				// tick points.
				if (axis.m_majorGrid != null && axis.m_majorGrid.m_bVisible)
				{
					LineStyle majorGridStyle = new LineStyle(null);
					majorGridStyle.m_enumAntiAliasing = LineAntialias.None;
					majorGridStyle.m_color = axis.m_majorGrid.m_color;
					majorGridStyle.m_enumPattern = LinePattern.Solid;
					majorGridStyle.m_iPatternScale = 1;
					majorGridStyle.m_fWidth = 1f;
					if (cacheIndex == 0 && axis.XR == null)
					{
						axis.XR = m_rd.ZG(VPC(majorTickPoints, true, axis.m_majorGrid), true, majorGridStyle, true, false);
					}
					else if (cacheIndex == 1 && axis.ZR == null)
					{
						axis.ZR = m_rd.ZG(VPC(majorTickPoints, true, axis.m_majorGrid), true, majorGridStyle, true, false);
					}
					if (cacheIndex == 0)
					{
						m_rd.WI(axis.XR);
					}
					else
					{
						m_rd.WI(axis.ZR);
					}
				}
			}
			// coordX is reused here as the left edge of the axis bar.
			coordX = m_viewXY.m_iMarginLeft;
			if (drawAxis)
			{
				RectangleF axisRect = default(RectangleF);
				float nibY = 0f;
				// The axis bar's top follows the same alignment rule as alignmentOffset: Bottom
				// starts at axisPosY, Center straddles it and Top ends on it. The nib's Y follows
				// the same rule, using the nib height in place of the band thickness.
				if (axis.m_enumAlignment == AlignmentVertical.Bottom)
				{
					axisRect.Y = axisPosY;
					nibY = axisRect.Y;
				}
				else if (axis.m_enumAlignment == AlignmentVertical.Center)
				{
					axisRect.Y = (float)axisPosY - (float)axis.m_dAxisThickness / 2f;
					nibY = (float)axisPosY - (float)axis.m_scaleNib.m_size.Height / 2f;
				}
				else if (axis.m_enumAlignment == AlignmentVertical.Top)
				{
					axisRect.Y = (float)axisPosY - (float)axis.m_dAxisThickness;
					nibY = (float)axisPosY - (float)axis.m_scaleNib.m_size.Height;
				}
				axisRect.Width = axisWidth;
				axisRect.X = (float)coordX;
				axisRect.Height = (float)axis.m_dAxisThickness;
				axis.GM = axisRect;
				m_rd.VJ(axisRect, axis.m_axisColor);
				// The hover tint fills the bar inset by 1 pixel. It mixes the axis colour 50
				// percent with white for Simple, or with BZ for Blink, which also increments QZ
				// each time it is drawn.
				if (axis.PE == global::Arction.WPF.LightningChartUltimate.Axes.AxisXYBase.OB.B || axis.FM == global::Arction.WPF.LightningChartUltimate.Axes.AxisXYBase.NB.B)
				{
					if (axis.m_bAllowMouseScrolling && highlightAxis)
					{
						if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
						{
							m_rd.VJ(new RectangleF(axisRect.X + 1f, axisRect.Y + 1f, axisRect.Width - 2f, axisRect.Height - 2f), ChartTools.CalcGradient(axis.m_axisColor, Color.White, 50.0));
						}
						else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
						{
							QZ++;
							m_rd.VJ(new RectangleF(axisRect.X + 1f, axisRect.Y + 1f, axisRect.Width - 2f, axisRect.Height - 2f), ChartTools.CalcGradient(axis.m_axisColor, BZ, 50.0));
						}
					}
				}
				// Minor tick lines are skipped with custom ticks. The cache list for the slot is
				// padded with nulls so that axisIndex is valid. Example: Count 1 with axisIndex 2
				// adds two nulls.
				if (minorTickPoints != null && minorTickPoints.Length > 0 && axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled)
				{
					List<global::A.XI> minorTickCache = default(List<global::A.XI>);
					if (cacheIndex == 0)
					{
						minorTickCache = axis.SR;
					}
					else
					{
						minorTickCache = axis.UR;
					}
					while (minorTickCache.Count - 1 < axisIndex)
					{
						minorTickCache.Add(null);
					}
					// The line object for this axis index is built once from the ZMC result,
					// bounded by RW and SZ - TW. It is redrawn from the cache on later calls while
					// non-null.
					if (minorTickCache[axisIndex] == null)
					{
						LineStyle minorTickLineStyle = new LineStyle(null);
						minorTickLineStyle.m_enumAntiAliasing = LineAntialias.None;
						minorTickLineStyle.m_color = axis.m_minorTickStyle.m_color;
						minorTickLineStyle.m_enumPattern = LinePattern.Solid;
						minorTickLineStyle.m_iPatternScale = 1;
						minorTickLineStyle.m_fWidth = 1f;
						PointFloat[] minorTickLines = ZMC(minorTickPoints, RW, SZ - TW);
						minorTickCache[axisIndex] = m_rd.ZG(minorTickLines, true, minorTickLineStyle, true, false);
					}
					m_rd.WI(minorTickCache[axisIndex]);
				}
				if (majorTickPoints != null && majorTickPoints.Length > 0 && axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible)
				{
					List<global::A.XI> majorTickCache = default(List<global::A.XI>);
					if (cacheIndex == 0)
					{
						majorTickCache = axis.TR;
					}
					else
					{
						majorTickCache = axis.VR;
					}
					while (majorTickCache.Count - 1 < axisIndex)
					{
						majorTickCache.Add(null);
					}
					// Major tick lines use the same padded, per-axis-index cache as minor ticks,
					// in the TR or VR list selected by cacheIndex.
					if (majorTickCache[axisIndex] == null)
					{
						LineStyle majorTickLineStyle = new LineStyle(null);
						majorTickLineStyle.m_enumAntiAliasing = LineAntialias.None;
						majorTickLineStyle.m_color = axis.m_majorTickStyle.m_color;
						majorTickLineStyle.m_enumPattern = LinePattern.Solid;
						majorTickLineStyle.m_iPatternScale = 1;
						majorTickLineStyle.m_fWidth = 1f;
						PointFloat[] majorTickLines = ZMC(majorTickPoints, RW, SZ - TW);
						majorTickCache[axisIndex] = m_rd.ZG(majorTickLines, true, majorTickLineStyle, true, false);
					}
					m_rd.WI(majorTickCache[axisIndex]);
				}
				if (drawScaleNibs)
				{
					// Nibs sit at both ends of the bar. IM takes the right-hand nib unless the
					// axis is reversed, and HM takes the other one.
					RectangleF endNib = new RectangleF(axisRect.X + axisRect.Width - (float)axis.m_scaleNib.m_size.Width, nibY, axis.m_scaleNib.m_size.Width, axis.m_scaleNib.m_size.Height);
					RectangleF startNib = new RectangleF(axisRect.X, nibY, axis.m_scaleNib.m_size.Width, axis.m_scaleNib.m_size.Height);
					if (axis.m_bReversed)
					{
						axis.IM = startNib;
						axis.HM = endNib;
					}
					else
					{
						axis.IM = endNib;
						axis.HM = startNib;
					}
					// Each nib is drawn twice: first the outer rectangle in the nib colour, then a
					// 1-pixel inset in that colour mixed 50 percent toward black. When hovered,
					// the inset is mixed toward white (Simple) or toward BZ (Blink).
					m_rd.VJ(axis.IM, axis.m_scaleNib.m_color);
					Color nibColor = ChartTools.CalcGradient(axis.m_scaleNib.m_color, Color.Black, 50.0);
					if (axis.PE == global::Arction.WPF.LightningChartUltimate.Axes.AxisXYBase.OB.F || axis.FM == global::Arction.WPF.LightningChartUltimate.Axes.AxisXYBase.NB.F)
					{
						if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
						{
							nibColor = ChartTools.CalcGradient(axis.m_scaleNib.m_color, Color.White, 50.0);
						}
						else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
						{
							QZ++;
							nibColor = ChartTools.CalcGradient(axis.m_scaleNib.m_color, BZ, 50.0);
						}
					}
					m_rd.VJ(new RectangleF(axis.IM.X + 1f, axis.IM.Y + 1f, axis.IM.Width - 2f, axis.IM.Height - 2f), nibColor);
					// The colour is reset to the darker mix because the IM branch may have
					// replaced it.
					nibColor = ChartTools.CalcGradient(axis.m_scaleNib.m_color, Color.Black, 50.0);
					m_rd.VJ(axis.HM, axis.m_scaleNib.m_color);
					if (axis.PE == global::Arction.WPF.LightningChartUltimate.Axes.AxisXYBase.OB.C || axis.FM == global::Arction.WPF.LightningChartUltimate.Axes.AxisXYBase.NB.C)
					{
						if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
						{
							nibColor = ChartTools.CalcGradient(axis.m_scaleNib.m_color, Color.White, 50.0);
						}
						else if (axis.m_mouseHighlight == MouseOverHighlight.Blink)
						{
							QZ++;
							nibColor = ChartTools.CalcGradient(axis.m_scaleNib.m_color, BZ, 50.0);
						}
					}
					m_rd.VJ(new RectangleF(axis.HM.X + 1f, axis.HM.Y + 1f, axis.HM.Width - 2f, axis.HM.Height - 2f), nibColor);
				}
			}
			if (drawTitles)
			{
				float titleY = axisPosY;
				bool autoPlaceTitles = false;
				if (axisLayout != null)
				{
					autoPlaceTitles = axisLayout.m_bXAxisTitleAutoplacement;
				}
				int tickLength = 0;
				if (axis.m_majorTickStyle != null)
				{
					tickLength = axis.m_majorTickStyle.m_iLineLength;
				}
				if (axis.m_title != null && axis.m_title.m_bVisible)
				{
					axis.m_title.m_rectDraw = Rectangle.Empty;
					int savedTitleDistance = axis.m_title.m_iDistanceFromAxis;
					int titleOffset = default(int);
					if (autoPlaceTitles)
					{
						// With auto placement on, the offset is the larger of thickness and tick
						// length, plus the label gap and FS, plus CD when labels are visible. Top
						// adds this offset minus title.FC to Y, and Bottom subtracts it.
						titleOffset = System.Math.Max((int)axis.m_dAxisThickness, tickLength) + axis.m_iLabelTickGap + (int)axis.FS;
						if (axis.m_bLabelsVisible)
						{
							titleOffset += (int)axis.CD;
						}
						if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
						{
							titleY += titleOffset - axis.m_title.FC;
						}
						else if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
						{
							titleY -= titleOffset;
						}
						// m_iDistanceFromAxis is zeroed only for the call below, so that
						// CreateXAxisTitleLabel does not add a distance on top of the auto offset.
						// It is restored right after.
						axis.m_title.m_iDistanceFromAxis = 0;
					}
					global::A.HH titleLabel = CreateXAxisTitleLabel(axis, axis.m_title, titleY, ref textLabels);
					titleLabels.Add(titleLabel);
					axis.m_title.m_iDistanceFromAxis = savedTitleDistance;
					if (m_viewXY.VB.Item == axis.m_title && axis.m_title.m_mouseHighlight != MouseOverHighlight.None)
					{
						titleLabel.F = SMC(axis.m_title);
					}
					// GC is measured with m_rd.FJ only while it is empty. The draw rectangle is
					// then GC's size centred on the position HZC returns, truncated to ints.
					PointFloat titlePos = HZC(titleLabel, new YC(m_rd.FJ));
					if (axis.m_title.m_font.m_fontWinforms == null)
					{
						axis.m_title.m_font.VLD();
					}
					if (axis.m_title.GC == RectangleF.Empty)
					{
						axis.m_title.GC = (RectangleF)m_rd.FJ(axis.m_title.m_strTitleText, axis.m_title.m_font.m_fontWinforms);
					}
					RectangleF titleRect = new RectangleF(titlePos.X - axis.m_title.GC.Width / 2f, titlePos.Y - axis.m_title.GC.Height / 2f, axis.m_title.GC.Width, axis.m_title.GC.Height);
					axis.m_title.m_rectDraw = new System.Drawing.Rectangle((int)titleRect.Left, (int)titleRect.Top, (int)titleRect.Width, (int)titleRect.Height);
					axis.m_title.RRB();
					// OMC draws the title's fill and border around that rectangle, using the
					// centre as pivot and the title angle.
					OMC(titleRect, new PointFloat(0.5f, 0.5f), axis.m_title.m_fill, false, RectangleF.Empty, axis.m_title.m_dAngle, axis.m_title.m_border.m_style, axis.m_title.m_border.m_fWidth, axis.m_title.m_border.m_color1, axis.m_title.m_border.m_color2, false);
				}
				if (axis.m_units != null && axis.m_units.m_bVisible)
				{
					axis.m_units.m_rectDraw = Rectangle.Empty;
					// Units restart from axisPosY because titleY may have been moved by the title.
					// The offset uses GS in place of FS, and Top adds it with no FC subtraction.
					titleY = axisPosY;
					int savedUnitsDistance = axis.m_units.m_iDistanceFromAxis;
					int unitsOffset = default(int);
					if (autoPlaceTitles)
					{
						unitsOffset = System.Math.Max((int)axis.m_dAxisThickness, tickLength) + axis.m_iLabelTickGap + (int)axis.GS;
						if (axis.m_bLabelsVisible)
						{
							unitsOffset += (int)axis.CD;
						}
						if (axis.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
						{
							titleY += unitsOffset;
						}
						else if (axis.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
						{
							titleY -= unitsOffset;
						}
						axis.m_units.m_iDistanceFromAxis = 0;
					}
					global::A.HH unitsLabel = CreateXAxisTitleLabel(axis, axis.m_units, titleY, ref textLabels);
					titleLabels.Add(unitsLabel);
					axis.m_units.m_iDistanceFromAxis = savedUnitsDistance;
					if (m_viewXY.VB.Item == axis.m_units && axis.m_units.m_mouseHighlight != MouseOverHighlight.None)
					{
						unitsLabel.F = SMC(axis.m_units);
					}
					PointFloat unitsPos = HZC(unitsLabel, new YC(m_rd.FJ));
					if (axis.m_units.m_font.m_fontWinforms == null)
					{
						axis.m_units.m_font.VLD();
					}
					if (axis.m_units.GC == System.Drawing.Rectangle.Empty)
					{
						axis.m_units.GC = (RectangleF)m_rd.FJ(axis.m_units.m_strTitleText, axis.m_units.m_font.m_fontWinforms);
					}
					RectangleF unitsRect = new RectangleF(unitsPos.X - axis.m_units.GC.Width / 2f, unitsPos.Y - axis.m_units.GC.Height / 2f, axis.m_units.GC.Width, axis.m_units.GC.Height);
					axis.m_units.m_rectDraw = new System.Drawing.Rectangle((int)unitsRect.Left, (int)unitsRect.Top, (int)unitsRect.Width, (int)unitsRect.Height);
					axis.m_units.RRB();
					OMC(unitsRect, new PointFloat(0.5f, 0.5f), axis.m_units.m_fill, false, RectangleF.Empty, axis.m_units.m_dAngle, axis.m_units.m_border.m_style, axis.m_units.m_border.m_fWidth, axis.m_units.m_border.m_color1, axis.m_units.m_border.m_color2, false);
				}
			}
		}

		/// <summary>
		/// Returns how many tick indexes lie between shown labels. It formats the maximum, the
		/// minimum and every tick value, keeping the longest text length and the widest width.
		/// Widths are A.XF.F of the measured size, the label angle and the unit X vector, rounded
		/// up. If nothing formats to text, it returns 1 and leaves both ref outputs unchanged.
		/// </summary>
		private int CalcXAxisLabelStep(AxisX axis, double minimum, double maximum, string numberFormat, string timeFormat, double[] tickValues, int tickCount, Font labelFont, YC measureText, ref int maxLabelLength, ref int maxLabelWidth)
		{
			int step = 1;
			double value = default(double);
			string text = axis.FormatAxisValue(maximum, timeFormat, numberFormat);
			bool anyMeasured = false;
			SharpDX.Vector2 direction = new SharpDX.Vector2(1f, 0f);
			if (!string.IsNullOrEmpty(text))
			{
				maxLabelLength = text.Length;
				maxLabelWidth = (int)System.Math.Ceiling(global::A.XF.F(measureText(text, labelFont), axis.m_dLabelsAngle, direction));
				anyMeasured = true;
			}
			text = axis.FormatAxisValue(minimum, timeFormat, numberFormat);
			if (!string.IsNullOrEmpty(text))
			{
				int width = System.Math.Max(maxLabelWidth, (int)System.Math.Ceiling(global::A.XF.F(measureText(text, labelFont), axis.m_dLabelsAngle, direction)));
				if (maxLabelWidth < width)
				{
					maxLabelWidth = width;
				}
				int length = text.Length;
				if (maxLabelLength < length)
				{
					maxLabelLength = length;
				}
				anyMeasured = true;
			}
			for (int index = 0; index < tickCount; index++)
			{
				value = tickValues[index];
				text = axis.FormatAxisValue(value, timeFormat, numberFormat);
				if (!string.IsNullOrEmpty(text))
				{
					if (maxLabelLength < text.Length)
					{
						maxLabelLength = text.Length;
					}
					int labelWidth = (int)System.Math.Ceiling(global::A.XF.F(measureText(text, labelFont), axis.m_dLabelsAngle, direction));
					if (maxLabelWidth < labelWidth)
					{
						maxLabelWidth = labelWidth;
					}
					anyMeasured = true;
				}
			}
			if (anyMeasured)
			{
				int axisWidth = SZ - RW - TW;
				// Example: width 600 and widest label 60 give 10 labels that fit. With 25 ticks,
				// the step is 25 / 10 + 1 = 3. labelsFit is clamped to at least 1.
				int labelsFit = (axisWidth + 2) / maxLabelWidth;
				if (labelsFit < 1)
				{
					labelsFit = 1;
				}
				if (labelsFit < tickCount)
				{
					step = tickCount / labelsFit + 1;
				}
			}
			return step;
		}

		/// <summary>
		/// Places an X axis title or units label. The vertical setting picks Y and the value stored
		/// in horizAlign: Bottom adds the distance (Far), Center keeps Y (Center), and any other
		/// setting subtracts it (Near). The horizontal setting picks X and vertAlign. Example for
		/// Center: margins 60 and 40 with SZ 800 give (60 + 800 - 40) / 2 = 410. Any other value
		/// maps m_dAlignToValue through ValueToCoord.
		/// </summary>
		private global::A.HH CreateXAxisTitleLabel(AxisX axis, AxisXTitle title, float axisPosY, ref List<global::A.HH> labels)
		{
			float titleY = default(float);
			int titleX = default(int);
			Alignment horizAlign = default(Alignment);
			if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
			{
				titleY = axisPosY + (float)title.m_iDistanceFromAxis;
				horizAlign = Alignment.Far;
			}
			else if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Center)
			{
				titleY = axisPosY;
				horizAlign = Alignment.Center;
			}
			else
			{
				titleY = axisPosY - (float)title.m_iDistanceFromAxis;
				horizAlign = Alignment.Near;
			}
			Alignment vertAlign = default(Alignment);
			if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Left)
			{
				titleX = m_viewXY.m_iMarginLeft;
				vertAlign = Alignment.Far;
			}
			else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Center)
			{
				titleX = (m_viewXY.m_iMarginLeft + SZ - m_viewXY.m_iMarginRight) / 2;
				vertAlign = Alignment.Center;
			}
			else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Right)
			{
				titleX = SZ - m_viewXY.m_iMarginRight;
				vertAlign = Alignment.Near;
			}
			else
			{
				titleX = (int)axis.ValueToCoord(title.m_dAlignToValue);
				vertAlign = Alignment.Center;
			}
			PointFloat position = new PointFloat((float)titleX, (float)(int)(titleY + 0.5f));
			// When title.HB is set, KNC supplies the position and may also change both alignments.
			if (title.HB)
			{
				position = KNC(title, ref horizAlign, ref vertAlign);
			}
			// The position is converted to axis values on title.IB and title.JB, or on the first X
			// and Y axes when those are null. Those lists must then be non-empty.
			AxisX axisX = title.IB;
			AxisY axisY = title.JB;
			if (axisX == null)
			{
				axisX = m_viewXY.m_listXAxes[0];
			}
			if (axisY == null)
			{
				axisY = m_viewXY.m_listYAxes[0];
			}
			double valueX = default(double);
			// X is taken at the position plus half of m_rectDraw's width. DrawXAxis empties
			// m_rectDraw before calling, so on that path the offset is 0.
			axisX.CoordToValue((int)(position.X + title.m_rectDraw.Width / 2), out valueX, false);
			double valueY = default(double);
			axisY.CoordToValue(position.Y, out valueY);
			title.GB = new PointDouble2D(valueX, valueY);
			if (title.m_font.m_fontWinforms == null)
			{
				title.m_font.VLD();
			}
			global::A.HH label = new global::A.HH(title, title, title.m_strTitleText, position, title.m_font.m_fontWinforms, title.m_color, vertAlign, horizAlign, title.m_dAngle, ref title.GC);
			if (m_viewXY.VB.Item == title && title.m_mouseHighlight != MouseOverHighlight.None)
			{
				label.F = SMC(title);
			}
			// Shadow labels are added before the title so that they come first in the list. The
			// caller adds the returned label to its title list itself.
			labels.AddRange(title.m_shadow.VRB(label));
			labels.Add(label);
			return label;
		}

		/// <summary>
		/// Places a Y axis title. The vertical setting picks top, middle, bottom or the Y of
		/// m_dAlignToValue. The horizontal setting offsets axisPosX by m_iDistanceFromAxis to the
		/// left or right, or leaves it centred. Unlike the X version, it adds the label to
		/// titleLabels itself and passes axis, not title, as the label's first argument.
		/// </summary>
		private global::A.HH CreateYAxisTitleLabel(AxisY axis, AxisYTitle title, int axisPosX, float top, float bottom, ref List<global::A.HH> labels, ref List<global::A.HH> titleLabels)
		{
			float titleY = default(float);
			int titleX = default(int);
			Alignment horizAlign = default(Alignment);
			if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Top)
			{
				titleY = top;
				horizAlign = Alignment.Far;
			}
			else if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Center)
			{
				titleY = (top + bottom) / 2f;
				horizAlign = Alignment.Center;
			}
			else if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Bottom)
			{
				titleY = bottom;
				horizAlign = Alignment.Near;
			}
			else
			{
				titleY = axis.ValueToCoord(title.m_dAlignToValue);
				horizAlign = Alignment.Center;
			}
			Alignment vertAlign = default(Alignment);
			if (title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Left)
			{
				titleX = axisPosX - title.m_iDistanceFromAxis;
				vertAlign = Alignment.Near;
			}
			else if (title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Center)
			{
				titleX = axisPosX;
				vertAlign = Alignment.Center;
			}
			else
			{
				titleX = axisPosX + title.m_iDistanceFromAxis;
				vertAlign = Alignment.Far;
			}
			PointFloat position = new PointFloat((float)titleX, (float)(int)(titleY + 0.5f));
			if (title.HB)
			{
				position = KNC(title, ref horizAlign, ref vertAlign);
			}
			AxisX axisX = title.IB;
			// axisY starts as the given axis, so the fallback to the first Y axis applies only
			// when axis is null. X is converted without any half-width offset.
			AxisY axisY = axis;
			if (axisX == null)
			{
				axisX = m_viewXY.m_listXAxes[0];
			}
			if (axisY == null)
			{
				axisY = m_viewXY.m_listYAxes[0];
			}
			double valueX = default(double);
			axisX.CoordToValue((int)position.X, out valueX, false);
			double valueY = default(double);
			axisY.CoordToValue(position.Y, out valueY);
			title.GB = new PointDouble2D(valueX, valueY);
			if (title.m_font.m_fontWinforms == null)
			{
				title.m_font.VLD();
			}
			global::A.HH label = new global::A.HH(axis, title, title.m_strTitleText, position, title.m_font.m_fontWinforms, title.m_color, vertAlign, horizAlign, title.m_dAngle, ref title.GC);
			titleLabels.Add(label);
			labels.AddRange(title.m_shadow.VRB(label));
			labels.Add(label);
			return label;
		}
	}
}
