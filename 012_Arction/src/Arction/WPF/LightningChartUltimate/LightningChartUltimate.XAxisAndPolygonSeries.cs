/*
 * Draws one X axis of the XY view and the polygon series bound to an X axis. RenderAxisX finds the
 * axis pixel row, builds two tick points per in-range tick value and thins the labels by their
 * estimated width. It then draws the alternating grid strips, the grids, the axis bar and the
 * ticks, and adds the title and units labels through CreateAxisXTitleLabel. Label items are
 * appended to the caller's lists, and values such as SM, GM and the title GC are written back onto
 * the axis. RenderPolygonSeries draws the series of one layer, masked by CreateClipAreaMask when
 * the series has clip areas, and routes each title to the auto label locator or to the view's OEB
 * list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Titles;
using Arction.WPF.LightningChartUltimate.Views;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using A;

namespace Arction.WPF.LightningChartUltimate
{
	sealed public partial class LightningChartUltimate : System.Windows.Controls.ContentControl, IChartNode
	{
		#region Private methods

		/// <summary>
		/// Nothing is drawn unless the axis is visible and its tick styles, grids, scale nib and
		/// title all exist. minimum and maximum give the value range to render. The draw flags
		/// choose which parts are produced, and label items are appended to labels and titles
		/// rather than replacing them.
		/// </summary>
		private void RenderAxisX(AxisX axis, float basePosition, float graphHeight, int axisIndex, double minimum, double maximum, bool unused, bool drawAxis, bool drawGrid, bool drawTitles, ref List<HH> labels, ref List<HH> titles)
		{
			if (!axis.m_bVisible)
			{
				return;
			}
			if (axis.m_majorTickStyle == null)
			{
				return;
			}
			if (axis.m_minorTickStyle == null)
			{
				return;
			}
			if (axis.m_majorGrid == null)
			{
				return;
			}
			if (axis.m_minorGrid == null)
			{
				return;
			}
			if (axis.m_scaleNib == null)
			{
				return;
			}
			if (axis.m_title == null)
			{
				return;
			}
			// The value set is 0 only when minimum equals the axis's own minimum, and 1 otherwise.
			// It is passed to HGC and also picks between the custom value arrays VC and WC.
			int valueSetIndex = 1;
			if (minimum == axis.m_dMinimum)
			{
				valueSetIndex = 0;
			}
			AxisLayout axisLayout = m_viewXY.m_axisLayout;
			XAxisAutoPlacement autoPlacement = XAxisAutoPlacement.Off;
			if (axisLayout != null)
			{
				autoPlacement = axisLayout.m_XAxisAutoPlacement;
			}
			// With auto placement Off, the row is basePosition plus a percentage of graphHeight.
			// For example, base 50, 25 percent and height 400 give 150. Otherwise the row is
			// basePosition minus 1. Either result is truncated to a whole pixel.
			float axisPosition = (int)((autoPlacement == XAxisAutoPlacement.Off) ? (basePosition + (float)(axis.m_dPositionInPercents / 100.0 * graphHeight)) : (basePosition - 1f));
			int majorTickLength = 0;
			int minorTickLength = 0;
			int tickCoord;
			int lastLabelEdge = -1;
			string labelText = null;
			int labelTickGap = axis.m_iLabelTickGap;
			if (axis.m_majorTickStyle != null)
			{
				majorTickLength = axis.m_majorTickStyle.m_iLineLength;
			}
			if (axis.m_minorTickStyle != null)
			{
				minorTickLength = axis.m_minorTickStyle.m_iLineLength;
			}
			// Top alignment shifts the ticks by the whole bar thickness and Center by half of it,
			// so thickness 6 with Center gives -3. Bottom leaves the offset at 0.
			int alignmentOffset = 0;
			if (axis.m_enumAlignment == AlignmentVertical.Top)
			{
				alignmentOffset = (int)(0.0 - axis.m_dAxisThickness);
			}
			else if (axis.m_enumAlignment == AlignmentVertical.Center)
			{
				alignmentOffset = (int)(0.0 - axis.m_dAxisThickness / 2.0);
			}
			// Label edges are tracked from the right when the axis is reversed, starting at SZ.
			// Otherwise they start at -1, left of any on-screen label.
			if (axis.m_bReversed)
			{
				lastLabelEdge = SZ;
			}
			// Tick alignment Center puts the tick's middle on the bar's middle, and Near ends the
			// tick at the bar's far side. Any other alignment starts at the bar edge. Example: row
			// 150, tick length 8, thickness 6, offset 0: Center gives 150-4+3=149 and Near gives
			// 150-8+6=148.
			float majorTickStart = axisPosition + (float)alignmentOffset;
			if (axis.m_majorTickStyle != null)
			{
				if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Center)
				{
					majorTickStart = axisPosition - majorTickLength / 2 + alignmentOffset + (int)(axis.m_dAxisThickness / 2.0);
				}
				else if (axis.m_majorTickStyle.m_enumAlignment == Alignment.Near)
				{
					majorTickStart = axisPosition - majorTickLength + alignmentOffset + (int)axis.m_dAxisThickness;
				}
			}
			else
			{
				majorTickStart = axisPosition - majorTickLength + alignmentOffset;
			}
			majorTickStart += 0.5f;
			// The end is measured from the shifted start, so both ends of each major tick carry
			// the extra half pixel. Minor ticks get no such shift.
			float majorTickEnd = majorTickStart + (float)majorTickLength;
			// Near labels sit labelTickGap before the tick start and Far labels the same gap after
			// the tick end. Any other alignment leaves them on the axis row.
			float labelPosition = axisPosition;
			if (axis.m_enumLabelsPos == Alignment.Near)
			{
				labelPosition = majorTickStart - (float)labelTickGap;
			}
			if (axis.m_enumLabelsPos == Alignment.Far)
			{
				labelPosition = majorTickEnd + (float)labelTickGap;
			}
			float minorTickStart = axisPosition + (float)alignmentOffset;
			if (axis.m_minorTickStyle != null)
			{
				if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Center)
				{
					minorTickStart = axisPosition - minorTickLength / 2 + alignmentOffset + (int)(axis.m_dAxisThickness / 2.0);
				}
				else if (axis.m_minorTickStyle.m_enumAlignment == Alignment.Near)
				{
					minorTickStart = axisPosition - minorTickLength + alignmentOffset + (int)axis.m_dAxisThickness;
				}
			}
			float minorTickEnd = minorTickStart + (float)minorTickLength;
			int pointIndex = 0;
			PointFloat[] majorTickPoints;
			string numberFormat = axis.m_strLabelsNumberFormat;
			string timeFormat = axis.m_strLabelsTimeFormat;
			string labelsText = "";
			axis.QC = axis.WFC(false);
			bool logarithmic = axis.m_scaleType == ScaleType.Logarithmic;
			int graphWidth = SZ - RW - TW;
			// HGC returns the tick values and may rewrite both formats and labelsText through the
			// ref arguments.
			double[] tickValues = axis.HGC(minimum, maximum, valueSetIndex, graphWidth, ref numberFormat, ref timeFormat, ref labelsText);
			double[] customValues = null;
			if (valueSetIndex == 0)
			{
				customValues = axis.VC;
			}
			else
			{
				customValues = axis.WC;
			}
			// A non-null custom value array replaces the computed ticks and also swaps in the XC
			// and YC formats.
			if (customValues != null)
			{
				tickValues = customValues;
				timeFormat = axis.XC;
				numberFormat = axis.YC;
			}
			int tickCount = 0;
			if (tickValues != null)
			{
				tickCount = tickValues.Length;
			}
			// Each tick gets a start point and an end point. Ticks skipped as out of range do not
			// advance pointIndex, so the trailing entries keep their default zero values.
			int pointCount = tickCount * 2;
			majorTickPoints = new PointFloat[pointCount];
			PointFloat labelPoint = default(PointFloat);
			// Axis labels use 0.9 times the configured font size, the same scaling used for the
			// titles below.
			Font labelFont = new Font(axis.m_labelsFont.m_fontWinforms.FontFamily, axis.m_labelsFont.m_fontWinforms.Size * 0.9f, axis.m_labelsFont.m_fontWinforms.Style);
			Color labelColor = axis.m_labelsFontColor;
			RectangleF labelRect = RectangleF.Empty;
			majorTickPoints = new PointFloat[pointCount];
			int sampleTextLength = 0;
			int sampleTextWidth = 0;
			// HNC returns the label interval and, through the refs, a sample text length and pixel
			// width. These give the average character width used to estimate each label's width.
			int labelInterval = HNC(axis, minimum, maximum, numberFormat, timeFormat, tickValues, tickCount, labelFont, new YC(HY.WB), ref sampleTextLength, ref sampleTextWidth);
			bool showAllLabels = axis.m_bCustomTicksEnabled && !axis.m_bDivisionReduction;
			// At least 4 pixels must separate neighbouring labels.
			int labelSpacing = 4;
			for (int i = 0; i < tickCount; i++)
			{
				double tickValue = tickValues[i];
				// The negated comparisons also skip a NaN value, since every comparison with NaN
				// is false.
				if (!(minimum <= tickValue) || !(tickValue <= maximum))
				{
					continue;
				}
				float tickX = axis.YFC(tickValue, minimum, maximum);
				tickCoord = MathRoutines.RoundToInt(tickX);
				majorTickPoints[pointIndex].X = tickX;
				majorTickPoints[pointIndex].Y = (float)majorTickStart;
				majorTickPoints[pointIndex + 1].X = tickX;
				majorTickPoints[pointIndex + 1].Y = (float)majorTickEnd;
				if (drawAxis && axis.m_bLabelsVisible)
				{
					labelText = axis.MTB(tickValue);
					if (string.IsNullOrEmpty(labelText))
					{
						labelText = axis.FormatAxisValue(tickValue, timeFormat, numberFormat);
					}
					if (!string.IsNullOrEmpty(labelText))
					{
						int labelWidth;
						if (0 < sampleTextLength)
						{
							// Width is estimated proportionally. A 10-character sample that
							// measures 60 px gives the 4-character label "12.5" a width of 24 px,
							// so its half width is 12.
							labelWidth = (int)((float)labelText.Length * (float)sampleTextWidth / (float)sampleTextLength);
						}
						else
						{
							labelWidth = 0;
						}
						if (labelWidth > 0)
						{
							int halfLabelWidth = labelWidth / 2;
							bool showLabel = false;
							// With custom ticks, the first tick always gets a label and the others
							// need to clear the last label edge. Example, not reversed: last edge
							// 100, tick 120, half width 12 gives 120-12-4=104, which is past 100,
							// so the label is shown and the edge moves to 132. A tick at 140 then
							// gives 124, which is not past 132, so that label is dropped.
							if (axis.m_bCustomTicksEnabled)
							{
								if (showAllLabels || i == 0)
								{
									showLabel = true;
								}
								else if (axis.m_bReversed)
								{
									if (tickCoord + halfLabelWidth + labelSpacing < lastLabelEdge)
									{
										showLabel = true;
									}
								}
								else if (lastLabelEdge < tickCoord - halfLabelWidth - labelSpacing)
								{
									showLabel = true;
								}
								if (showLabel)
								{
									if (axis.m_bReversed)
									{
										lastLabelEdge = tickCoord - halfLabelWidth;
									}
									else
									{
										lastLabelEdge = tickCoord + halfLabelWidth;
									}
								}
							}
							else if (showAllLabels || i % labelInterval == 0 || (i == tickCount - 1 && labelInterval == 1))
							{
								if (showAllLabels)
								{
									showLabel = true;
									if (axis.m_bReversed)
									{
										lastLabelEdge = tickCoord - halfLabelWidth;
									}
									else
									{
										lastLabelEdge = tickCoord + halfLabelWidth;
									}
								}
								else if (axis.m_bReversed)
								{
									if (tickCoord + halfLabelWidth + labelSpacing < lastLabelEdge)
									{
										showLabel = true;
										lastLabelEdge = tickCoord - halfLabelWidth;
									}
								}
								else if (lastLabelEdge < tickCoord - halfLabelWidth - labelSpacing)
								{
									showLabel = true;
									lastLabelEdge = tickCoord + halfLabelWidth;
								}
							}
							if (showLabel)
							{
								labelPoint.X = tickCoord;
								// Adding 0.5 and truncating rounds the label row to a whole pixel.
								labelPoint.Y = (float)(int)(labelPosition + 0.5f);
								labels.Add(new HH(axis.m_majorTickStyle, axis.m_title, labelText, labelPoint, labelFont, labelColor, Alignment.Center, axis.m_enumLabelsPos, axis.m_dLabelsAngle, ref labelRect));
							}
						}
					}
				}
				// The point index advances only for ticks that passed the range check.
				pointIndex += 2;
			}
			PointFloat[] minorTickPoints = null;
			// Minor tick points are needed by both the minor grid and the minor ticks. A
			// logarithmic scale passes the tick values and log base to UPC, while a linear scale
			// uses TPC. Both are bounded by the left and right view margins.
			if ((axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible) || (axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible))
			{
				if (tickCount > 0)
				{
					if (logarithmic)
					{
						minorTickPoints = UPC(majorTickPoints, tickValues, true, axis.m_iMinorDivCount, minorTickStart, minorTickEnd, m_viewXY.m_iMarginLeft, SZ - m_viewXY.m_iMarginRight, axis.m_bReversed, axis.m_dLogBase, axis);
					}
					else
					{
						minorTickPoints = TPC(majorTickPoints, true, axis.m_iMinorDivCount, minorTickStart, minorTickEnd, m_viewXY.m_iMarginLeft, SZ - m_viewXY.m_iMarginRight, axis.m_bReversed);
					}
				}
			}
			int majorPointCount = majorTickPoints.Length;
			// Strips are drawn only for the axis chosen by m_iXGridAxisIndex, only when strips are
			// set to X or Both, and only with more than two points, meaning at least two ticks.
			if (axisLayout != null && 2 < majorPointCount && axisIndex == axisLayout.m_iXGridAxisIndex && (axisLayout.m_axisGridStrips == XYAxisGridStrips.Both || axisLayout.m_axisGridStrips == XYAxisGridStrips.X))
			{
				int valueIndex = 0;
				// SM is seeded from the first tick value that is not zero, but only while it is
				// still NaN or zero.
				while ((double.IsNaN(axis.SM) || axis.SM == 0.0) && valueIndex < majorPointCount)
				{
					axis.SM = tickValues[valueIndex++];
				}
				// One strip period covers two tick intervals. When the first tick's phase differs
				// from SM's phase by more than an eighth of a period, strips shift by one tick
				// spacing and SM moves to the second tick. Example: ticks 0, 10, 20 give a period
				// of 20. With SM at 10, |0-10|=10 exceeds 2.5, so the shift is applied.
				double stripPeriod = (tickValues[1] - tickValues[0]) * 2.0;
				float stripShift = 0f;
				if (stripPeriod / 8.0 < Math.Abs(Math.Abs(tickValues[0] % stripPeriod) - Math.Abs(axis.SM % stripPeriod)))
				{
					// Point 2 is the start of the second tick, so this distance is one tick
					// spacing in pixels.
					stripShift = Math.Abs(majorTickPoints[2].X - majorTickPoints[0].X);
					if ((double)stripShift < 0.1)
					{
						stripShift = Math.Abs(majorTickPoints[1].X - majorTickPoints[0].X);
					}
					axis.SM = tickValues[1];
				}
				else
				{
					axis.SM = tickValues[0];
				}
				RectangleF strip = axisLayout.EJB;
				strip.Y = SW;
				strip.Height = RZ - UW - SW;
				int stripIndex = 0;
				// LW is refilled on every call. Each strip steps 4 points, which is two ticks, so
				// strips fall on every other interval.
				LW.Clear();
				if (axis.m_bReversed)
				{
					// Reversed axes measure the width from tick 0 back to tick 1 and walk strips
					// leftward until X reaches RW. Past the computed points, each strip moves two
					// widths left.
					strip.Width = majorTickPoints[0].X - majorTickPoints[2].X;
					strip.X = majorTickPoints[0].X + stripShift;
					while (RW < strip.X)
					{
						if (stripIndex < majorPointCount)
						{
							strip.X = majorTickPoints[stripIndex].X + stripShift + strip.Width;
						}
						else
						{
							strip.X -= strip.Width * 2f;
						}
						LW.Add(strip);
						stripIndex += 4;
					}
				}
				else
				{
					// Strips walk rightward until X reaches SZ - TW. Past the computed points,
					// each strip moves two widths right.
					strip.X = majorTickPoints[0].X - stripShift;
					strip.Width = majorTickPoints[2].X - majorTickPoints[0].X;
					float stripLimit = SZ - TW;
					while ((double)strip.X < stripLimit)
					{
						if (stripIndex < majorPointCount)
						{
							strip.X = majorTickPoints[stripIndex].X - stripShift;
						}
						else
						{
							strip.X += strip.Width * 2f;
						}
						LW.Add(strip);
						stripIndex += 4;
					}
				}
				if (0 < LW.Count)
				{
					// The value from HY.w() is saved before NB is given the graph rectangle, and
					// the saved value is passed back to NB after the strips are drawn.
					RectangleF previousClipRectangle = HY.w();
					HY.NB(new RectangleF(RW, SW, graphWidth, RZ - SW - UW));
					HY.V(HY.RB(LW.ToArray(), axis.m_colorGrid, axis.m_colorGrid, Direction.None, 0f, axis.m_colorGrid));
					HY.NB(previousClipRectangle);
				}
			}
			// The minor grid is skipped whenever custom ticks are enabled, while the major grid
			// below does not depend on that flag. Both grids draw 1 px lines without antialiasing,
			// using the grid's own pattern.
			if (drawGrid && axis.m_minorGrid != null && axis.m_minorGrid.m_bVisible && !axis.m_bCustomTicksEnabled)
			{
				LineStyle lineStyle = new LineStyle((IChartNode)null);
				lineStyle.m_enumAntiAliasing = LineAntialias.None;
				lineStyle.m_color = axis.m_minorGrid.m_color;
				lineStyle.m_enumPattern = axis.m_minorGrid.m_enumPattern;
				lineStyle.m_iPatternScale = axis.m_minorGrid.m_iPatternScale;
				lineStyle.m_fWidth = 1f;
				XG gridLines = HY.IB(ZRC(minorTickPoints, true), true, lineStyle, false);
				HY.V(gridLines);
			}
			if (drawGrid && axis.m_majorGrid != null && axis.m_majorGrid.m_bVisible)
			{
				LineStyle lineStyle = new LineStyle((IChartNode)null);
				lineStyle.m_enumAntiAliasing = LineAntialias.None;
				lineStyle.m_color = axis.m_majorGrid.m_color;
				lineStyle.m_enumPattern = axis.m_majorGrid.m_enumPattern;
				lineStyle.m_iPatternScale = axis.m_majorGrid.m_iPatternScale;
				lineStyle.m_fWidth = 1f;
				XG gridLines = HY.IB(ZRC(majorTickPoints, true), true, lineStyle, false);
				HY.V(gridLines);
			}
			// tickCoord is reused here as the left margin, which becomes the X of the axis bar.
			tickCoord = m_viewXY.m_iMarginLeft;
			if (drawAxis)
			{
				RectangleF axisRect = default(RectangleF);
				// The bar's top follows the same alignment as the tick offset: at the row for
				// Bottom, half the thickness above it for Center, and the full thickness above it
				// for Top. The resulting rectangle is stored in GM.
				if (axis.m_enumAlignment == AlignmentVertical.Bottom)
				{
					axisRect.Y = axisPosition;
				}
				else if (axis.m_enumAlignment == AlignmentVertical.Center)
				{
					axisRect.Y = axisPosition - (float)axis.m_dAxisThickness / 2f;
				}
				else if (axis.m_enumAlignment == AlignmentVertical.Top)
				{
					axisRect.Y = axisPosition - (float)axis.m_dAxisThickness;
				}
				axisRect.Width = graphWidth;
				axisRect.X = tickCoord;
				axisRect.Height = (float)axis.m_dAxisThickness;
				axis.GM = axisRect;
				HY.OB(axisRect, axis.m_axisColor);
				if (minorTickPoints != null && minorTickPoints.Length > 0 && axis.m_minorTickStyle != null && axis.m_minorTickStyle.m_bVisible && !axis.m_bCustomTicksEnabled)
				{
					LineStyle lineStyle = new LineStyle((IChartNode)null);
					lineStyle.m_enumAntiAliasing = LineAntialias.None;
					lineStyle.m_color = axis.m_minorTickStyle.m_color;
					lineStyle.m_enumPattern = LinePattern.Solid;
					lineStyle.m_iPatternScale = 1;
					lineStyle.m_fWidth = 1f;
					// Tick points are passed through ZMC with the horizontal range RW to SZ - TW
					// before drawing. Minor ticks are also skipped whenever custom ticks are
					// enabled.
					PointFloat[] minorTicks = ZMC(minorTickPoints, RW, SZ - TW);
					XG minorTickLines = HY.IB(minorTicks, true, lineStyle, true);
					HY.V(minorTickLines);
				}
				if (majorTickPoints != null && majorTickPoints.Length > 0 && axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible)
				{
					LineStyle lineStyle = new LineStyle((IChartNode)null);
					lineStyle.m_enumAntiAliasing = LineAntialias.None;
					lineStyle.m_color = axis.m_majorTickStyle.m_color;
					lineStyle.m_enumPattern = LinePattern.Solid;
					lineStyle.m_iPatternScale = 1;
					lineStyle.m_fWidth = 1f;
					PointFloat[] majorTicks = ZMC(majorTickPoints, RW, SZ - TW);
					XG majorTickLines = HY.IB(majorTicks, true, lineStyle, true);
					HY.V(majorTickLines);
				}
			}
			if (!drawTitles)
			{
				return;
			}
			float titlePosition = axisPosition;
			bool titleAutoPlacement = false;
			if (axisLayout != null)
			{
				titleAutoPlacement = axisLayout.m_bXAxisTitleAutoplacement;
			}
			int tickLength = 0;
			if (axis.m_majorTickStyle != null)
			{
				tickLength = axis.m_majorTickStyle.m_iLineLength;
			}
			if (axis.m_title != null && axis.m_title.m_bVisible)
			{
				int titleDistance = axis.m_title.m_iDistanceFromAxis;
				if (titleAutoPlacement)
				{
					// Auto placement offsets the title by the larger of bar thickness and tick
					// length, plus the label gap and FS, plus CD when labels are visible. Example:
					// thickness 3, tick 8, gap 4, FS 2 gives 14. Top titles also subtract FC. The
					// user's distance is zeroed for the call and restored right after it.
					int titleOffset = Math.Max((int)axis.m_dAxisThickness, tickLength) + axis.m_iLabelTickGap + (int)axis.FS;
					if (axis.m_bLabelsVisible)
					{
						titleOffset += (int)axis.CD;
					}
					if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
					{
						titlePosition += titleOffset - axis.m_title.FC;
					}
					else if (axis.m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
					{
						titlePosition -= titleOffset;
					}
					axis.m_title.m_iDistanceFromAxis = 0;
				}
				HH item = CreateAxisXTitleLabel(axis, axis.m_title, titlePosition, ref titles);
				axis.m_title.m_iDistanceFromAxis = titleDistance;
				Font titleFont = new Font(axis.m_title.m_font.m_fontWinforms.FontFamily, axis.m_title.m_font.m_fontWinforms.Size * 0.9f, axis.m_title.m_font.m_fontWinforms.Style);
				item.J = HY.WB(axis.m_title.m_strTitleText, titleFont);
				PointFloat pointFloat = HZC(item, new YC(HY.WB));
				// GC is swapped for the size measured with the 0.9 font so BSC gets the drawn
				// size, then the saved rectangle is put back.
				RectangleF savedTitleRect = axis.m_title.GC;
				axis.m_title.GC = HY.WB(axis.m_title.m_strTitleText, titleFont);
				// The rectangle is centred on the point returned by HZC.
				RectangleF titleRect = new RectangleF((float)pointFloat.X - axis.m_title.GC.Width / 2f, (float)pointFloat.Y - axis.m_title.GC.Height / 2f, axis.m_title.GC.Width, axis.m_title.GC.Height);
				BSC(titleRect, new PointFloat(0.5f, 0.5f), axis.m_title.m_fill, false, RectangleF.Empty, axis.m_title.m_dAngle, axis.m_title.m_border.m_style, axis.m_title.m_border.m_fWidth, axis.m_title.m_border.m_color1, axis.m_title.m_border.m_color2);
				axis.m_title.GC = savedTitleRect;
			}
			if (axis.m_units == null || !axis.m_units.m_bVisible)
			{
				return;
			}
			// Units follow the title's steps, except that the offset uses GS instead of FS and Top
			// does not subtract FC.
			titlePosition = axisPosition;
			int unitsDistance = axis.m_units.m_iDistanceFromAxis;
			if (titleAutoPlacement)
			{
				int unitsOffset = Math.Max((int)axis.m_dAxisThickness, tickLength) + axis.m_iLabelTickGap + (int)axis.GS;
				if (axis.m_bLabelsVisible)
				{
					unitsOffset += (int)axis.CD;
				}
				if (axis.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
				{
					titlePosition += unitsOffset;
				}
				else if (axis.m_units.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
				{
					titlePosition -= unitsOffset;
				}
				axis.m_units.m_iDistanceFromAxis = 0;
			}
			HH item2 = CreateAxisXTitleLabel(axis, axis.m_units, titlePosition, ref titles);
			axis.m_units.m_iDistanceFromAxis = unitsDistance;
			Font unitsFont = new Font(axis.m_units.m_font.m_fontWinforms.FontFamily, axis.m_units.m_font.m_fontWinforms.Size * 0.9f, axis.m_units.m_font.m_fontWinforms.Style);
			item2.J = HY.WB(axis.m_units.m_strTitleText, unitsFont);
			PointFloat pointFloat2 = HZC(item2, new YC(HY.WB));
			RectangleF savedUnitsRect = axis.m_units.GC;
			axis.m_units.GC = HY.WB(axis.m_units.m_strTitleText, unitsFont);
			RectangleF unitsRect = new RectangleF((float)pointFloat2.X - axis.m_units.GC.Width / 2f, (float)pointFloat2.Y - axis.m_units.GC.Height / 2f, axis.m_units.GC.Width, axis.m_units.GC.Height);
			BSC(unitsRect, new PointFloat(0.5f, 0.5f), axis.m_units.m_fill, false, RectangleF.Empty, axis.m_units.m_dAngle, axis.m_units.m_border.m_style, axis.m_units.m_border.m_fWidth, axis.m_units.m_border.m_color1, axis.m_units.m_border.m_color2);
			axis.m_units.GC = savedUnitsRect;
		}
		/// <summary>
		/// Bottom titles sit below the position by the distance with Far alignment, Center titles
		/// sit on it, and any other value sits above it with Near alignment. Horizontally, Center
		/// uses the midpoint between the margins: left 60, SZ 800 and right 20 give (60+780)/2=420.
		/// Any value other than Left, Center or Right aligns to the coordinate of m_dAlignToValue.
		/// When HB is set, YRC replaces both the point and the alignments. Shadow items from VRB
		/// are appended before the item itself, and the item is returned for the caller to adjust.
		/// </summary>
		private HH CreateAxisXTitleLabel(AxisX axis, AxisXTitle title, float position, ref List<HH> titles)
		{
			float titleY;
			int titleX;
			Alignment enumVertAlign;
			if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
			{
				titleY = position + (float)title.m_iDistanceFromAxis;
				enumVertAlign = Alignment.Far;
			}
			else if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Center)
			{
				titleY = position;
				enumVertAlign = Alignment.Center;
			}
			else
			{
				titleY = position - (float)title.m_iDistanceFromAxis;
				enumVertAlign = Alignment.Near;
			}
			Alignment enumHorizAlign;
			if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Left)
			{
				titleX = m_viewXY.m_iMarginLeft;
				enumHorizAlign = Alignment.Far;
			}
			else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Center)
			{
				titleX = (m_viewXY.m_iMarginLeft + SZ - m_viewXY.m_iMarginRight) / 2;
				enumHorizAlign = Alignment.Center;
			}
			else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Right)
			{
				titleX = SZ - m_viewXY.m_iMarginRight;
				enumHorizAlign = Alignment.Near;
			}
			else
			{
				titleX = (int)axis.ValueToCoord(title.m_dAlignToValue);
				enumHorizAlign = Alignment.Center;
			}
			PointFloat titlePoint = new PointFloat(titleX, (int)((float)titleY + 0.5f));
			if (title.HB)
			{
				titlePoint = YRC(title, ref enumVertAlign, ref enumHorizAlign);
			}
			HH item = new HH(title, title, title.m_strTitleText, titlePoint, title.m_font.m_fontWinforms, title.m_color, enumHorizAlign, enumVertAlign, title.m_dAngle, ref title.GC);
			// The F field is set only for the title that is the view's VB.Item and only when its
			// mouse highlight is not None.
			if (title == m_viewXY.VB.Item && title.m_mouseHighlight != MouseOverHighlight.None)
			{
				item.F = SMC(title);
			}
			item.J = HY.WB(title.m_strTitleText, title.m_font.m_fontWinforms);
			titles.AddRange(title.m_shadow.VRB(item));
			titles.Add(item);
			return item;
		}
		/// <summary>
		/// Layer First clears OEB and draws only series marked behind, while any other layer draws
		/// only those not behind. A series is drawn only when its IB is axisX and it has a JB.
		/// </summary>
		private void RenderPolygonSeries(AxisX axisX, GI layer, double minimum, double maximum, Rectangle clipRect)
		{
			HY.NB(clipRect);
			if (layer == GI.First)
			{
				m_viewXY.OEB.Clear();
			}
			int seriesCount = m_viewXY.m_listPolygonSeries.Count;
			Rectangle graphRect = new Rectangle(clipRect.Location, clipRect.Size);
			YAxesLayout yAxesLayout = YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null)
			{
				yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
			}
			for (int i = 0; i < seriesCount; i++)
			{
				Arction.WPF.LightningChartUltimate.SeriesXY.PolygonSeries polygonSeries = m_viewXY.m_listPolygonSeries[i];
				if ((layer != GI.First || polygonSeries.m_bBehind) && (layer == GI.First || !polygonSeries.m_bBehind) && polygonSeries.IB == axisX && polygonSeries.JB != null)
				{
					if (!polygonSeries.m_bVisible)
					{
						// A hidden series still passes its title to the locator's KJC, as a series
						// with no drawn title does below.
						m_viewXY.m_autoLabelLocator.KJC(polygonSeries.m_title);
						continue;
					}
					AxisY axisY = polygonSeries.JB;
					// The clip rectangle is reset to the full graph for each series, since a
					// previous series may have narrowed it.
					clipRect = graphRect;
					float segmentTop;
					float segmentHeight;
					axisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
					// Only Stacked and Segmented layouts limit a series to its Y segment, and the
					// intersection keeps that band inside the graph.
					if (polygonSeries.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
					{
						clipRect = new Rectangle(graphRect.Left, (int)segmentTop, graphRect.Width, (int)segmentHeight);
						clipRect.Intersect(graphRect);
					}
					HY.NB(clipRect);
					if (polygonSeries.VS)
					{
						// EPB receives the segment and the X range before XS, TS and WS are read
						// for drawing and title placement.
						polygonSeries.EPB(segmentTop, segmentHeight, axisX.m_dMinimum, axisX.m_dMaximum, 0, m_viewXY.DFB);
						// When UE is set, a mask from CreateClipAreaMask is applied around the
						// fill and border, and BB is called again after them.
						if (polygonSeries.UE != null)
						{
							XG clipMask = CreateClipAreaMask(polygonSeries, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
							XG brush = HY.KB(new RectangleF(0f, 0f, SZ, RZ), 0.0, Color.White, Color.White, 0.0);
							HY.BB();
							HY.AB(brush);
							HY.CB();
							HY.DB(clipMask);
						}
						// The fill is drawn first so the border lines land on top of it.
						VRC(polygonSeries.XS, polygonSeries.m_fill);
						if (polygonSeries.m_bBorderVisible)
						{
							HY.V(HY.IB(polygonSeries.XS, false, polygonSeries.m_lineStyle, true));
						}
						if (polygonSeries.UE != null)
						{
							HY.BB();
						}
					}
					if (polygonSeries.VS && polygonSeries.m_title.m_bVisible)
					{
						bool autoPlace = polygonSeries.m_title.m_bAutoPlacement && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement;
						PolygonSeriesTitle title = polygonSeries.m_title;
						Alignment vertAlignment = Alignment.Center;
						Alignment horizAlignment = Alignment.Center;
						PointFloat titlePoint = new PointFloat(0f, 0f);
						// With an outer border, edge-aligned titles move inward by the border
						// width on whichever side they touch.
						bool outerBorder = title.m_border.m_style == BorderType.Outer;
						float borderWidth = title.m_border.m_fWidth;
						float titleX = 0f;
						float titleY = 0f;
						if (polygonSeries.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Left)
						{
							titleX = polygonSeries.TS.Left;
							if (outerBorder)
							{
								titleX += borderWidth;
							}
						}
						else if (polygonSeries.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Right)
						{
							titleX = polygonSeries.TS.Left + polygonSeries.TS.Width;
							if (outerBorder)
							{
								titleX -= borderWidth;
							}
						}
						else if (polygonSeries.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Center)
						{
							titleX = polygonSeries.TS.Left + polygonSeries.TS.Width / 2f;
							horizAlignment = Alignment.Center;
						}
						else if (polygonSeries.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.CenterOfGravity)
						{
							// CenterOfGravity uses the point WS instead of the bounding box TS.
							titleX = polygonSeries.WS.X;
							horizAlignment = Alignment.Center;
						}
						if (polygonSeries.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Top)
						{
							titleY = polygonSeries.TS.Top;
							if (outerBorder)
							{
								titleY += borderWidth;
							}
						}
						else if (polygonSeries.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Bottom)
						{
							titleY = polygonSeries.TS.Top + polygonSeries.TS.Height;
							if (outerBorder)
							{
								titleY -= borderWidth;
							}
						}
						else if (polygonSeries.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Center)
						{
							titleY = polygonSeries.TS.Top + polygonSeries.TS.Height / 2f;
							vertAlignment = Alignment.Center;
						}
						else if (polygonSeries.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.CenterOfGravity)
						{
							titleY = polygonSeries.WS.Y;
							vertAlignment = Alignment.Center;
						}
						// The user offset is applied after alignment and before any override by
						// YRC.
						titleX += (float)title.m_offset.m_iX;
						titleY += (float)title.m_offset.m_iY;
						titlePoint = new PointFloat(titleX, titleY);
						Font titleFont = title.m_font.m_fontWinforms;
						// GC is measured only if still empty before YRC reads it, then remeasured
						// below with the 0.9 font.
						if (title.GC == RectangleF.Empty)
						{
							title.GC = HY.WB(title.m_strTitleText, titleFont);
						}
						if (title.HB)
						{
							titlePoint = YRC(title, ref vertAlignment, ref horizAlignment);
						}
						Font fontInternal = new Font(titleFont.FontFamily, titleFont.Size * 0.9f, titleFont.Style);
						title.KC = fontInternal;
						title.GC = HY.WB(title.m_strTitleText, fontInternal);
						HH item = new HH(polygonSeries, title, title.m_strTitleText, titlePoint, fontInternal, title.m_color, horizAlignment, vertAlignment, title.m_dAngle, ref title.GC);
						item.J = HY.WB(title.m_strTitleText, fontInternal);
						PointFloat pointFloat = HZC(item, new YC(HY.WB));
						RectangleF titleRect = new RectangleF((float)pointFloat.X - title.GC.Width / 2f, (float)pointFloat.Y - title.GC.Height / 2f, title.GC.Width, title.GC.Height);
						// m_rectDraw is the truncated integer rectangle centred on the point from
						// HZC.
						title.m_rectDraw = new Rectangle((int)titleRect.Left, (int)titleRect.Top, (int)titleRect.Width, (int)titleRect.Height);
						// Auto-placed titles go to the locator wrapped in YE unless HB is set, and
						// all others are queued in OEB.
						if (autoPlace && !title.HB)
						{
							m_viewXY.m_autoLabelLocator.EIC(new YE(item));
						}
						else
						{
							m_viewXY.OEB.Add(item);
						}
					}
					else
					{
						m_viewXY.m_autoLabelLocator.KJC(polygonSeries.m_title);
					}
				}
			}
		}
		/// <summary>
		/// Returns null when the series has no clip areas or lacks either axis. Each accepted area
		/// becomes two corner points. X areas span from the CFB top to the CFB bottom, widened by
		/// one pixel each way, between their converted X values. Y areas span the widened CFB width
		/// between their converted Y values.
		/// </summary>
		private XG CreateClipAreaMask(Arction.WPF.LightningChartUltimate.SeriesXY.SeriesBaseXY series, double minimum, double maximum, float segmentTop, float segmentHeight)
		{
			ClipArea[] clipAreas = series.UE;
			if (clipAreas == null || series.IB == null || series.JB == null)
			{
				return null;
			}
			int clipAreaCount = clipAreas.Length;
			if (clipAreaCount == 0)
			{
				return null;
			}
			double yMinimum = series.JB.m_dMinimum;
			double yMaximum = series.JB.m_dMaximum;
			XG clipMask = new XG(XG.WG.H);
			double[] xValues = new double[clipAreaCount * 2];
			double[] yValues = new double[clipAreaCount * 2];
			int xCount = 0;
			int yCount = 0;
			float top = m_viewXY.CFB.Top - 1;
			float bottom = m_viewXY.CFB.Bottom + 1;
			float left = m_viewXY.CFB.Left - 1;
			float right = m_viewXY.CFB.Right + 1;
			for (int i = 0; i < clipAreaCount; i++)
			{
				double begin = clipAreas[i].Begin;
				double end = clipAreas[i].End;
				ClipDirection clipDirection = clipAreas[i].ClipDirection;
				if (clipDirection == ClipDirection.X)
				{
					// An area is dropped only when both ends fall on the same side outside the
					// range. With range 0 to 100, (-20,-5) and (110,130) are dropped, while
					// (-20,30) is kept.
					if ((!(begin < minimum) || !(end < minimum)) && ((!(begin > maximum) || !(end > maximum))))
					{
						xValues[xCount++] = begin;
						xValues[xCount++] = end;
					}
				}
				else if (clipDirection == ClipDirection.Y && (!(begin < yMinimum) || !(end < yMinimum)) && (!(begin > yMaximum) || !(end > yMaximum)))
				{
					yValues[yCount++] = begin;
					yValues[yCount++] = end;
				}
			}
			float[] xCoords = null;
			float[] yCoords = null;
			// Both counts are even, so this equals xCount + yCount: two corners per accepted area.
			int cornerCount = (xCount + yCount) / 2 * 2;
			System.Drawing.PointF[] corners = new System.Drawing.PointF[cornerCount];
			int cornerIndex = 0;
			if (xCount > 0)
			{
				if (xCount != clipAreaCount * 2)
				{
					// Trimming to xCount means ZFC converts only the accepted values.
					Array.Resize(ref xValues, xCount);
				}
				xCoords = series.IB.ZFC(xValues, minimum, maximum);
				for (int j = 0; j < xCount; j += 2)
				{
					float start;
					float stop;
					// The smaller coordinate always becomes the first corner, whether the axis is
					// reversed or Begin exceeds End.
					if (xCoords[j] < xCoords[j + 1])
					{
						start = xCoords[j];
						stop = xCoords[j + 1];
					}
					else
					{
						start = xCoords[j + 1];
						stop = xCoords[j];
					}
					corners[cornerIndex].X = start;
					corners[cornerIndex++].Y = top;
					corners[cornerIndex].X = stop;
					corners[cornerIndex++].Y = bottom;
				}
			}
			if (yCount > 0)
			{
				if (yCount != clipAreaCount * 2)
				{
					Array.Resize(ref yValues, yCount);
				}
				// Y values are converted within the series' segment, using segmentTop and
				// segmentHeight.
				yCoords = series.JB.ZFC(yValues, segmentTop, segmentHeight);
				for (int j = 0; j < yCount; j += 2)
				{
					float start;
					float stop;
					if (yCoords[j] < yCoords[j + 1])
					{
						start = yCoords[j];
						stop = yCoords[j + 1];
					}
					else
					{
						start = yCoords[j + 1];
						stop = yCoords[j];
					}
					corners[cornerIndex].X = left;
					corners[cornerIndex++].Y = start;
					corners[cornerIndex].X = right;
					corners[cornerIndex++].Y = stop;
				}
			}
			// The corners become the mask's point list, painted with a white brush.
			clipMask.A = new List<System.Drawing.PointF>(corners);
			clipMask.G = new System.Drawing.SolidBrush(System.Drawing.Color.White);
			return clipMask;
		}

		#endregion
	}
}
